// Stands in for Unity's UI components (UnityEngine.UI Graphic, Image, Text, Selectable, Button; CanvasGroup): plain data holders, no drawing.
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        // Unity's editor points targetGraphic at the object's own Graphic; a prefab that names none gets that here.
        public Image image
        {
            get
            {
                if (targetGraphic == null)
                    targetGraphic = GetComponent<Graphic>();
                return targetGraphic as Image;
            }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

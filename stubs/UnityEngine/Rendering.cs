// Stands in for Unity's renderers and art assets (Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Material): plain data, no drawing.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // Art files don't ship; a sprite's rect comes from its asset JSON if there is one, else it is empty.
    public sealed class Sprite : Object
    {
        public Rect rect;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        // Only "_MainTex" is asked for.
        public void SetTextureOffset(string name, Vector2 value)
        {
            mainTextureOffset = value;
        }
    }

    public class Renderer : Component
    {
        Material m_Material;

        // A renderer always has a material, as in Unity (its own default one here).
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material { name = "Default" };
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }
}

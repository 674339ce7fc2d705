/*
 * Shows one character slot: ShowData loads the avatar sprite from Resources under UI/MenuAvatar
 * and greys both avatar and background when locked, ShowLock hides the avatar behind the unknown
 * sprite, and SetChoosed swaps the background between active and normal. ShowData re-shows an
 * avatar hidden by ShowLock but leaves the background sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour
{
    public Sprite SPR_ACTIVE;
    public Sprite SPR_NORMAL;
    public Sprite SPR_UNKNOW;
    public Button BTN_CHOOSE;
    public Image IMG_BG;
    public Image IMG_AVATAR;
    public void ShowData(string image, bool isUnlocked)
    {
        IMG_AVATAR.sprite = Resources.Load<Sprite>(string.Format("UI/MenuAvatar/{0}", image));
        IMG_AVATAR.preserveAspect = true;
        IMG_AVATAR.gameObject.SetActive(true);
        if (isUnlocked)
        {
            IMG_AVATAR.material = null;
            IMG_BG.material = null;
        }
        else
        {
            IMG_AVATAR.material = GlobalGUI.I.GrayscaleMaterial;
            IMG_BG.material = GlobalGUI.I.GrayscaleMaterial;
        }
    }
    public void ShowLock()
    {
        IMG_AVATAR.gameObject.SetActive(false);
        IMG_BG.sprite = SPR_UNKNOW;
    }
    public void SetChoosed(bool isChoosed)
    {
        if (isChoosed)
        {
            IMG_BG.sprite = SPR_ACTIVE;
        }
        else
        {
            IMG_BG.sprite = SPR_NORMAL;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for pooled dialogs; DialogManager calls Setup and WalkIn when it shows one (or uncovers it),
/// and WalkOut when it hides it.
/// </summary>
public class BaseDialog : CachedMonoBehaviour
{
    public DialogIndex dialogID;
    /// <summary>
    /// DialogManager unloads these when the dialog is hidden.
    /// </summary>
    public List<Texture2D> texturesUnloadWhenDestroy = new List<Texture2D>();

    /**
    * The function responsible to init dialog's properties; params may be null
    */
    public virtual void Setup(DialogParams dialogParams)
    {
    }

    /**
    * Animating dialog walk in
    */
    public virtual void WalkIn()
    {
    }

    /**
    * Animating dialog walk out
    */
    public virtual void WalkOut()
    {
    }

    /// <summary>
    /// Close button of a dialog with no script of its own (AchievementDialog).
    /// </summary>
    public void OnClose()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }
}

/*
 * Help screen; closing plays the back sound and returns to the previous view.
 */
using UnityEngine;

public class HelpView : View
{
    public void OnClose()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        ViewManager.SwitchPrevious();
    }
}

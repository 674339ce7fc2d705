/*
 * Credits screen: entering ends the load overlay, and closing plays the back sound and returns to
 * the previous view behind a load transition.
 */
using UnityEngine;

public class CreditView : View
{
    public override void WalkedIn()
    {
        GlobalGUI.I.loadUIView.EndLoadView(null);
    }
    public void OnClose()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        GlobalGUI.I.loadUIView.StartLoadView(() => { ViewManager.SwitchPrevious(); });
    }
}

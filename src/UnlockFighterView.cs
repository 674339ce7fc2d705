/*
 * Shows the newly unlocked fighter, whose image comes from the config record at the index stored
 * in GameManager.npc, and returns to the arcade view when OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockFighterView : View
{
    public Image newFighterImage;

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
        ConfigFighterRecord configFighterRecord = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        // Loads UI/Intro/<image> from Resources; if no asset is found, the sprite is null.
        this.newFighterImage.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", configFighterRecord.image));
    }

    public void OnOK()
    {
        ViewManager.SwitchView(ViewIndex.ArcadeView);
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public void OnOKClicked()
    {
        ViewManager.SwitchView(ViewIndex.ArcadeView);
    }
}

/*
 * Runs the pre-fight screen: Setup skins both fighter portraits from the player and npc config
 * records, walk-in starts the prepare music and a coroutine that slides the portraits in and then
 * enters battle, and walk-out stops the music.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PrepareFightView : View 
{
	public Spine.Unity.SkeletonGraphic p1Image;
	public Spine.Unity.SkeletonGraphic p2Image;

	private void EnterBattle(){
		SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(delegate {
			ViewManager.SwitchView(ViewIndex.EmptyView);
		});	
	}

	#region View implementation
	public override void Setup (ViewParams viewParams)
	{
		base.Setup (viewParams);

		ConfigFighterRecord player = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
		p1Image.Skeleton.SetSkin(player.skin_name);
		// SetSkin alone keeps the current slot attachments; resetting to the setup pose shows the
		// new skin's attachments.
		p1Image.Skeleton.SetSlotsToSetupPose();

		ConfigFighterRecord iNpc = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
		p2Image.Skeleton.SetSkin(iNpc.skin_name);
		p2Image.Skeleton.SetSlotsToSetupPose();
	}

	public override void WalkedIn ()
	{
		base.WalkedIn ();

		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.PREPARE);

		StartCoroutine (ActiveFightProof ());
	}

	public override bool PreWalkIn ()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn ();
	}

	private IEnumerator ActiveFightProof(){
		// p1 slides to x 250 and p2, half a second later, to x -250, each over one second; battle
		// entry follows 3.5 seconds after the coroutine starts.
		p1Image.GetComponent<RectTransform>().DOAnchorPosX(250.0f,1.0f).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(0.5f);
		p2Image.GetComponent<RectTransform>().DOAnchorPosX(-250.0f,1.0f).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(3.0f);

		EnterBattle();
	}

	public override void WalkedOut ()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}
	#endregion
}

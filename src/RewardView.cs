/*
 * Builds the end-of-match result screen and pays out Zeni. Setup computes incomeZenie and
 * incomeBonus from the match outcome, doubles both when the gold buff is saved, picks which
 * buttons show, and advances a daily mission for the game mode. OnClaim then adds the reward,
 * offering a rewarded video that doubles it, while a defeat offers reborn through a video or 5
 * diamonds. The two income fields are shared between Setup and OnClaim, so Setup has to run before
 * a claim.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// المكافأة من خلال الفيديو.
/// </summary>
public class RewardView : View 
{
	public Text LBL_TITLE;
	public Text LBL_ZENIE;
	public Text LBL_REWARD;
	public Text LBL_BONUS;
	public GameObject BTN_CLAIM;
	public GameObject BTN_MAIN_MENU;
	public GameObject BTN_REBORN;
	public GameObject BTN_REBORN_DIAMOND;
	
	/// <summary>
	/// Base Zeni reward for the match, set in Setup (already doubled under the gold buff) and paid
	/// in OnClaim.
	/// </summary>
	private int incomeZenie = 0;
	/// <summary>
	/// On a win it is 5 for a perfect win, else 0; after any other result it takes
	/// GameManager.totalBonus cast to int.
	/// </summary>
	private int incomeBonus = 0;	//Perfect Win Bonus.

	private int MIN_ADS_PLAY_COUNT = 2;
	private int PERFECT_WIN_BONUS = 1;

	public void OnClaim()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

		// The video is offered only while the saved count of rewarded views is below
		// GameConfig.MAX_VIEW_ADS_REWARD and a video is ready; otherwise the reward is paid at
		// once.
		if(SingletonMono<DataManager>.I.saveData.rewardVideoView < GameConfig.MAX_VIEW_ADS_REWARD 
		   			&& SingletonMono<AdsManager>.I.IsVideoAvaiable())
		{
			int zenie = incomeZenie + incomeBonus;
			MessageWithOptionDialogParams param = new MessageWithOptionDialogParams ();
			param.option = "Watch";
			param.defaultOption = "Claim";
			// The back or default Claim choice pays the undoubled reward and leaves for the menu.
			param.OnBackButton = delegate {
				SingletonMono<DataManager>.I.AddZeni(incomeZenie + incomeBonus);
				SingletonMono<GameManager>.I.ClearToMenu();
				SingletonMono<InGameManager>.I.ChangeScene();
			};
			param.OnOptionButton = delegate {
				//Watch Video.
				SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START","placement","Win_Reward");
				SingletonMono<AdsManager>.I.ShowVideo(delegate(AdsManager.AdsVideoEndError error) {
					// A completed video (error None) sets the multiplier to 2 and counts the view;
					// any other outcome still pays the base reward. Example: 20 Zeni plus a 5
					// bonus pays 50 after a full video, 25 otherwise.
					int multi = 1;
					if(error == AdsManager.AdsVideoEndError.None)
					{
						SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE","placement","Win_Reward");
						multi = 2;
						SingletonMono<DataManager>.I.ViewRewaredAds();
					}

					SingletonMono<DataManager>.I.AddZeni((incomeZenie + incomeBonus) * multi);
					SingletonMono<GameManager>.I.ClearToMenu();
	        		SingletonMono<InGameManager>.I.ChangeScene();
				});
			};
			// The message shows the doubled total, so a reward of 25 reads as 50 Zeni.
			param.msg = string.Format("Watch ads to x2 your reward ({0} Zeni)!!",zenie * 2);
			DialogManager.Show(DialogIndex.MessageWithOptionDialog,param);
		}
		else
		{
			SingletonMono<DataManager>.I.AddZeni(incomeZenie + incomeBonus);
			SingletonMono<GameManager>.I.ClearToMenu();
	        SingletonMono<InGameManager>.I.ChangeScene();
		}
	}

	public void OnMainMenu()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
	}

	public void OnReplay()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		
		// Versus resets through its own path; every other mode starts a new match before
		// ChangeScene.
		if(SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
		{
			SingletonMono<GameManager>.I.ResetVersusMatch();
		}
		else
		{
			SingletonMono<GameManager>.I.ResetNewMatch();	
		}
        SingletonMono<InGameManager>.I.ChangeScene();
	}


	/// <summary>
	/// Launchs the reborn rewarded video.
	/// </summary>
	private void LaunchRebornRewardedVideo()
	{
		//Check Ads Available.
		if(SingletonMono<DataManager>.I.saveData.rewardVideoView < GameConfig.MAX_VIEW_ADS_REWARD 
		   			&& SingletonMono<AdsManager>.I.IsVideoAvaiable())
		{
			//Faded-out to make smooth transition.
			ViewManager.SwitchView(ViewIndex.EmptyView);

			SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START","placement","Reborn");
			// A false result from ShowVideo is treated as unavailable, and the message is shown
			// over the empty view already switched to.
			if( !SingletonMono<AdsManager>.I.ShowVideo(OnRebornVideoComplete))
			{
				MessageDialogParams param = new MessageDialogParams ();
				param.msg = "Ads not available! Please come back later!";
				DialogManager.Show(DialogIndex.MessageDialog,param);	
			}
		}
		else
		{
			MessageDialogParams param = new MessageDialogParams ();
			param.msg = "Ads not available! Please come back later!";
			DialogManager.Show(DialogIndex.MessageDialog,param);
		}
	}

	private void OnRebornVideoComplete(AdsManager.AdsVideoEndError status)
	{
		// A fully watched video revives the player, counts the ad view and advances daily mission
		// 4 by 1; any other status takes the main menu path.
		if(status == AdsManager.AdsVideoEndError.None)
		{
			SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE","placement","Reborn");
			SingletonMono<DataManager>.I.ViewRewaredAds();
			SingletonMono<DataManager>.I.UpdateDailyMission(4,1);
			SingletonMono<InGameManager>.I.Reborn();
		}
		else
		{
			//Back to main menu.
			OnMainMenu();
		}
	}

	public void OnReborn()
	{
		LaunchRebornRewardedVideo();
	}

	public void OnRebornDiamond()
	{
		// Diamond reborn costs 5; with fewer the player gets a message and nothing is spent.
		if(SingletonMono<DataManager>.I.diamond < 5)
		{
			MessageDialogParams param = new MessageDialogParams ();
			param.msg = "Don't have enought diamond!!";
			DialogManager.Show(DialogIndex.MessageDialog,param);
			return;
		}

		SingletonMono<DataManager>.I.SpendDiamond(5);
		//Faded-out to make smooth transition.
		ViewManager.SwitchView(ViewIndex.EmptyView);
		SingletonMono<InGameManager>.I.Reborn();
	}

	private void HandleAdsAvailable(bool ads)
	{
		// The passed flag is not read; availability is queried again, so Setup can call this with
		// false and still get the current state.
		bool available = SingletonMono<AdsManager>.I.IsVideoAvaiable();

		// A grayscale material marks the video reborn button when no video is ready; null restores
		// the default material.
		BTN_REBORN.GetComponent<Button>().image.material = !available ? 
			SingletonMono<GlobalGUI>.I.GrayscaleMaterial : null;
	}

	private void OnEnable()
	{
		// Registering on enable and removing on disable ties the availability callback to the time
		// this view is active.
		SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback(HandleAdsAvailable);
	}

	private void OnDisable()
	{
		SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback(HandleAdsAvailable);
	}

	public override void WalkedIn ()
	{
		base.WalkedIn ();
	}

	public override void Setup (ViewParams viewParams)
	{
		SingletonMono<InGameGUI>.I.HideAll();

		// Shows the balance held before this match's reward, since Zeni is added only on claim.
		LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();

		if(SingletonMono<GameManager>.I.isWin)
		{
			LBL_TITLE.text = "YOU WIN";

			if(SingletonMono<GameManager>.I.isPerfectWin)
			{
				// Example: a perfect win with a base reward of 20 under the gold buff gives
				// incomeBonus 10 and incomeZenie 40.
				incomeBonus = 5;
			}
			else
			{
				incomeBonus = 0;
			}

			incomeZenie = SingletonMono<GameManager>.I.GetZenieReward();
			if(SingletonMono<DataManager>.I.saveData.buffgold){
				incomeBonus = incomeBonus * 2;
				incomeZenie = incomeZenie * 2;
			}

			LBL_REWARD.text = string.Format("x{0}",incomeZenie);
			
			LBL_BONUS.text = string.Format("x{0}",incomeBonus);
			BTN_MAIN_MENU.SetActive(false);
			BTN_REBORN.SetActive(false);
			BTN_REBORN_DIAMOND.SetActive(false);
			BTN_CLAIM.SetActive(true);
		}
		else
		{
			// Outside a win the bonus comes from the accumulated totalBonus, truncated toward zero
			// by the int cast.
			incomeBonus = (int)SingletonMono<GameManager>.I.totalBonus;
			incomeZenie = SingletonMono<GameManager>.I.GetZenieReward();
			if(SingletonMono<DataManager>.I.saveData.buffgold){
				incomeBonus = incomeBonus * 2;
				incomeZenie = incomeZenie * 2;
			}

			// A survival run that earned Zeni is shown as a claimable result instead of a defeat.
			if(SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL 
			   && incomeZenie != 0)
			{
				LBL_TITLE.text = "RESULT";
				LBL_REWARD.text = string.Format("x{0}",incomeZenie);
			
				LBL_BONUS.text = string.Format("x{0}",incomeBonus);
				
				BTN_CLAIM.SetActive(true);
				BTN_MAIN_MENU.SetActive(false);
				BTN_REBORN.SetActive(false);
				BTN_REBORN_DIAMOND.SetActive(false);
			}
			else
			{
				LBL_TITLE.text = "DEFEAT";
				// Defeat displays zero even though the income fields keep their values; with the
				// claim button hidden they are not paid.
				LBL_REWARD.text = string.Format("x{0}",0);
				
				LBL_BONUS.text = string.Format("x{0}",0);
				
				BTN_CLAIM.SetActive(false);
				BTN_MAIN_MENU.SetActive(true);
				// Both reborn buttons appear only while RebornCounter is below
				// InGameManager.sMaxReborn.
				if(SingletonMono<InGameManager>.I.RebornCounter < InGameManager.sMaxReborn)
				{
					BTN_REBORN_DIAMOND.SetActive(true);
					BTN_REBORN.SetActive(true);
				}
				else
				{
					BTN_REBORN_DIAMOND.SetActive(false);
					BTN_REBORN.SetActive(false);
				}
			}
		}

		// Each Setup call advances one daily mission by 1: mission 2 for offline, 1 for versus, 3
		// for survival, none for other modes.
		if(SingletonMono<GameManager>.I.gameMode == GameMode.OFFLINE)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(2,1);
		}
		else if(SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(1,1);
		}
		else if(SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(3,1);
		}

		// Applies the grayscale state to the reborn button for the current video availability.
		HandleAdsAvailable(false);
	}
}

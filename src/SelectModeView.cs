/*
 * Menu screen where the player picks a game mode and difficulty before play. Setup loads the
 * currency total and the saved difficulty, and ShowDetail redraws the mode record and the button
 * highlights. OnSelectMode and OnDifficultChange change one choice and redraw. Difficulty is also
 * saved at once. OnGo copies both choices into GameManager and starts a loading transition. Its
 * callback opens ArcadeView for ADVENTURE or SURVIVAL and VersusView for any other mode, and the
 * next screen's WalkedIn ends that transition.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectModeView : View
{
	public Text LBL_ZENI;
	public Text LBL_MODE_NAME;
	public Text LBL_REWARD;
	public Text LBL_DIFFICULT;
	public Text LBL_RULE;
	public Button[] BTN_MODES;

	/// <summary>
	/// Starts as VERSUS and, unlike difficulty, is not loaded from save data in Setup.
	/// </summary>
	private GameMode gameModeType = GameMode.VERSUS;
	private GameDifficult gameDifficultType;
	private static Color COLOR_SELECTED = new Color(241 / 255f, 1, 0, 1);

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(LoadMenuView);
	}

	public override void Setup(ViewParams viewParams)
	{
		LBL_ZENI.text = SingletonMono<DataManager>.I.zeni.ToString();
		gameDifficultType = SingletonMono<DataManager>.I.saveData.gameDifficult;
		ShowDetail();
	}

	static void LoadPlayGame()
	{
		ViewManager.SwitchView(ViewIndex.ArcadeView);
	}

    static void LoadMenuView()
    {
        ViewManager.BackEmptyWithView(ViewIndex.MenuView);
    }

	public void OnDifficultChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		// Cycles EASY to MEDIUM to HARD and back to EASY, and any other value also lands on EASY.
		if (gameDifficultType == GameDifficult.EASY)
		{
			gameDifficultType = GameDifficult.MEDIUM;
		} else if (gameDifficultType == GameDifficult.MEDIUM)
		{
			gameDifficultType = GameDifficult.HARD;
		} else
		{
			gameDifficultType = GameDifficult.EASY;
		}
		// Saved right away, so a later Setup starts with this difficulty.
		SingletonMono<DataManager>.I.saveData.gameDifficult = gameDifficultType;
		SingletonMono<DataManager>.I.SaveGameData();
		ShowDetail();
	}

	public void OnGo()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.gameMode = gameModeType;
		SingletonMono<GameManager>.I.gameDifficult = gameDifficultType;
        if (gameModeType == GameMode.ADVENTURE || gameModeType == GameMode.SURVIVAL)
        {
            SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(LoadPlayGame);
        } else
        {
            SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(LoadVersusView);
        }
	}

	private void ShowDetail()
	{
		var mode = (int)gameModeType;
		var difficulty = (int)gameDifficultType;
		// Records sit four modes per difficulty, so mode 1 at difficulty 2 reads key 9. Mode
		// values must stay below 4 or their keys run into the next difficulty.
		var record = ConfigDataManager.configGameMode.GetRecord(difficulty * 4 + mode);
		LBL_MODE_NAME.text = string.Format("{0} MODE", record.name);
		LBL_RULE.text = record.rule;

		LBL_DIFFICULT.text = string.Format("DIFFICULTY: {0}", gameDifficultType.ToString());
		// Survival hides its reward. Every other mode shows the record's reward, such as "x 50".
		if (gameModeType == GameMode.SURVIVAL)
		{
			LBL_REWARD.text = "x???";
		} else
		{
			LBL_REWARD.text = string.Format("x {0}", record.reward);
		}

		for (var i = 0; i < BTN_MODES.Length; i++)
		{
			BTN_MODES[i].image.color = Color.white;
		}

		// The GameMode value is used as the index into BTN_MODES, so the button order must follow
		// the enum order.
		BTN_MODES[(int)gameModeType].image.color = COLOR_SELECTED;
	}

	public void OnSelectMode(int mode)
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		// The button event's integer is cast straight to GameMode, so it must name a mode that has
		// a button at that index.
		gameModeType = (GameMode)mode;
		ShowDetail();
	}

	static void LoadVersusView()
	{
		ViewManager.SwitchView(ViewIndex.VersusView);
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
		// Closes the loading transition that the previous screen opened with StartLoadView.
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}
}

/*
 * Drives the main menu screen: buttons that lead to other views, a daily task panel, and timers
 * for the daily login reward, the free casino spin and a starter pack offer. Setup runs the data
 * manager's new-day check first, then reads save data to set each badge and label, and on
 * alternating calls opens one purchase offer after a one-second delay. Two countdown coroutines
 * tick once per second against the current time and switch their labels to a ready state once the
 * time runs out. Button handlers play a click sound and, for view changes, switch views inside the
 * loading overlay's start callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : View {

    public DailyTaskPanel OBJ_DAILY_TASK_PANEL;
    public GameObject OBJ_DAILY_TASK_NOTE;
    public Text LBL_DAILY_LOGIN_TIME;
    public GameObject OBJ_DAILY_LOGIN_NOTE;
    public Text LBL_CASINO_TIME;
    public GameObject OBJ_CASINO_NOTE;
    public Button BTN_STARTER_PACK;
    public Text LBL_STARTER_PACK_TIME;
    public GameObject OBJ_STARTER_PACK_NOTE;
    public RectTransform STARTER_PACK_GROUP;

    public Text LBL_VERSION;
    /// <summary>
    /// Tracks whether the daily task panel is open, so OnDailyMission can toggle it; Setup resets
    /// it to closed.
    /// </summary>
    private bool isShowDailyTask = false;
    /// <summary>
    /// Static, so it is shared by every instance and stays false after the first Setup for the rest
    /// of the process.
    /// </summary>
    private static bool first = true;
    /// <summary>
    /// Counts Setup calls on this instance, so the purchase offer check runs on calls 0, 2, 4 and
    /// so on.
    /// </summary>
    private int setupCount = 0;
    public override void Setup(ViewParams viewParams) {
        SingletonMono<DataManager>.I.CheckResetNewDay();

        LBL_VERSION.text = "Version: " + Application.version;
        LBL_VERSION.transform.parent.gameObject.SetActive(false);
        UpdateDailyLogin();
        UpdateCasino();
        UpdateStarterPack();

        // check show daily task note
        OBJ_DAILY_TASK_NOTE.SetActive(OBJ_DAILY_TASK_PANEL.CheckDailyTask());
        // The else-if branches bind to the inner if, so all three offers are skipped on odd
        // setupCount values, while the increment below still runs every time. The chain offers the
        // starter pack first, then the first combo once the starter pack is bought, then the
        // second combo once the first combo is bought. The starter pack is held back only on the
        // very first Setup of a first launch.
        isShowDailyTask = false;

        // open popup starter pack
        if (setupCount % 2 == 0)
            if ((SingletonMono<DataManager>.I.firstLaunch == false || first == false) && (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") == false || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] <= 0)) {
                StartCoroutine(ShowStarterPack());
            } else if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0 && (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo5.5") == false || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo5.5"] <= 0)) {
                StartCoroutine(ShowComboPack1());
            } else if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo5.5") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo5.5"] > 0 && (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.combo10.7") == false || SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.combo10.7"] <= 0)) {
                StartCoroutine(ShowComboPack2());
            }
            
        setupCount++;
        first = false;
        // Refresh runs last so it can hide the starter pack button after the offer logic above.
        Refresh();
    }

    public override void Refresh() {
        base.Refresh();
        // 99999 * 60 * 60 is 359,996,400 seconds, or 99999 hours, which still fits in an int. The
        // button hides once the pack is bought or that much time has passed since starterPackTime.
        if ((SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0) || (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 99999 * 60 * 60) {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowComboPack1() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyComboPack1Dialog);
    }

    IEnumerator ShowComboPack2() {
        yield return new WaitForSeconds(1f);
        DialogManager.Show(DialogIndex.BuyComboPack2Dialog);
    }

    /// <summary>
    /// Two cases: if the pack is bought, only the button is hidden. If the offer window has passed,
    /// the timer label is hidden too, the group is scaled to 1.3, and its child at index 2 is
    /// turned off. That index depends on the child order in the scene.
    /// </summary>
    void UpdateStarterPack() {
        if (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0) {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        } else if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 99999 * 60 * 60) {
            BTN_STARTER_PACK.gameObject.SetActive(false);
            LBL_STARTER_PACK_TIME.gameObject.SetActive(false);
            STARTER_PACK_GROUP.localScale = new Vector3(1.3f, 1.3f, 1);

            STARTER_PACK_GROUP.GetChild(2).gameObject.SetActive(false);
        }
    }

    public override void WalkedIn() {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);

        // after wave end
        GlobalGUI.I.loadUIView.EndLoadView(() => {
           
        });
    }

    public override void WalkedOut() {
        SingletonMono<AudioManager>.I.StopMusic();
        // The name overload only stops coroutines that were started by name, as UpdateDailyLogin
        // does. CasinoCountdown is not stopped here.
        StopCoroutine("DailyLoginCountdown");
    }

    public void OnDailyMission() {
        isShowDailyTask = !isShowDailyTask;
        if (isShowDailyTask) {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            OBJ_DAILY_TASK_PANEL.Open();
        } else {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
            OBJ_DAILY_TASK_PANEL.Close();
        }

        // The note is cleared whether the panel opened or closed.
        OBJ_DAILY_TASK_NOTE.SetActive(false);
    }

    public void OnShop() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        GlobalGUI.I.loadUIView.StartLoadView(() => {
            ViewManager.SwitchView(ViewIndex.ShopView);
        });
    }

    public void OnHowToPlay() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        GlobalGUI.I.loadUIView.StartLoadView(() => {
            ViewManager.SwitchView(ViewIndex.TutorialView);
        });
    }

    public void OnCasino() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        GlobalGUI.I.loadUIView.StartLoadView(() => {
            ViewManager.SwitchView(ViewIndex.CasinoView);
        });
    }

    public void OnStarterPack() {
        OBJ_STARTER_PACK_NOTE.SetActive(false);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        var param = new BuyStarterPackDialogParams();

        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    public void OnStartGame() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        GlobalGUI.I.loadUIView.StartLoadView(() => {
            ViewManager.SwitchView(ViewIndex.SelectModeView);
        });
    }

    void UpdateDailyLogin() {

        // Only the day of the month is compared with dayLogin, not the month or the year.
        if (DateTimeHelper.GetTimeNow().Day != SingletonMono<DataManager>.I.saveData.dayLogin) {
            OBJ_DAILY_LOGIN_NOTE.SetActive(true);
            LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
        } else {
            StartCoroutine("DailyLoginCountdown");
        }
    }

    IEnumerator ShowStarterPack() {
        yield return new WaitForSeconds(1f);

        BuyStarterPackDialogParams param = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    void UpdateCasino() {
        // If the cooldown has passed, the free spin is ready right away; otherwise the countdown
        // coroutine takes over the label.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds >= GameConfig.CASINO_TIME_COOLDOWN) {
            OBJ_CASINO_NOTE.SetActive(true);
            LBL_CASINO_TIME.text = "FREE SPIN";
        } else {
            StartCoroutine("CasinoCountdown");
        }
    }

    IEnumerator CasinoCountdown() {
        OBJ_CASINO_NOTE.SetActive(false);
        double seconds = 0;
        // seconds starts at 0 so the loop runs at least once. For example, with a 3600 cooldown
        // and 3599.4 seconds elapsed, seconds is 0.6 and shows "00:00:00". The next tick makes it
        // negative and ends the loop.
        while (seconds >= 0) {
            seconds = GameConfig.CASINO_TIME_COOLDOWN - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;
            LBL_CASINO_TIME.text = GetTimeCountDown((int)seconds);
            yield return new WaitForSeconds(1f);
        }
        yield return null;

        OBJ_CASINO_NOTE.SetActive(true);
        LBL_CASINO_TIME.text = "FREE SPIN";
    }


    public override bool PreWalkIn() {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.MENU);

        return base.PreWalkIn();
    }


    private int GetSecondLeftToday() {
        DateTime now = DateTimeHelper.GetTimeNow();
        // For example, at 22:00:00 this gives 7199.999 seconds, which truncates to 7199.
        DateTime endOfDay = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);
        return (int)(endOfDay - now).TotalSeconds;
    }

    private void Update() {
        // GetKey is true on every frame while the key is held, not just the frame it is pressed.
        if (Input.GetKey(KeyCode.Escape)) {
            DialogManager.Show(DialogIndex.ExitGameDialog);
        }
    }

    string GetTimeCountDown(int timeInSeconds) {
        // 7199 gives 1 hour, 59 minutes and 59 seconds, shown as "01:59:59". Hours do not wrap, so
        // 90000 gives "25:00:00".
        int seconds = timeInSeconds % 60;
        int minutes = (timeInSeconds / 60) % 60;
        int hours = timeInSeconds / 3600;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    public void OnSetting() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        GlobalGUI.I.loadUIView.StartLoadView(() => {
            ViewManager.SwitchView(ViewIndex.SettingView);
        });
    }

    IEnumerator DailyLoginCountdown() {
        OBJ_DAILY_LOGIN_NOTE.SetActive(false);
        // The loop runs until the day of the month changes, then shows the claim state.
        while (DateTimeHelper.GetTimeNow().Day == SingletonMono<DataManager>.I.saveData.dayLogin) {
            LBL_DAILY_LOGIN_TIME.text = GetTimeCountDown(GetSecondLeftToday());
            yield return new WaitForSeconds(1f);
        }
        yield return null;

        OBJ_DAILY_LOGIN_NOTE.SetActive(true);
        LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
    }

    public void OnDailyLoginReward() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // show daily login gift, can get one time - DAILY LOGIN REWARD
        var day = DateTimeHelper.GetTimeNow().Day;
        // Claims at most once per day number. Afterwards, UpdateDailyLogin reads dayLogin again to
        // choose between the claim label and the countdown.
        if (day != SingletonMono<DataManager>.I.saveData.dayLogin) {
            SingletonMono<DataManager>.I.UpdateLoginReward(day);
            DialogManager.Show(DialogIndex.DailyLoginDialog);
        }

        UpdateDailyLogin();
    }



    public void ShowOfferWall() {
        // Both branches log the button press; the last argument records whether an offer wall was
        // available, "1" or "0".
        if (SingletonMono<AdsManager>.I.IsOfferWallAvaiable()) {
            SingletonMono<TrackingManager>.I.TrackEvent("BUTTON_OFFER_WALL", "have_offer_wall", "1");
            // The callback runs with the diamond count the offer wall grants. It shows the amount,
            // adds it, saves right away, and logs the reward.
            if (SingletonMono<AdsManager>.I.ShowOfferWall(delegate(int diamond) {
                MessageDialogParams param = new MessageDialogParams();
                param.msg = string.Format("You get {0} diamond from free diamond!!", diamond);
                DialogManager.Show(DialogIndex.MessageDialog, param);
                SingletonMono<DataManager>.I.AddDiamond(diamond);
                SingletonMono<DataManager>.I.SaveGameData();
                SingletonMono<TrackingManager>.I.TrackEvent("OFFER_WALL_REWARD", "amount", diamond.ToString());
            })) {

            }
        } else {
            SingletonMono<TrackingManager>.I.TrackEvent("BUTTON_OFFER_WALL", "have_offer_wall", "0");
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }
    public void OnAdsAchievement() {
        DialogManager.Show(DialogIndex.AchievementDialog);
    }
}

/*
 * Runs a weighted prize wheel. It can be spun once per cooldown for free, by paying diamonds, or
 * after a rewarded video, and it always picks the prize before the wheel starts turning. The
 * reward table and the prize fighter's index are static, so every instance shares them. Setup and
 * SpinSynced both index that table, which means UpdateCasinoRewards, called from OnEnable, has to
 * have built it first. isSpinning is set by each spin entry point and cleared only when
 * GetCasinoReward pays out or a spin video fails, so spins cannot overlap. After the animation,
 * GetReward may offer to double the prize with another video before GetCasinoReward credits it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CasinoView : View
{
    /// <summary>
    /// Diamond price of a paid spin. The same value is also the amount of one zeni slot and the
    /// number shown on the buy button.
    /// </summary>
    const int CASINO_COST = 10;
    /// <summary>
    /// Total weight of a draw. The chances in each reward table add up to exactly 100000, so every
    /// draw lands on some slot.
    /// </summary>
    const int CASINO_CHANCE = 100000;

    /// <summary>
    /// Indexed by (int)CasinoRewardType, so the sprite order must follow the enum order.
    /// </summary>
    public Sprite[] RewardImageSprites;
    public Text zenie;
    public Text diamond;
    public GameObject RotateObject;
    /// <summary>
    /// Parallel to rewards by index, so it needs at least as many entries as rewards, which holds
    /// eight.
    /// </summary>
    public Image[] RewardImages;
    public Text[] RewardTexts;
    public Button FreeButton;
    public Button BuyButton;
    public Button AdsButton;
    public Text FreeText;
    public Text BuyText;
    public Text AdsText;

    /// <summary>
    /// One wheel slot. chance is its weight out of CASINO_CHANCE; for example, 50000 is half of all
    /// draws.
    /// </summary>
    class CasinoReward
    {
        public CasinoRewardType type;
        public int amount;
        public int chance;

        public CasinoReward(CasinoRewardType _type, int _amount, int _chance)
        {
            type = _type;
            amount = _amount;
            chance = _chance;
        }
    }

    enum SpinType
    {
        FreeSpin,
        DiamondSpin,
        VideoSpin
    }

    /// <summary>
    /// Index into configFighter.records of the fighter offered as a prize, or -1 when no fighter
    /// slot is offered.
    /// </summary>
    private static int fighterId = -1;
    private static CasinoReward[] rewards;
    bool isSpinning = false;

    void UpdateCasinoRewards()
    {
        // rewards is static, so the table is built once and shared by every instance. It is
        // rebuilt after it is set back to null, which happens after a fighter is won or once the
        // prize fighter is owned some other way.
        if (fighterId >= 0 && SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[fighterId].name))
        {
            fighterId = -1;
            rewards = null;
        }
        // If the fighter config is not loaded yet, rewards stays null and is built on a later
        // call.
        if (rewards != null || ConfigDataManager.configFighter == null)
        {
            return;
        }
        var records = ConfigDataManager.configFighter.records;
        int count = records.Count;
        // Scans from the last record down, so the highest-index locked fighter that is not a
        // diamond-priced fighter becomes the prize. fighterId is static like rewards, so the two
        // stay in step because Setup and GetCasinoReward index records with it.
        for (int i = count - 1; i >= 0; i--)
        {
            //If fighter is lock and it isn't premium fighter
            if (records[i].unlock_price > 0 && !SingletonMono<DataManager>.I.IsUnlockCharacter(records[i].name) &&
                records[i].price_type != CurrencyType.DIAMOND)
            {
                fighterId = i;
                rewards = new CasinoReward[]
                {
                    new CasinoReward(CasinoRewardType.FIGHTER, 1, 100),
                    new CasinoReward(CasinoRewardType.ZENIE, 30, 4800),
                    new CasinoReward(CasinoRewardType.DIAMOND, 25, 6000),
                    new CasinoReward(CasinoRewardType.ZENIE, 20, 15000),
                    new CasinoReward(CasinoRewardType.DIAMOND, 50, 2400),
                    new CasinoReward(CasinoRewardType.ZENIE, CASINO_COST, 50000),
                    new CasinoReward(CasinoRewardType.DIAMOND, 5, 20000),
                    new CasinoReward(CasinoRewardType.ZENIE, 100, 1700)
                };
                return;
            }
        }

        // Fallback when no fighter qualifies. A 100-diamond slot takes the fighter's 100 weight,
        // and the slot order differs from the fighter table.
        if (rewards == null)
        {
            rewards = new CasinoReward[]
            {
                new CasinoReward(CasinoRewardType.DIAMOND, 5, 20000),
                new CasinoReward(CasinoRewardType.ZENIE, CASINO_COST, 50000),
                new CasinoReward(CasinoRewardType.DIAMOND, 100, 100),
                new CasinoReward(CasinoRewardType.ZENIE, 20, 15000),
                new CasinoReward(CasinoRewardType.DIAMOND, 50, 2400),
                new CasinoReward(CasinoRewardType.ZENIE, 30, 4800),
                new CasinoReward(CasinoRewardType.DIAMOND, 25, 6000),
                new CasinoReward(CasinoRewardType.ZENIE, 100, 1700)
            };
        }
    }

    private void OnEnable()
    {
        UpdateCasinoRewards();
        SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback(OnAdsAvailableCallback);
        // Shows FREE when the cooldown has fully passed since the last free spin. Otherwise,
        // including while save data is still null, the countdown coroutine waits for the data and
        // shows the remaining time.
        if (SingletonMono<DataManager>.I.saveData != null &&
            (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds >=
            GameConfig.CASINO_TIME_COOLDOWN)
        {
            FreeText.text = "FREE";
        }
        else
        {
            StartCoroutine(CasinoCountdown());
        }
    }

    private void OnDisable()
    {
        SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback(OnAdsAvailableCallback);
    }

    /// <summary>
    /// Hours are not wrapped at 24. For example, 3725 gives 01:02:05 and 90000 gives 25:00:00.
    /// </summary>
    private string FormatTimeHMS(int iSeconds)
    {
        int seconds = iSeconds % 60;
        int minutes = (iSeconds / 60) % 60;
        int hours = (iSeconds / 3600);

        return System.String.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    /// <summary>
    /// Fills each wheel slot from the shared table. The fighter slot shows that fighter's avatar
    /// and no amount text, and every other slot shows its type's sprite and amount.
    /// </summary>
    public override void Setup(ViewParams viewParams)
    {
        for (int i = 0; i < rewards.Length; i++)
        {
            if (rewards[i].type == CasinoRewardType.FIGHTER)
            {
                RewardImages[i].sprite =
                    Resources.Load<Sprite>(String.Format("UI/MenuAvatar/{0}",
                        ConfigDataManager.configFighter.records[fighterId].image));
                RewardTexts[i].text = "";
            }
            else
            {
                RewardImages[i].sprite = RewardImageSprites[(int) rewards[i].type];
                RewardTexts[i].text = rewards[i].amount.ToString();
            }

            // Only diamond icons keep their aspect ratio; other icons stretch to the image rect.
            RewardImages[i].preserveAspect = rewards[i].type == CasinoRewardType.DIAMOND;
        }

        BuyText.text = "x" + CASINO_COST;
        ForceUpdateUI();
    }

    /// <summary>
    /// Refreshes the balances, locks all three spin buttons while a spin is in progress, and grays
    /// the ads button when no video is ready.
    /// </summary>
    void ForceUpdateUI()
    {
        zenie.text = SingletonMono<DataManager>.I.zeni.ToString();
        diamond.text = SingletonMono<DataManager>.I.diamond.ToString();

        BuyButton.interactable = !isSpinning;
        AdsButton.interactable = !isSpinning;
        FreeButton.interactable = !isSpinning;

        AdsButton.image.material = SingletonMono<AdsManager>.I.IsVideoAvaiable() ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }

    public void AdsSpin()
    {
        if (isSpinning)
            return;
        // Refuses with a dialog when no video is ready or the stored rewarded-view count has
        // reached its maximum.
        if (!SingletonMono<AdsManager>.I.IsVideoAvaiable() ||
            SingletonMono<DataManager>.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
        {
            var param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }

        // Set before the video plays so taps during the ad are ignored. TreatShowVideoResult
        // clears it if the video fails.
        isSpinning = true;
        SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "SpinCasino");
        SingletonMono<AdsManager>.I.ShowVideo(TreatShowVideoResult);
    }

    /// <summary>
    /// On a completed video, counts the view and spins, and isSpinning stays set until the reward
    /// is paid. Any error just unlocks the buttons, without a spin.
    /// </summary>
    void TreatShowVideoResult(AdsManager.AdsVideoEndError error)
    {
        if (error == AdsManager.AdsVideoEndError.None)
        {
            SingletonMono<DataManager>.I.ViewRewaredAds();
            SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "SpinCasino");
            SpinSynced(SpinType.VideoSpin);
        }
        else
        {
            isSpinning = false;
        }

        ForceUpdateUI();
    }

    public void FreeSpin()
    {
        if (isSpinning)
            return;

        // A free spin requested before the cooldown ends is ignored without a message.
        if ((GameConfig.CASINO_TIME_COOLDOWN - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds) > 0)
        {
            return;
        }

        isSpinning = true;
        SpinSynced(SpinType.FreeSpin);
        ForceUpdateUI();
        // The timestamp is stored and saved only after the spin has been started, and the
        // countdown restarts from the full cooldown.
        SingletonMono<DataManager>.I.saveData.lastFreeCasino = DateTimeHelper.GetTimeNow();
        StartCoroutine(CasinoCountdown());
        SingletonMono<DataManager>.I.SaveGameData();
    }

    public void BuySpin()
    {
        if (isSpinning)
            return;

        if (SingletonMono<DataManager>.I.diamond < CASINO_COST)
        {
            var param = new MessageDialogParams();
            param.msg = "You don't have enough resources to spin!!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }

        isSpinning = true;
        // Diamonds are deducted now, but the prize is credited only after the animation and
        // dialogs.
        SingletonMono<DataManager>.I.SpendDiamond(CASINO_COST);
        SpinSynced(SpinType.DiamondSpin);
        ForceUpdateUI();
    }

    void OnAdsAvailableCallback(bool available)
    {
        ForceUpdateUI();
    }
    
    void SpinSynced(SpinType spinType)
    {
        // Walks the weights until the roll falls inside one. With the fighter table, a roll of
        // 30000 subtracts 100, 4800, 6000, 15000 and 2400, leaving 1700, which is below 50000, so
        // rewardId 5 (zeni, CASINO_COST) wins.
        int rewardId = 0;
        int chance = UnityEngine.Random.Range(0, CASINO_CHANCE);
        for (rewardId = 0; rewardId < rewards.Length; rewardId++)
        {
            if (chance < rewards[rewardId].chance)
                break;
            chance -= rewards[rewardId].chance;
        }

        // Eight slots of 45 degrees make one full turn, and slot k sits at -45k degrees.
        float slotAngle = -rewardId * 45;
        float randomInSlot = UnityEngine.Random.Range(-10, 10);
        int extraRound = UnityEngine.Random.Range(12, 18);
        // Adds 12 to 17 full turns plus -10 to 9 degrees of jitter inside the slot. The jitter
        // stays within the 45 degree slot, so the pointer still lands on the chosen reward. The
        // tween keeps the full turns instead of taking the shortest way.
        float angle = -(slotAngle + randomInSlot + 360 * extraRound);
        float rotateDuration = 5.5f;
        Quaternion startRotation = RotateObject.transform.rotation;
        // Every ease here is an Out variant, so the wheel always slows to a stop. Only the
        // deceleration curve varies per spin.
        Ease[] EaseList = new Ease[]
        {
            Ease.OutSine,
            Ease.OutQuad,
            Ease.OutCubic,
            Ease.OutQuart,
            Ease.OutQuint,
            Ease.OutExpo,
            Ease.OutCirc,
        };
        DG.Tweening.DOTween.To(() => RotateObject.transform.rotation, x => RotateObject.transform.rotation = x,
                        new Vector3(startRotation.x, startRotation.y, angle), rotateDuration)
                    .SetOptions(false)
                    .SetEase(EaseList[UnityEngine.Random.Range(0, EaseList.Length)])
                    .OnComplete(() =>
                    {
                        var eventParam = new Dictionary<string, object>();
                        eventParam["currency"] = spinType.ToString();
                        SingletonMono<TrackingManager>.I.TrackEvent("CASINO", eventParam);
                        // rewardId is captured by the lambda and read only after the tween ends.
                        // The reward is chosen before the animation starts; the animation only
                        // displays it. It is paid from ViewManager, which stays active, so leaving
                        // the view during the spin still pays.
                        SingletonMono<ViewManager>.I.StartCoroutine(GetReward(rewards[rewardId].type, rewards[rewardId].amount));
                    })
            ;
        // Daily mission progress counts when the spin starts, not when the reward is paid.
        SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);
    }

    /// <summary>
    /// Ticks once a second until the remaining time goes negative, so the last shown value can be
    /// 00:00:00. It then shows FREE and refreshes the buttons.
    /// </summary>
    IEnumerator CasinoCountdown()
    {
        yield return new WaitUntil(() => SingletonMono<DataManager>.I.saveData != null);
        double countdown;
        do
        {
            countdown = GameConfig.CASINO_TIME_COOLDOWN -
                        (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;
            FreeText.text = FormatTimeHMS((int)countdown);
            yield return new WaitForSeconds(1);
        } while (countdown >= 0);

        yield return null;
        FreeText.text = "FREE";
        ForceUpdateUI();
    }

    /// <summary>
    /// Credits the prize, shows the result dialog and ends the spin by clearing isSpinning.
    /// </summary>
    public void GetCasinoReward(CasinoRewardType type, int amount)
    {
        var param = new MessageDialogParams();

        if (type == CasinoRewardType.ZENIE)
        {
            SingletonMono<DataManager>.I.AddZeni(amount);
            param.msg = String.Format("Congratulations! You get {0} Zeni from casino!!", amount);
        }
        else if (type == CasinoRewardType.DIAMOND)
        {
            SingletonMono<DataManager>.I.AddDiamond(amount);
            param.msg = String.Format("Congratulations! You get {0} Diamond from casino!!", amount);
        }
        else if (type == CasinoRewardType.FIGHTER)
        {
            // The fighter is unlocked as a zeni purchase of 0, so no currency is charged.
            SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.ZENIE, 0,
                ConfigDataManager.configFighter.records[fighterId].name);
            param.msg = String.Format("Congratulations! You unlock {0}!!",
                ConfigDataManager.configFighter.records[fighterId].name);
            // fighterId is read above for the name before it is cleared. The table is then rebuilt
            // and Setup(null) redraws the wheel with the next prize fighter or the fallback table.
            fighterId = -1;
			
            rewards = null;
            UpdateCasinoRewards();
            Setup(null);
        }

        DialogManager.Show(DialogIndex.MessageDialog, param);
        isSpinning = false;
        ForceUpdateUI();
    }

    IEnumerator GetReward(CasinoRewardType type, int amount)
    {
        // Half a second pause after the wheel stops before any dialog appears.
        yield return new WaitForSeconds(.5f);
        // Fighter prizes are never doubled. For others, the double offer appears only while a
        // video is ready and the view cap is not reached.
        if (type != CasinoRewardType.FIGHTER &&
            SingletonMono<DataManager>.I.saveData.rewardVideoView < GameConfig.MAX_VIEW_ADS_REWARD &&
            SingletonMono<AdsManager>.I.IsVideoAvaiable())
        {
            var param = new MessageWithOptionDialogParams();
            param.option = "Watch";
            param.defaultOption = "Claim";
            // Backing out of the dialog claims the base amount.
            param.OnBackButton = () => GetCasinoReward(type, amount);
            param.OnOptionButton = () =>
            {
                SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "Casino_Reward");
                SingletonMono<AdsManager>.I.ShowVideo(
                    delegate(AdsManager.AdsVideoEndError error)
                    {
                        // A failed or skipped video still pays the base amount, and only a
                        // completed one doubles it.
                        int multiple = 1;
                        if (error == AdsManager.AdsVideoEndError.None)
                        {
                            multiple = 2;
                            SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "Casino_Reward");
                            SingletonMono<DataManager>.I.ViewRewaredAds();
                        }

                        GetCasinoReward(type, amount * multiple);
                    });
            };
            // Shows the doubled figure. Any type other than zeni is labeled Diamond, which covers
            // all prizes that reach here.
            param.msg = String.Format("Watch ads to x2 your reward ({0} {1})!!", amount * 2,
                type == CasinoRewardType.ZENIE ? "Zeni" : "Diamond");
            DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
        }
        else
        {
            GetCasinoReward(type, amount);
        }
    }

    public override bool PreWalkIn()
    {
        // Opens the shop overlay before the base transition runs.
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.SHOP);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        // Navigation to the menu happens in the loading view's callback, after the loading screen
        // has started.
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate { ViewManager.BackEmptyWithView(ViewIndex.MenuView); });
    }
}

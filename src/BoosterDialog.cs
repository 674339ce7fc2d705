/*
 * Lets the player pick up to three pre-match boosters (index 0 power, 1 HP, 2 ki), tracking picks
 * in isUsed and showing stock and button labels through DisplayBoosterInfo. AdsBoost picks a
 * booster that is in stock or, when its stock is empty, offers a rewarded video that adds charges
 * to the save data. Stock is only spent in OnNext, which turns the picks into GameManager boost
 * flags, saves and starts play; Setup must run first so picks from an earlier showing are cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterDialog : BaseDialog {

    /// <summary>
    /// Indexed by booster type; DisplayBoosterInfo writes elements 0 to 2 directly, so it needs at
    /// least three entries.
    /// </summary>
    public Text[] BoosterRemainText;
    /// <summary>
    /// One label per booster type; DisplayBoosterInfo loops over its length and reads isUsed at the
    /// same index, so it must not hold more than three entries.
    /// </summary>
    public Text[] BoosterUseText;


    /// <summary>
    /// Picks made during this showing of the dialog; a pick only marks intent, and no stock is
    /// taken until OnNext.
    /// </summary>
    bool[] isUsed = new bool[3];

    /// <summary>
    /// Clears the picks because the dialog is spawned from a pool and may keep values from an
    /// earlier showing; dialogParams is not read.
    /// </summary>
    public override void Setup(DialogParams dialogParams)
    {        
        isUsed[0] = false;
        isUsed[1] = false;
        isUsed[2] = false;
        DisplayBoosterInfo();
    }

    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // Cleared first so boosts from the previous match do not carry over when nothing is picked
        // or the mode is training.
        SingletonMono<GameManager>.I.BoostPower = false;
        SingletonMono<GameManager>.I.BoostHp = false;
        SingletonMono<GameManager>.I.BoostKi = false;

        // In training mode no stock is spent and every boost flag stays false, even for picked
        // boosters.
        if (SingletonMono<GameManager>.I.gameMode != GameMode.TRANING)
        {
            // Stock is checked again here; for example boostHp 2 with isUsed[1] set leaves boostHp
            // at 1 and BoostHp true, while a stock of 0 leaves the flag false.
            if (isUsed[0] && SingletonMono<DataManager>.I.saveData.boostPower > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostPower -= 1;
                SingletonMono<GameManager>.I.BoostPower = true;
            }

            if (isUsed[1] && SingletonMono<DataManager>.I.saveData.boostHp > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostHp -= 1;
                SingletonMono<GameManager>.I.BoostHp = true;
            }

            if (isUsed[2] && SingletonMono<DataManager>.I.saveData.boostKi > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostKi -= 1;
                SingletonMono<GameManager>.I.BoostKi = true;
            }
            // Saved once after all three deductions, and only outside training.
            SingletonMono<DataManager>.I.SaveGameData();
        }

        SingletonMono<GameManager>.I.OnPlay();
        DialogManager.Hide();
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }


    /// <summary>
    /// Takes the booster index; any value other than 0 or 1 is treated as ki in the reward and
    /// message branches below, though isUsed[boostType] needs an index from 0 to 2.
    /// </summary>
    public void AdsBoost(int boostType)
    {
        // A booster already picked ignores further taps, so it cannot be picked twice or open the
        // ad offer.
        if (isUsed[boostType]) return;
         // With stock available the tap just picks the booster; the ad offer below is reached only
         // when that type's stock is zero or less.
         if ((boostType == 0 && SingletonMono<DataManager>.I.saveData.boostPower > 0)
        || (boostType == 1 && SingletonMono<DataManager>.I.saveData.boostHp > 0)
        || (boostType == 2 && SingletonMono<DataManager>.I.saveData.boostKi > 0))
        {
            isUsed[boostType] = true;
            DisplayBoosterInfo();
            return;
        }
        // Copied for the callbacks below, which run later when the option button is pressed and
        // the video ends.
        int cacheValue = boostType;
        MessageWithOptionDialogParams param = new MessageWithOptionDialogParams();
        param.option = "Watch";
        param.defaultOption = "No";
        param.OnOptionButton = () =>
        {
            // Rewarded views are capped by GameConfig.MAX_VIEW_ADS_REWARD; at the cap the
            // unavailable message is shown and no video starts.
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
            {
                MessageDialogParams noAdsParams = new MessageDialogParams();
                noAdsParams.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, noAdsParams);
                return;
            }
            if (!SingletonMono<AdsManager>.I.IsVideoAvaiable())
            {

                MessageDialogParams noAdsParams = new MessageDialogParams();
                noAdsParams.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, noAdsParams);
                return;
            }
            SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "BOOSTER_TYPE_" + cacheValue);
            // The reward is granted only when the video ends with no error; it adds charges but
            // does not set isUsed, so the player taps again to pick the booster.
            bool isShow = SingletonMono<AdsManager>.I.ShowVideo((AdsManager.AdsVideoEndError status) =>
            {
                if (status == AdsManager.AdsVideoEndError.None)
                {
                    SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "BOOSTER_TYPE_" + cacheValue);
                    if (cacheValue == 0)
                        SingletonMono<DataManager>.I.saveData.boostPower += GameConfig.BOOST_BONUS_TIME;
                    else if (cacheValue == 1)
                        SingletonMono<DataManager>.I.saveData.boostHp += GameConfig.BOOST_BONUS_TIME;
                    else
                        SingletonMono<DataManager>.I.saveData.boostKi += GameConfig.BOOST_BONUS_TIME;
                    SingletonMono<DataManager>.I.ViewRewaredAds();
                    SingletonMono<DataManager>.I.SaveGameData();
                    DisplayBoosterInfo();
                }
            });
            // A false return means no video started, handled like the other unavailable cases.
            if (!isShow)
            {

                MessageDialogParams noAdsParams = new MessageDialogParams();
                noAdsParams.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, noAdsParams);
            }

        };
        // The offer text is filled in after the callback is set, just before the option dialog is
        // shown on top of this one.
        if(cacheValue==0)
            param.msg = string.Format("Watch ads to boost 30% DMG for {0} matchs!!", GameConfig.BOOST_BONUS_TIME);
        else if (cacheValue == 1)
            param.msg = string.Format("Watch ads to boost 50% HP for {0} matchs!!", GameConfig.BOOST_BONUS_TIME);
        else
            param.msg = string.Format("Watch ads to have FULL KI for {0} matchs!!", GameConfig.BOOST_BONUS_TIME);
        DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
    }

    /// <summary>
    /// Rebuilds every label from the save data and isUsed; called from Setup, when a booster is
    /// picked and after an ad reward.
    /// </summary>
    void DisplayBoosterInfo()
    {
        BoosterRemainText[0].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostPower;
        BoosterRemainText[1].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostHp;
        BoosterRemainText[2].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostKi;

        for (int i = 0; i < BoosterUseText.Length; i++)
        {
            if (isUsed[i])
                BoosterUseText[i].text = "USED";
            else
            {
                // An unpicked booster offers the ad when its stock is zero or less and shows USE
                // otherwise, matching the branch AdsBoost takes for that stock.
                if (i == 0)
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostPower <= 0 ? "WATCH ADS\nFor Free Booster" : "USE";
                else if (i == 1)
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostHp <= 0 ? "WATCH ADS\nFor Free Booster" : "USE";
                else if (i == 2)
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostKi <= 0 ? "WATCH ADS\nFor Free Booster" : "USE";
            }
        }
    }
}

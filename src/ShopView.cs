/*
 * Builds the fighter shop: one card per configured fighter with a nonzero unlock price, set up to
 * buy with currency, to count ads, or to send the player to the in-app purchase store, and kept in
 * step with saved unlock and ad progress. Setup fills the currency labels and builds the cards
 * once, and PreWalkIn shows the shop UI and calls Refresh. Every purchase path ends in
 * UnlockFighter. shopItems holds the cards in the same order as the priced config records, so
 * Refresh and CreateShopItems must skip the same records for card indexes to line up. Navigation
 * handlers play a sound and switch views inside the loading overlay callback.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : View
{
    /// <summary>
    /// Zeni balance label; this view writes it only in Setup and after a successful unlock.
    /// </summary>
    public Text zenie;
    /// <summary>
    /// Diamond balance label, written at the same points as the zeni label.
    /// </summary>
    public Text diamond;
    /// <summary>
    /// Parent that each cloned card is attached to.
    /// </summary>
    public Transform itemListRoot;
    /// <summary>
    /// Prefab cloned once per priced fighter; it must carry a ShopItem component.
    /// </summary>
    public GameObject shopItem;
    /// <summary>
    /// Cards for priced fighters in config order. It is null until CreateShopItems runs, and
    /// Refresh returns at once while it is null.
    /// </summary>
    private List<ShopItem> shopItems;

    public override void Setup(ViewParams viewParams)
    {
        this.zenie.text = SingletonMono<DataManager>.I.zeni.ToString();
        this.diamond.text = SingletonMono<DataManager>.I.diamond.ToString();
        // Builds cards only on the first call; later Setup calls keep the existing cards.
        this.CreateShopItems();
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.SHOP);
        // Updates unlock state and ad progress on cards built during an earlier Setup.
        this.Refresh();
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
        // Closes the loading overlay opened by StartLoadView calls, such as those in the
        // navigation handlers.
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }

    public override void Refresh()
    {
        if (this.shopItems == null)
        {
            return;
        }
        // Uses the same nonzero-price filter as CreateShopItems, so itemIndex is the card built
        // for record i. Example: records priced 0, 500, 0, -3 map to cards 0 and 1 for records 1
        // and 3.
        List<ConfigFighterRecord> records = ConfigDataManager.configFighter.records;
        int itemIndex = 0;
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i].unlock_price != 0)
            {
                // Owned fighters flip to unlocked. For the others, only ad-priced cards get new
                // price text; COIN and DIAMOND cards keep what CreateShopItems set.
                if (SingletonMono<DataManager>.I.IsUnlockCharacter(records[i].name))
                {
                    this.shopItems[itemIndex].SetUnlocked(true);
                }
                else if (records[i].price_type == CurrencyType.ADS)
                {
                    // ADS cards get a progress of 0 here; the total ad count is compared with the
                    // price only in CreateShopItems.
                    this.shopItems[itemIndex].SetPrice(records[i].price_type, Mathf.Abs(records[i].unlock_price), 0);
                }
                else if (records[i].price_type == CurrencyType.DIRECT_ADS)
                {
                    // Stays 0 for any DIRECT_ADS fighter whose name is not one of the three with
                    // their own counter in saveData.
                    int watchedAds = 0;
                    string fighterName = records[i].name;
                    if (fighterName != null)
                    {
                        if (!(fighterName == "FUTURE 17"))
                        {
                            if (!(fighterName == "FRIEZA GOLD"))
                            {
                                if (fighterName == "BLUE VEGETA")
                                {
                                    watchedAds = SingletonMono<DataManager>.I.saveData.blueVegetaAdsWatched;
                                }
                            }
                            else
                            {
                                watchedAds = SingletonMono<DataManager>.I.saveData.friezaAdsWatched;
                            }
                        }
                        else
                        {
                            watchedAds = SingletonMono<DataManager>.I.saveData.futureAdsWatched;
                        }
                    }
                    // unlock_price may be negative, so its magnitude is used as the price.
                    this.shopItems[itemIndex].SetPrice(records[i].price_type, Mathf.Abs(records[i].unlock_price), watchedAds);
                }
                itemIndex++;
            }
        }
    }

    public void OnIAP()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        // The view switch is deferred to the callback passed to StartLoadView.
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            ViewManager.SwitchView(ViewIndex.IAPShopView);
        });
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            // Returns to MenuView with no parameters, again from inside the overlay callback.
            ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, null);
        });
    }

    public override void WalkedOut()
    {
        // Stops the arcade music started in WalkedIn.
        SingletonMono<AudioManager>.I.StopMusic();
    }

    /// <summary>
    /// Builds one card per record with a nonzero unlock_price, in record order. Each card gets one
    /// mode: owned, go to store, total-ads (ADS), per-fighter ads (DIRECT_ADS), or a currency
    /// purchase with confirmation. Ad-priced branches may call UnlockFighter while the card is
    /// still being built.
    /// </summary>
    private void CreateShopItems()
    {
        // Makes the build one-time; without this guard a second call would add a duplicate of
        // every card.
        if (this.shopItems != null)
        {
            return;
        }
        this.shopItems = new List<ShopItem>();
        List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
        int count = fighterDataList.Count;
        for (int i = 0; i < count; i++)
        {
            if (fighterDataList[i].unlock_price != 0)
            {
                // Copied into a loop-local so each listener closure captures its own index rather
                // than the shared loop variable i.
                int fighterIndex = i;
                GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(this.shopItem);
                itemObject.transform.SetParent(this.itemListRoot);
                // SetParent keeps world position by default, so the scale is reset to 1 after
                // reparenting under the list root.
                itemObject.transform.localScale = Vector3.one;
                ShopItem item = itemObject.GetComponent<ShopItem>();
                item.IMG_FIGHTER.Skeleton.SetSkin(fighterDataList[i].skin_name);
                // Resets slots after the skin change so the new skin's attachments are shown.
                item.IMG_FIGHTER.Skeleton.SetSlotsToSetupPose();
                // The integer Random.Range excludes its maximum, so the looping idle on track 0 is
                // idle_1_1, idle_2_1 or idle_3_1.
                item.IMG_FIGHTER.AnimationState.SetAnimation(0, string.Format("idle_{0}_1", UnityEngine.Random.Range(1, 4)), true);
                // Lets UnlockFighter find this card by its config record index.
                item.fighterIndex = fighterIndex;
                if (!SingletonMono<DataManager>.I.IsUnlockCharacter(fighterDataList[i].name))
                {
                    // A negative unlock_price sends the player to the store while the time since
                    // saveData.starterPackTime is under 359996400 seconds. Once that time is
                    // reached, the record falls through to the price_type branches and uses the
                    // absolute price.
                    if (fighterDataList[i].unlock_price < 0 && (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds < 359996400.0)
                    {
                        item.BTN_UNLOCK.gameObject.SetActive(false);
                        item.OBJ_UNLOCKED.SetActive(false);
                        item.OBJ_GOTOSTORE.SetActive(true);
                        // Clears runtime listeners before adding, so the button carries only this
                        // handler.
                        item.OBJ_GOTOSTORE.GetComponent<Button>().onClick.RemoveAllListeners();
                        item.OBJ_GOTOSTORE.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                            SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
                            {
                                ViewManager.SwitchView(ViewIndex.IAPShopView);
                            });
                        });
                    }
                    else if (fighterDataList[i].price_type == CurrencyType.ADS)
                    {
                        item.BTN_UNLOCK.gameObject.SetActive(true);
                        item.BTN_UNLOCK.image.color = Color.red;
                        item.OBJ_UNLOCKED.SetActive(false);
                        item.OBJ_GOTOSTORE.SetActive(false);
                        // ADS fighters use the total ad count across the game, read once here at
                        // build time.
                        int totalAdsWatched = SingletonMono<DataManager>.I.saveData.totalAdsWatched;
                        int price = Mathf.Abs(fighterDataList[i].unlock_price);
                        item.BTN_UNLOCK.onClick.RemoveAllListeners();
                        item.BTN_UNLOCK.onClick.AddListener(delegate
                        {
                            // This button plays no ad; it opens the achievement dialog.
                            DialogManager.Show(DialogIndex.AchievementDialog, null);
                        });
                        item.SetPrice(fighterDataList[i].price_type, price, 0);
                        // Unlocks as soon as the total has reached the price. Example: 12 ads
                        // watched against an unlock_price of -10 or 10 unlocks.
                        if (totalAdsWatched >= price)
                        {
                            this.UnlockFighter(fighterIndex);
                        }
                    }
                    else if (fighterDataList[i].price_type == CurrencyType.DIRECT_ADS)
                    {
                        item.BTN_UNLOCK.gameObject.SetActive(true);
                        item.BTN_UNLOCK.image.color = Color.blue;
                        item.OBJ_UNLOCKED.SetActive(false);
                        item.OBJ_GOTOSTORE.SetActive(false);
                        // fighterName and price are per-iteration locals because the click closure
                        // below captures them.
                        string fighterName = fighterDataList[i].name;
                        int price = Mathf.Abs(fighterDataList[i].unlock_price);
                        item.BTN_UNLOCK.onClick.RemoveAllListeners();
                        item.BTN_UNLOCK.onClick.AddListener(delegate
                        {
                            // Plays an ad only if one is ready; otherwise it shows a message and
                            // changes nothing.
                            if (SingletonMono<AdsManager>.I.IsVideoAvaiable())
                            {
                                SingletonMono<AdsManager>.I.ShowVideo(delegate (AdsManager.AdsVideoEndError error)
                                {
                                    // Only a video that ends with error None counts; any other
                                    // result leaves the counters unchanged.
                                    if (error == AdsManager.AdsVideoEndError.None)
                                    {
                                        // Increments the matching per-fighter counter and unlocks
                                        // once it reaches the price. Example: with price 3 and the
                                        // counter at 2, the third completed ad unlocks. Other
                                        // names change no counter.
                                        if (fighterName != null)
                                        {
                                            if (!(fighterName == "FUTURE 17"))
                                            {
                                                if (!(fighterName == "FRIEZA GOLD"))
                                                {
                                                    if (fighterName == "BLUE VEGETA")
                                                    {
                                                        SingletonMono<DataManager>.I.saveData.blueVegetaAdsWatched++;
                                                        if (SingletonMono<DataManager>.I.saveData.blueVegetaAdsWatched >= price)
                                                        {
                                                            this.UnlockFighter(fighterIndex);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<DataManager>.I.saveData.friezaAdsWatched++;
                                                    if (SingletonMono<DataManager>.I.saveData.friezaAdsWatched >= price)
                                                    {
                                                        this.UnlockFighter(fighterIndex);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                SingletonMono<DataManager>.I.saveData.futureAdsWatched++;
                                                if (SingletonMono<DataManager>.I.saveData.futureAdsWatched >= price)
                                                {
                                                    this.UnlockFighter(fighterIndex);
                                                }
                                            }
                                        }
                                        // Also records a rewarded ad view with DataManager, then
                                        // Refresh redraws the ad progress on every card.
                                        SingletonMono<DataManager>.I.ViewRewaredAds();
                                        this.Refresh();
                                    }
                                });
                            }
                            else
                            {
                                MessageDialogParams messageDialogParams = new MessageDialogParams();
                                messageDialogParams.msg = "Ads not available! Please come back later!";
                                DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
                            }
                        });
                        // Reads the same per-fighter counter to show progress and to unlock at
                        // once if the price is already reached.
                        int watchedAds = 0;
                        if (fighterName != null)
                        {
                            if (!(fighterName == "FUTURE 17"))
                            {
                                if (!(fighterName == "FRIEZA GOLD"))
                                {
                                    if (fighterName == "BLUE VEGETA")
                                    {
                                        watchedAds = SingletonMono<DataManager>.I.saveData.blueVegetaAdsWatched;
                                    }
                                }
                                else
                                {
                                    watchedAds = SingletonMono<DataManager>.I.saveData.friezaAdsWatched;
                                }
                            }
                            else
                            {
                                watchedAds = SingletonMono<DataManager>.I.saveData.futureAdsWatched;
                            }
                        }
                        item.SetPrice(fighterDataList[i].price_type, price, watchedAds);
                        if (watchedAds >= price)
                        {
                            this.UnlockFighter(fighterIndex);
                        }
                    }
                    else
                    {
                        // Currency branch: asks for confirmation first, and UnlockFighter then
                        // checks the balance.
                        item.BTN_UNLOCK.gameObject.SetActive(true);
                        item.OBJ_UNLOCKED.SetActive(false);
                        item.OBJ_GOTOSTORE.SetActive(false);
                        item.BTN_UNLOCK.onClick.RemoveAllListeners();
                        item.BTN_UNLOCK.onClick.AddListener(delegate
                        {
                            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                            YesNoDialogParams yesNoDialogParams = new YesNoDialogParams();
                            yesNoDialogParams.OnYesOption = delegate ()
                            {
                                this.UnlockFighter(fighterIndex);
                            };
                            // The record is read when the click happens, through the captured
                            // index.
                            yesNoDialogParams.msg = string.Format("Are you sure you want to buy {0}?", fighterDataList[fighterIndex].name);
                            DialogManager.Show(DialogIndex.YesNoDialog, yesNoDialogParams);
                        });
                        // COIN and DIAMOND cards show the absolute price with no progress.
                        item.SetPrice(fighterDataList[i].price_type, Mathf.Abs(fighterDataList[i].unlock_price), 0);
                    }
                }
                else
                {
                    // Owned fighters skip all button wiring.
                    item.SetUnlocked(true);
                }
                // Added for every priced record, owned or not, which keeps the order Refresh
                // depends on.
                this.shopItems.Add(item);
            }
        }
    }

    /// <summary>
    /// Checks funds again before unlocking: COIN and DIAMOND need a balance of at least
    /// |unlock_price|, while ADS and DIRECT_ADS always pass because the ad count was checked by
    /// the caller.
    /// </summary>
    private void UnlockFighter(int fighterIndex)
    {
        // fighterIndex is a config record index, not a position in shopItems.
        ConfigFighterRecord configFighterRecord = ConfigDataManager.configFighter.records[fighterIndex];
        // Example: for COIN with an unlock_price of 500, a zeni of 400 fails and shows the
        // not-enough message, while 500 passes.
        if ((configFighterRecord.price_type == CurrencyType.COIN && SingletonMono<DataManager>.I.zeni >= Mathf.Abs(configFighterRecord.unlock_price)) || (configFighterRecord.price_type == CurrencyType.DIAMOND && SingletonMono<DataManager>.I.diamond >= Mathf.Abs(configFighterRecord.unlock_price)) || configFighterRecord.price_type == CurrencyType.ADS || configFighterRecord.price_type == CurrencyType.DIRECT_ADS)
        {
            // DataManager receives the currency type, the price magnitude and the fighter name.
            SingletonMono<DataManager>.I.UnlockNewCharacter(configFighterRecord.price_type, Mathf.Abs(configFighterRecord.unlock_price), configFighterRecord.name);
            this.zenie.text = SingletonMono<DataManager>.I.zeni.ToString();
            this.diamond.text = SingletonMono<DataManager>.I.diamond.ToString();
            // Scans shopItems for cards built from this config index.
            int count = this.shopItems.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.shopItems[i].fighterIndex == fighterIndex)
                {
                    this.shopItems[i].SetUnlocked(true);
                }
            }
            MessageDialogParams messageDialogParams = new MessageDialogParams();
            messageDialogParams.msg = "You have unlocked a new warrior!!";
            DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
            return;
        }
        MessageDialogParams notEnoughParams = new MessageDialogParams();
        notEnoughParams.msg = "You don't have enough resources to unlock!!";
        DialogManager.Show(DialogIndex.MessageDialog, notEnoughParams);
    }

    /// <summary>
    /// Same behaviour as OnIAP.
    /// </summary>
    public void OnIapButtonPressed()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            ViewManager.SwitchView(ViewIndex.IAPShopView);
        });
    }

    /// <summary>
    /// Same behaviour as OnBack.
    /// </summary>
    public void OnBackButtonPressed()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, null);
        });
    }
}

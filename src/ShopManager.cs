/*
 * Sells in-app products through OpenIAB and grants their rewards into the saved game data.
 * OnEnable subscribes the billing callbacks, and Unity runs it before Start, so the callbacks are
 * in place when Start maps every SKU to the Google store and initializes billing. When billing is
 * reported as supported, the inventory is queried for all SKUs. Each owned purchase found there,
 * and each new purchase started by BuyAGamePack, goes through UnlockFeaturesForPurchase to grant
 * rewards and is then consumed so it can be bought again. The isBuying flag blocks a second
 * purchase request until a grant finishes or a purchase or consume fails.
 */
using AFramework;
using OnePF;
using UnityEngine;

public class ShopManager : SingletonMono<ShopManager>
{
    public const string AGame_DiamondPack_1 = "com.dragon.tinydiamond";
    public const string AGame_DiamondPack_2 = "com.dragon.littlediamond";
    public const string AGame_DiamondPack_3 = "com.dragon.mediumdiamond";
    public const string AGame_DiamondPack_4 = "com.dragon.bigdiamond";
    public const string AGame_DiamondPack_5 = "com.dragon.superbigdiamond";
    public const string AGame_DiamondPack_6 = "com.dragon.hugediamond";

    public const string AGame_StarterPack_1 = "com.dragon.starterpack";
    public const string AGame_BuffGoldPack = "com.dragon.goldbuff";

    public const string AGame_ComboPack_1 = "com.dragon.combo5.5";
    public const string AGame_ComboPack_2 = "com.dragon.combo10.7";

    public const string AGame_PoorComboPack_1 = "com.dragon.combo1.5";
    public const string AGame_PoorComboPack_2 = "com.dragon.combo1.7";

    /// <summary>
    /// Set when a purchase request starts and cleared by PurchaseFailed, ConsumeFailed and the end
    /// of UnlockFeaturesForPurchase; while it is set, BuyAGamePack ignores requests.
    /// </summary>
    private bool isBuying = false;

    /// <summary>
    /// Holds the last inventory received by QuerySucceeded.
    /// </summary>
    private OnePF.Inventory inventory;

    private static int[] SF_RINGS_REWARDS = { 400, 1000 };

    private const string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    
    /// <summary>
    /// Every SKU sold, and the order matters: UnlockFeaturesForPurchase picks diamond amounts by
    /// position, so the six diamond packs must stay at indices 0 to 5, and BuyAGamePack takes an
    /// index into this array.
    /// </summary>
    public static readonly string[] AGamePack = new string[] {
        AGame_DiamondPack_1, AGame_DiamondPack_2, AGame_DiamondPack_3, AGame_DiamondPack_4, AGame_DiamondPack_5, AGame_DiamondPack_6,
        AGame_StarterPack_1, AGame_BuffGoldPack, AGame_ComboPack_1, AGame_ComboPack_2
        , AGame_PoorComboPack_1, AGame_PoorComboPack_2
    };

    private void Start()
    {
        // Keeps the shop across scene loads so the billing callbacks keep a receiver.
        DontDestroyOnLoad(this);
        
        for (int i = 0; i < AGamePack.Length; i++)
        {
            // Each SKU uses the same id in the app and in the Google store.
            OpenIAB.mapSku(AGamePack[i], OpenIAB_Android.STORE_GOOGLE, AGamePack[i]);
        }
        
        var options = new Options();
        // The inventory is instead queried from BillingSupported once billing is reported as
        // available.
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.storeKeys[OpenIAB_Android.STORE_GOOGLE] = base64EncodedPublicKey;
        OpenIAB.init(options);
    }

    /// <summary>
    /// Removes the same ten handlers that OnEnable adds, so a disabled shop stops receiving billing
    /// events and re-enabling it does not subscribe them twice.
    /// </summary>
    private void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= BillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent -= QuerySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent -= QueryFailed;
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
        OpenIABEventManager.consumePurchaseFailedEvent -= ConsumeFailed;
        OpenIABEventManager.transactionRestoredEvent -= TransactionRestored;
        OpenIABEventManager.restoreSucceededEvent -= RestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent -= RestoreFailed;
    }

    /// <summary>
    /// Accepts any payload, so PurchaseSucceeded always goes on to grant the purchase.
    /// </summary>
    bool VerifyDeveloperPayload(string developerPayload)
    {
        return true;
    }

    void BillingSupported()
    {
        OpenIAB.queryInventory(AGamePack);
    }
    
    void BillingNotSupported(string error)
    {
    }

    /// <summary>
    /// Any owned SKU found here has not been consumed yet, so it is granted now and then consumed,
    /// which makes it buyable again.
    /// </summary>
    void QuerySucceeded(OnePF.Inventory inventory)
    {
        this.inventory = inventory;
        // check for every purchase if the game needs to unlock a feature or consume the purchase in the inventory
        for (int i = 0; i < AGamePack.Length; i++)
        {
            // avoid trying to consume if the item is not in the inventory
            if (inventory.HasPurchase(AGamePack[i]))
            {
                // consume the prouduct item to be able to buy the product again if it's a consumable product        
                Purchase p = inventory.GetPurchase(AGamePack[i]);
                if (p != null)
                {
                    // unlock features for the current purchase if necessary (for non-consumable products like "no ads" ones)
                    UnlockFeaturesForPurchase(p);

                    // Consume inventory object to be able to buy it again as it's not a single purchased item
                    OpenIAB.consumeProduct(p);
                }

            }
        }
        // refresh Gui to show the correct values for the Gui items and Purchase Button when 
        // the items are already purchased or consumed.
        ViewManager.RefreshView();
    }

    void QueryFailed(string error)
    {
    }

    void PurchaseSucceeded(Purchase purchase)
    {
        if (!VerifyDeveloperPayload(purchase.DeveloperPayload))
        {
            return;
        }

        // unlock features for the current purchase if necessary (for non-consumable products)
        UnlockFeaturesForPurchase(purchase);

        // Consume inventory object to be able to buy it again as it's not a single purchased item
        OpenIAB.consumeProduct(purchase);
    }

    /// <summary>
    /// Only clears the busy flag so the player can try again; no data changes.
    /// </summary>
    void PurchaseFailed(int errorCode, string errorMessage)
    {
        isBuying = false;
    }

    void ConsumeFailed(string error)
    {
        isBuying = false;
    }

    void TransactionRestored(string transactionID)
    {
    }

    void RestoreSucceeded()
    {
    }

    void RestoreFailed(string error)
    {
    }

    /// <summary>
    /// Finds the purchased SKU's index in AGamePack, grants its reward, tracks it, counts it in
    /// iapPurchased and saves. An unknown SKU grants nothing but still clears isBuying and
    /// refreshes the view.
    /// </summary>
    void UnlockFeaturesForPurchase(Purchase purchase)
    {
        for (int i = 0; i < AGamePack.Length; i++)
        {
            // check this just in case
            if (purchase.Sku == AGamePack[i])
            {
                var d = SingletonMono<DataManager>.I.saveData.iapPurchased;
                // Creates the counter at zero so the increment after the reward has an entry to
                // add to.
                if (!d.ContainsKey(AGamePack[i]))
                    d[AGamePack[i]] = 0;
                // Every matched pack, whether diamonds or not, also sets the ad-unlock flag.
                SingletonMono<DataManager>.I.saveData.isUnlockAds = true;
                switch (AGamePack[i])
                {
                    case AGame_DiamondPack_1:
                    case AGame_DiamondPack_2:
                    case AGame_DiamondPack_3:
                    case AGame_DiamondPack_4:
                    case AGame_DiamondPack_5:
                    case AGame_DiamondPack_6:
                        // Amounts line up with AGamePack indices 0 to 5. With the first-purchase
                        // bonus, half is added using integer division: the third pack (index 2)
                        // gives 400 + 200 = 600 diamonds, and the first gives 40 + 20 = 60.
                        var t = new int[]
                        {40, 150, 400, 1000, 3000, 7000};
                        var dia = t[i];
                        if (SingletonMono<DataManager>.I.hasFirstPurchaseBonus)
                        {
                            dia += t[i] / 2;
                        }
                        SingletonMono<DataManager>.I.saveData.diamond += dia;
                        
                        var diamondDialog = new BuyDiamondDialogParams();
                        // The dialog shows the total, including any bonus.
                        diamondDialog.diamond = dia;
                        DialogManager.Show(DialogIndex.BuyDiamondDialog, diamondDialog);
                        break;
                    case AGame_StarterPack_1:
                        SingletonMono<DataManager>.I.saveData.zeni += 50;

                        SingletonMono<DataManager>.I.saveData.diamond += 50;

                        // Sets the remaining daily diamond count rather than adding to it.
                        SingletonMono<DataManager>.I.saveData.dailyDiamondRemain = 30;

                        // Checking first keeps an owned character from being unlocked a second
                        // time; the combo packs below do the same for each character.
                        if (!SingletonMono<DataManager>.I.IsUnlockCharacter("VEGETA"))
                        {
                            SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("VEGETA");
                        }
                        var starterPackDialog = new MessageDialogParams();
                        starterPackDialog.msg = "Starter Pack 1 purchase success";
                        DialogManager.Show(DialogIndex.MessageDialog, starterPackDialog);
                        break;
                    case AGame_BuffGoldPack:
                        SingletonMono<DataManager>.I.saveData.buffgold = true;

                        var buffGoldDialog = new MessageDialogParams();
                        buffGoldDialog.msg = "Buff Win Gold purchase success";
                        DialogManager.Show(DialogIndex.MessageDialog, buffGoldDialog);
                        break;
                    // The cheaper and the regular first combo pack grant the same three
                    // characters; the second pair below also shares one list.
                    case AGame_PoorComboPack_1:
                    case AGame_ComboPack_1:
                    {
                        var characters = new string[] { "ULTRA JIREN", "GOKU BLUE", "GOD BLACK GOKU" };
                        foreach (var character in characters)
                        {
                            if (!SingletonMono<DataManager>.I.IsUnlockCharacter(character))
                            {
                                SingletonMono<DataManager>.I.saveData.UnlockNewCharacter(character);
                            }
                        }

                        var comboPackDialog = new MessageDialogParams();
                        comboPackDialog.msg = "Combo Pack 1 purchase success";
                        DialogManager.Show(DialogIndex.MessageDialog, comboPackDialog);
                    }
                        break;
                    case AGame_PoorComboPack_2:
                    case AGame_ComboPack_2:
                    {
                        var characters = new string[] { "NEW SAIYAN", "ZENO",
                            "CHAMPA U6",
                            "JIREN", "HIT", "TOPU 1",
                            "BLUE VEGETA", "FRIEZA GOLD", "FUTURE 17" };
                        foreach (var character in characters)
                        {
                            if (!SingletonMono<DataManager>.I.IsUnlockCharacter(character))
                            {
                                SingletonMono<DataManager>.I.saveData.UnlockNewCharacter(character);
                            }
                        }

                        var comboPackDialog = new MessageDialogParams();
                        comboPackDialog.msg = "Combo Pack 2 purchase success";
                        DialogManager.Show(DialogIndex.MessageDialog, comboPackDialog);
                    }
                        break;
                }
                //track
                SingletonMono<TrackingManager>.I.TrackEvent("BUY_IAP", "package", AGamePack[i]);
                var dt = d;
                var key = AGamePack[i];
                // Counts every grant of this SKU, including those made from the inventory query.
                dt[key] += 1;
                // Saves after both the reward and the count, so they persist together.
                SingletonMono<DataManager>.I.SaveGameData();
                // Stops scanning once the SKU has matched, since each SKU appears once in
                // AGamePack.
                break;
            }
        }

        // Runs whether or not a SKU matched, ending the busy state that BuyAGamePack started.
        isBuying = false;
        ViewManager.RefreshView();
    }

    /// <summary>
    /// packIndex must be a valid index into AGamePack; an out-of-range value throws at the tracking
    /// call, before isBuying is set.
    /// </summary>
    public void BuyAGamePack(int packIndex)
    {
        if (isBuying)
        {
            return;
        }
        //track        
        SingletonMono<TrackingManager>.I.TrackEvent("CLICK_IAP", "package", AGamePack[packIndex]);
        isBuying = true;
        // Sends an empty developer payload; the result arrives through PurchaseSucceeded or
        // PurchaseFailed.
        OpenIAB.purchaseProduct(AGamePack[packIndex], string.Empty);
    }

    /// <summary>
    /// Registers the billing handlers before Start calls OpenIAB.init, so the billing-support
    /// callback has a receiver.
    /// </summary>
    void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += BillingSupported;
        OpenIABEventManager.billingNotSupportedEvent += BillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent += QuerySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent += QueryFailed;
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
        OpenIABEventManager.consumePurchaseFailedEvent += ConsumeFailed;
        OpenIABEventManager.transactionRestoredEvent += TransactionRestored;
        OpenIABEventManager.restoreSucceededEvent += RestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent += RestoreFailed;
    }

    /// <summary>
    /// Unlocks ads through DataManager, refreshes the view, then shows the player a confirmation
    /// message.
    /// </summary>
    private void UnlockAds()
    {
        SingletonMono<DataManager>.I.UnlockAds();
        ViewManager.RefreshView();
        MessageDialogParams msgDialog = new MessageDialogParams();
        msgDialog.msg = "The advertisement has been removed!!";
        DialogManager.Show(DialogIndex.MessageDialog, msgDialog);
    }
}

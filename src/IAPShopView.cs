/*
 * Shop screen selling zeni for diamonds and forwarding real-money packs to ShopManager by index.
 * Entering shows the shop 2D UI, starts arcade music and ends the load overlay; Refresh redraws
 * currency labels and pack visibility and runs on Setup, on WalkedIn and after each zeni purchase
 * through ViewManager.RefreshView. Leaving stops the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPShopView : View
{
    public GameObject OBJ_STARTER_PACK,
                    OBJ_DOUBLE_GOLD_PACK;
    public Text LBL_ZENIE,
                LBL_DIAMOND;
    public GameObject[] OBJ_FIRSTPURCHASE;
    public GameObject STARTER_PACK_DIAMOND_GROUP;
    public override void Refresh()
    {
        
        LBL_ZENIE.text = DataManager.I.zeni.ToString();
        LBL_DIAMOND.text = DataManager.I.diamond.ToString();
        

        // The starter pack is hidden if its product id has a purchase count above zero, or once
        // the seconds elapsed since saveData.starterPackTime reach the fixed threshold below;
        // otherwise it is shown.
        if (DataManager.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack")
            && DataManager.I.saveData.iapPurchased["com.dragon.starterpack"] > 0)
        {
            OBJ_STARTER_PACK.SetActive(false);
        }
        else if ((DateTimeHelper.GetTimeNow() - DataManager.I.saveData.starterPackTime).TotalSeconds >= 359996400)
        {
            OBJ_STARTER_PACK.SetActive(false);
        }
        else
        {
            OBJ_STARTER_PACK.SetActive(true);
        }

        if (DataManager.I.saveData.iapPurchased.ContainsKey("com.dragon.goldbuff")
            && DataManager.I.saveData.iapPurchased["com.dragon.goldbuff"] > 0)
        {
            OBJ_DOUBLE_GOLD_PACK.SetActive(false);
        }
        else
        {
            OBJ_DOUBLE_GOLD_PACK.SetActive(true);
        }

        OBJ_DOUBLE_GOLD_PACK.SetActive(false);

        bool hasFirstPurchaseBonus = DataManager.I.hasFirstPurchaseBonus;
        for (int i = 0; i < OBJ_FIRSTPURCHASE.Length; i++)
        {
            OBJ_FIRSTPURCHASE[i].SetActive(false);
        }
    }

    public void OnBuyMidZeniPack() 
    {
        OnBuyZenie(64, 91);
    }

    public void OnBack()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        GlobalGUI.I.loadUIView.StartLoadView(() => { ViewManager.SwitchPrevious(); });
    }

    /// <summary>
    /// pakeageCost is in diamonds and zeniReward in zeni; e.g. OnBuyZenie1 with 150 diamonds shows
    /// the message and changes nothing, while with 250 it leaves 50 diamonds and adds 600 zeni.
    /// </summary>
    void OnBuyZenie(int pakeageCost, int zeniReward)
    {
        if (DataManager.I.diamond < pakeageCost)
        {
            MessageDialogParams msg = new MessageDialogParams();
            msg.msg = "You don't have enough resources to buy!!";
            DialogManager.Show(DialogIndex.MessageDialog, msg);
            return;
        }

        DataManager.I.SpendDiamond(pakeageCost);
        DataManager.I.AddZeni(zeniReward);
        // Asks ViewManager to redraw the active view before the confirmation dialog opens.
        ViewManager.RefreshView();
        BuyZeniDialogParams param = new BuyZeniDialogParams();
        param.zeni = zeniReward;
        DialogManager.Show(DialogIndex.BuyZeniDialog, param);
    }

    public void OnBuyZenie1()
    {
        OnBuyZenie(200, 600);
    }

    public void OnBuyZeni0()
    {
        OnBuyZenie(40, 100);
    }

    public override void Setup(ViewParams viewParams)
    {
        Refresh();
    }
    public override bool PreWalkIn()
    {
        UI2DManager.I.ShowUI(UI2DManager.UI2D.SHOP);
        return base.PreWalkIn();
    }

    /// <summary>
    /// index is passed unchanged to ShopManager.BuyAGamePack.
    /// </summary>
    public void OnBuyIAPPack(int index)
    {
        ShopManager.I.BuyAGamePack(index);
    }

    public override void WalkedIn()
    {
        AudioManager.I.PlayMusic(MusicIndex.ARCADE);
        GlobalGUI.I.loadUIView.EndLoadView(null);
        Refresh();
    }

    public void ResetView2()
    {
    }

    public override void WalkedOut()
    {
        AudioManager.I.StopMusic();
    }

    public void OnBuyBigZeniPack()
    {
        OnBuyZenie(436, 605);
    }

    public void OnBuyAds()
    {
    }
}

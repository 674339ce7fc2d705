/*
 * Button handlers for a purchase dialog tied to game pack 9: OK and close only hide it, while both
 * buy handlers hide it first and then ask ShopManager to buy the pack, so this dialog is no longer
 * current when the purchase starts.
 */
using UnityEngine;

public class BuyComboPack2Dialog : BaseDialog {
    /// <summary>
    /// Pack number passed to ShopManager.BuyAGamePack.
    /// </summary>
    int pack = 9;
    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }

    public void OnBuyIAPPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
        SingletonMono<ShopManager>.I.BuyAGamePack(pack);
    }

    public void OnCloseClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }
    public void OnBuyPackAndHide()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
        SingletonMono<ShopManager>.I.BuyAGamePack(pack);
    }
}

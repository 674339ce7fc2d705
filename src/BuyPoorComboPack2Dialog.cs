/*
 * Offers game pack 11. OK closes the dialog, and buying closes it before asking ShopManager to buy
 * the pack.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPoorComboPack2Dialog : BaseDialog {
	private int productID = 11;

	public void OnOK() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}

	public void OnBuyIAPPack() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		SingletonMono<ShopManager>.I.BuyAGamePack(productID);
	}
}

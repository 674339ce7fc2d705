/*
 * Promotes the starter pack (product 6) with a countdown running from the saved starterPackTime
 * over a window of 3600000 * 99.999 seconds. When the window has passed, WalkIn hides the dialog.
 * Otherwise, if this object is active, it shows the diamond marker and the limit label and starts
 * a per-second countdown. When the countdown runs out, it closes the dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyStarterPackDialog : BaseDialog {
	public Text LBL_DIAMOND;
	public Text LBL_ZENI;
	public Image IMG_FIGHTER;
	public GameObject DIAMOND;
	public Text LBL_LIMIT;
	private int productID = 6;

	public override void Setup(DialogParams dialogParams) {
	}

	public override void WalkIn() {
		base.WalkIn();

		if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3600000 * 99.999) {
			DialogManager.Hide();
			this.LBL_LIMIT.gameObject.SetActive(false);
		} else {
			// A coroutine can't start on an inactive object, so the countdown is skipped in that
			// case.
			if (gameObject.activeSelf) {
				this.DIAMOND.SetActive(true);
				this.LBL_LIMIT.gameObject.SetActive(true);
				StartCoroutine(ShowIAPPromotionLimitTime());
			}
		}
	}

	private IEnumerator ShowIAPPromotionLimitTime() {
		double second = 0;

		while (second >= 0) {
			// Uses the same expression as the WalkIn check, so the loop ends at the same moment
			// WalkIn would start hiding the dialog.
			second = 3600000 * 99.999 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
			LBL_LIMIT.text = "Limit times: " + ParseTimeToString((int)second);
			yield return new WaitForSeconds(1.0f);
		}

		yield return null;
		// When time runs out, the whole dialog closes, not just the label.
		DialogManager.Hide();

	}

	/// <summary>
	/// Formats as HH:MM:SS with uncapped hours; 3661 gives "01:01:01".
	/// </summary>
	private string ParseTimeToString(int Ts) {
		int seconds = Ts % 60;
		int minutes = (Ts / 60) % 60;
		int hours = Ts / 3600;
		return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
	}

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

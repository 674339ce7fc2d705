/*
 * Promotes game pack 10 with a countdown measured from the saved starterPackTime. On WalkIn the
 * dialog hides itself once the elapsed seconds reach a fixed window. Otherwise it shows the limit
 * label and starts a coroutine that rewrites the remaining time every second. Buying hides the
 * dialog and passes the product ID to ShopManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyPoorComboPack1Dialog : BaseDialog {
	public Text LBL_LIMIT;
	private int productID = 10;

	public override void Setup(DialogParams dialogParams) {
	}

	public override void WalkIn() {
		base.WalkIn();

		if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3.600828e+08) {
			DialogManager.Hide();
			this.LBL_LIMIT.gameObject.SetActive(false);
		} else {
			this.LBL_LIMIT.gameObject.SetActive(true);
			StartCoroutine(ShowIAPPromotionLimitTime());
		}
	}

	/// <summary>
	/// Loops while the remaining seconds are non-negative. It recomputes from the clock on each
	/// pass instead of decrementing, so slow frames don't make the display drift.
	/// </summary>
	private IEnumerator ShowIAPPromotionLimitTime() {
		double second = 0;

		while (second >= 0) {
			second = 3.600828e+08 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
			LBL_LIMIT.text = "Limit time: " + ParseTimeToString((int)second);
			yield return new WaitForSeconds(1.0f);
		}

		yield return null;
		this.LBL_LIMIT.gameObject.SetActive(false);

	}

	/// <summary>
	/// Splits whole seconds into zero-padded hours, minutes and seconds, with hours not capped at
	/// 24; 90061 gives "25:01:01".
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

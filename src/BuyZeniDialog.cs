/*
 * Shows the zeni amount from BuyZeniDialogParams as "x" followed by the number, so 200 becomes
 * "x200", and closes on OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyZeniDialog : BaseDialog {
	public Text LBL_ZENI;

	public override void Setup(DialogParams dialogParams) {
		BuyZeniDialogParams data = dialogParams as BuyZeniDialogParams;
		LBL_ZENI.text = string.Format("x{0}", data.zeni);
	}

	public void OnOK() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}
}

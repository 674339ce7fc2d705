/*
 * Shows the diamond amount from BuyDiamondDialogParams as "x" followed by the number, so 50
 * becomes "x50", and closes on OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDiamondDialog : BaseDialog {
	public Text LBL_DIAMOND;

	public override void Setup(DialogParams dialogParams) {
		BuyDiamondDialogParams data = dialogParams as BuyDiamondDialogParams;
		LBL_DIAMOND.text = string.Format("x{0}", data.diamond);
	}

	public void OnOK() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}
}

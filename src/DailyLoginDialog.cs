/*
 * Grants 15 zeni on every Setup call, so each showing pays once; OK only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginDialog : BaseDialog {
	public override void Setup(DialogParams dialogParams) {
		SingletonMono<DataManager>.I.AddZeni(15);
	}

	public void OnOK() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}
}

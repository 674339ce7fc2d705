/*
 * Shows the text from MessageDialogParams and closes on back, with no callback afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : BaseDialog {
	public Text msg;

	public override void Setup(DialogParams dialogParams) {
		MessageDialogParams p = dialogParams as MessageDialogParams;
		msg.text = p.msg;
	}

	public void OnBack() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}
}

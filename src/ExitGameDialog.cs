/*
 * Quits the application on OK; Cancel plays a click and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGameDialog : BaseDialog {
	public void OnOK() {
		Application.Quit();
	}

	public void OnCancel() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
	}
}

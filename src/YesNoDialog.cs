/*
 * Asks a yes/no question from YesNoDialogParams. Each button hides the dialog and then runs its
 * stored callback. If that callback is null, the button only closes the dialog. Callbacks stay
 * until the next Setup replaces them, so a reused dialog never runs an older caller's action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialog : BaseDialog {
	public Text msg;
	Action onYesOption;
	Action onNoOption;

	public override void Setup(DialogParams dialogParams) {
		YesNoDialogParams data = dialogParams as YesNoDialogParams;
		msg.text = data.msg;

		onYesOption = data.OnYesOption;
		onNoOption = data.OnNoOption;
	}

	public void OnNo() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		if (onNoOption != null) {
			onNoOption();
		}
	}

	public void OnYes() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		if (onYesOption != null) {
			onYesOption();
		}
	}
}

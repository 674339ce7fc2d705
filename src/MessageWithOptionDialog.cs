/*
 * Shows a message with an option button and a back button, storing the caller's callbacks from
 * MessageWithOptionDialogParams. Each button hides the dialog first and then runs its callback,
 * skipping any that is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageWithOptionDialog : BaseDialog {
	public Text msg;
	public Text optionText;
	public Text okText;
	public Button optionButton;
	private Action onOptionButton;
	private Action onBackButton;

	public override void Setup(DialogParams dialogParams) {
		MessageWithOptionDialogParams data = dialogParams as MessageWithOptionDialogParams;
		msg.text = data.msg;

		onOptionButton = data.OnOptionButton;
		onBackButton = data.OnBackButton;

		// The dialog is reused, so old listeners are removed. The new listener reads the field, so
		// it runs whichever callback the latest Setup stored.
		optionButton.onClick.RemoveAllListeners();
		optionButton.onClick.AddListener(delegate {
			SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
			DialogManager.Hide();
			if (onOptionButton != null)
				onOptionButton();
		});

		optionText.text = data.option;

		// When defaultOption is null or empty, the OK label keeps its previous text.
		if (!string.IsNullOrEmpty(data.defaultOption)) {
			okText.text = data.defaultOption;
		}
	}

	public void OnBack() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();

		if (onBackButton != null) {
			onBackButton();
		}
	}
}

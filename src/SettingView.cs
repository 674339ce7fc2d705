/*
 * Settings screen that flips DataManager's sound and music flags and shows each as an ON or OFF
 * label. Setup fills both labels from the current flags. Each toggle inverts its flag and then
 * relabels. Credits and Close play a sound and go to their screen through a loading transition,
 * and WalkedIn ends the transition that led here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingView : View
{
	public Text LBL_SOUND;
	public Text LBL_MUSIC;

	public override void Setup(ViewParams viewParams)
	{
		if (SingletonMono<DataManager>.I.isSoundOn)
		{
			LBL_SOUND.text = "ON";
		} else
		{
			LBL_SOUND.text = "OFF";
		}
		if (SingletonMono<DataManager>.I.isMusicOn)
		{
			LBL_MUSIC.text = "ON";
		} else
		{
			LBL_MUSIC.text = "OFF";
		}
	}

	public override void WalkedIn()
	{
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
	}

	public void OnSoundChange()
	{
		SingletonMono<DataManager>.I.isSoundOn = !SingletonMono<DataManager>.I.isSoundOn;
		if (SingletonMono<DataManager>.I.isSoundOn)
		{
			LBL_SOUND.text = "ON";
		} else
		{
			LBL_SOUND.text = "OFF";
		}
		// Here the click plays after the flag flips, while OnMusicChange plays it before flipping.
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnMusicChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<DataManager>.I.isMusicOn = !SingletonMono<DataManager>.I.isMusicOn;
		if (SingletonMono<DataManager>.I.isMusicOn)
		{
			LBL_MUSIC.text = "ON";
		} else
		{
			LBL_MUSIC.text = "OFF";
		}
	}

	public void OnCredit()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		// The callback runs when the transition reaches its switch point and opens CreditView.
		SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(LoadMenuCredit);
	}

	public void OnClose()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(LoadMenuView);
	}

	static void LoadMenuCredit()
	{
		ViewManager.SwitchView(ViewIndex.CreditView);
	}

	static void LoadMenuView()
	{
        ViewManager.BackEmptyWithView(ViewIndex.MenuView);
	}
}

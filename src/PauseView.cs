/*
 * Pauses play while shown and offers resume, help, or quit to the main menu.
 */
using UnityEngine;

public class PauseView : View
{
	#region View implementation

	public override bool PreWalkIn ()
	{
		SingletonMono<InGameManager>.I.OnPause();
		// Zero stops scaled time, so gameplay halts until OnResume or OnExit sets it back to 1.
		Time.timeScale = 0;
		return base.PreWalkIn ();
	}

	#endregion

	public void OnHelp()
	{
		ViewManager.SwitchView(ViewIndex.HelpView);
	}

	public void OnExit()
	{
		Time.timeScale = 1.0f;
		SingletonMono<GameManager>.I.ClearToMenu();
    	ViewManager.BackEmptyWithView(ViewIndex.MainMenuView,null,delegate {
			SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
		});
	}

	public void OnResume()
	{
		Time.timeScale = 1.0f;
		SingletonMono<InGameManager>.I.OnResume();
		ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, null);
	}
}

using UnityEngine;

/// <summary>
/// Battle HUD: both fighters' hubs, the pause button and the beam-clash push button.
/// </summary>
public class InGameGUI : SingletonMono<InGameGUI>
{
    public Hub p1Hub;
    public Hub p2Hub;
    public GameObject pushBtn;
    public GameObject pauseBtn;

    /// <summary>
    /// Set when the player's KO body lands.
    /// </summary>
    [HideInInspector] public bool startShowDeadOne;

    public void OnPause()
    {
        ViewManager.SwitchView(ViewIndex.PauseView);
    }

    /// <summary>
    /// The fight is over: no more pausing or pushing.
    /// </summary>
    public void ActEndFight(bool isWin)
    {
        pauseBtn.SetActive(false);
        pushBtn.SetActive(false);
    }

    public void ActShowNewEnemy()
    {
        ActEndFight(true);
        SingletonMono<InGameManager>.I.NextEnemy();
    }

    public void HideAll()
    {
        p1Hub.gameObject.SetActive(false);
        p2Hub.gameObject.SetActive(false);
        pauseBtn.SetActive(false);
        pushBtn.SetActive(false);
    }

    public void ShowAll()
    {
        p1Hub.gameObject.SetActive(true);
        p2Hub.gameObject.SetActive(true);
        pauseBtn.SetActive(true);
    }
}

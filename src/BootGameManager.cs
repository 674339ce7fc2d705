/*
 * Boots the game through a callback chain that loads config, then saved data, then the
 * GameManager. Once GameManager reports ready, a half-second coroutine delay runs before the main
 * menu background is shown.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BootGameManager : MonoBehaviour
{
    void OnConfigLoaded()
    {
        SingletonMono<DataManager>.I.Init(OnDataLoaded);
    }

    void OnDataLoaded()
    {
        SingletonMono<GameManager>.I.Init(OnGameReady);
    }
    IEnumerator MainMenuLoadRoutine()
    {
        yield return new WaitForSeconds(.5f);
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

    private void OnGameReady()
    {
        StartCoroutine(MainMenuLoadRoutine());
    }

	// Use this for initialization
	void Start () {
	    Application.targetFrameRate = 30;
        // Arguments are recycleAllByDefault off, safe mode on, and logging of errors only.
        DOTween.Init(false,
            true,
            LogBehaviour.ErrorsOnly);
        SingletonMono<ConfigDataManager>.I.Init(OnConfigLoaded);

    }
}

/*
 * Battle loading screen: fades in, starts the async battle scene load while showing its
 * percentage, and on request fades out and deactivates itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;

public partial class LoadBattle : MonoBehaviour {

	public CanvasGroup canv;
	public Text progressTx;
	public Image LoadingImage;

	public void HideLoadBattle()
	{
		//close loadbattle view
		LoadingImage.DOFade(0,0.3f);
		canv.DOFade(0,0.3f).OnComplete(()=>{Hide();});
	}

	IEnumerator loadNextLevel()
	{
		AsyncOperation ao = SceneManager.LoadSceneAsync (SceneIndex.Battle);
		int progress = 0;
		while (progress < 100) {
			progress = (int)(ao.progress * 100f);
			progressTx.text = string.Format ("{0}%", progress);
			yield return null;
		}
	}

	public void EnterBattle(Action _callback)
	{
        this.gameObject.SetActive (true);
        LoadingImage.DOFade (1f, 0.3f);
		// The callback runs right after the coroutine starts, so it does not wait for the scene
		// load to finish.
		canv.DOFade(1, 0.3f).OnComplete( () =>{ StartCoroutine(loadNextLevel());  _callback();} );
	}

	void Hide()
	{
		this.gameObject.SetActive (false);
	}
}

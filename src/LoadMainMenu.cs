/*
 * Loading screen for any scene index: ShowBackground fades it in and then loads the scene
 * asynchronously with a percentage readout, while HideBackground fades it out and deactivates it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using AFramework;

public partial class LoadMainMenu : MonoBehaviour {

	public CanvasGroup canv;
	public Text progressTx;
	public Image LoadingImage;

	public void ShowBackground(int _insceneIndex)
	{

		this.gameObject.SetActive (true);
		LoadingImage.DOFade (1f, 0.3f);
		canv.DOFade (1, 0.3f).OnComplete (() => {
			StartCoroutine (loadScene (_insceneIndex));});
	}

	IEnumerator loadScene (int _index)
	{
		AsyncOperation ao = SceneManager.LoadSceneAsync (_index);
		int progress = 0;
		while (progress < 100) {
			// ao.progress runs from 0 to 1, so 0.45 shows as 45%; the loop ends once it reaches
			// 100.
			progress = (int)(ao.progress * 100f);
			progressTx.text = string.Format ("{0}%", progress);
			yield return null;
		}
	}

	public void HideBackground()
	{
		LoadingImage.DOFade(0,0.3f);
		canv.DOFade (0, 0.3f).OnComplete (() => {
			Hide ();
		});
	}

	void Hide()
	{
		this.gameObject.SetActive (false);
	}
}

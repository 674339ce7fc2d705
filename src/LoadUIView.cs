/*
 * Fade overlay that fades in and then runs an optional callback, or fades out, runs the callback
 * and then deactivates.
 */
using System;
using UnityEngine;
using DG.Tweening;


public class LoadUIView : MonoBehaviour
{
    public CanvasGroup canv;

	public void StartLoadView(Action _callback = null)
	{
		this.gameObject.SetActive (true);
		canv.DOFade(1, 0.3f).OnComplete(()=>{
            if (_callback != null)
                _callback();
		});
	}

	public void EndLoadView(Action _callback = null)
	{
		canv.DOFade(0, 0.3f).OnComplete(()=>{
            if (_callback != null)
                _callback();
            // Deactivated only after the callback runs.
            this.gameObject.SetActive (false);
		});
	}
}

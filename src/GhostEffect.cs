/*
 * Fades a list of trail sprites behind an object while active, and returns expired parts to the
 * shared "InGameEffect" pool. RunGhostFx turns the effect on and sets the fade color and starting
 * alpha. StopGhostFx turns it off, after which Update neither spawns nor recolors trails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class GhostEffect : MonoBehaviour
{
	public Transform ghostPrefabs;

	private List<SpriteRenderer> sprTrails = new List<SpriteRenderer>();

	private int trailPartFrames = 15;

	private SpawnPool _poolInstance;

	public SpriteRenderer spriteRenderer;

	private bool _bEffActive;

	private Transform _tTrans;

	private float _fStartAlpha;

	private int _iSpawnCountdown;

	private Color color = new Color(255f, 255f, 255f, 100f);

	public void RunGhostFx(Color _color)
	{
		_bEffActive = true;
		color = _color;
		_fStartAlpha = color.a;
	}

	public void StopGhostFx()
	{
		_bEffActive = false;
	}

	public void SetSprSortingOrder(int order)
	{
	}

	private void Start()
	{
		_tTrans = base.transform;
		_poolInstance = PathologicalGames.PoolManager.Pools["InGameEffect"];
		_fStartAlpha = color.a;
	}

	private void Update()
	{
		// Skipped while the time scale is zero, so trails neither spawn nor fade during a pause.
		if (!(Time.timeScale == 0f))
		{
			if (_bEffActive)
			{
				// After a spawn the countdown resets to 2, so spawns happen on every third active
				// frame.
				if (_iSpawnCountdown <= 0)
				{
					ESpawnGhostEffect();
					_iSpawnCountdown = 2;
				}
				else
				{
					_iSpawnCountdown--;
				}
				float alpha = _fStartAlpha;
				// The newest trail, at the end of the list, gets one step below the start alpha
				// and the oldest reaches zero. Start alpha 1 with 4 trails gives 0.75, 0.5, 0.25
				// and 0.
				float alphaStep = _fStartAlpha / sprTrails.Count;
				for (int i = sprTrails.Count - 1; i >= 0; i--)
				{
					alpha -= alphaStep;
					color.a = alpha;
					sprTrails[i].color = color;
				}
			}
		}
	}

	private void ESpawnGhostEffect()
	{
	}

	/// <summary>
	/// Removes a trail part after trailPartFrames frames, 15 by default.
	/// </summary>
	private IEnumerator ERemoveTrailPart(SpriteRenderer trailPartRenderer)
	{
		int remainingFrames = trailPartFrames;
		while (remainingFrames > 0)
		{
			remainingFrames--;
			yield return null;
		}
		// Removed from the list before despawning, so Update stops recoloring a pooled instance.
		sprTrails.Remove(trailPartRenderer);
		_poolInstance.Despawn(trailPartRenderer.transform);
	}
}

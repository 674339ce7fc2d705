/*
 * Spawns, places and returns a fighter's visual effects through the shared "InGameEffect" spawn
 * pool, and plays the ki-charge sounds. Init must run first: it caches the fighter's first child
 * and that child's SPRITE child, adds a SpamEffPoint marker under the first child, and registers a
 * pool for each effect prefab. Effects are positioned by moving the marker to a prefab's offset in
 * the child's local space and reading back its world position. Aura effects go into one list so
 * that a single hide call returns them all, while jump, move, smoke and block effects are spawned
 * without being tracked here.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class FighterEffectSpam : MonoBehaviour
{
	private Transform _tSprite;

	private Transform _t;

	/// <summary>
	/// Marker under _t whose local position each CalculatorSpawnPosition call overwrites;
	/// ActiveSuperAuraFX reads its last pose.
	/// </summary>
	private Transform _tEffPoint;

	private AudioHandle _audioHandle;

	[Header("Shost Prefabs Object")]
	public Transform ghostPrefab;

	[Header("Aura Prefabs Object")]
	public FighterEffectItem auraPrefab;

	public FighterEffectItem chargeKiGround1Prefab;

	public FighterEffectItem chargeKiGround2Prefab;

	[Header("Tranform Aura Prefabs Object")]
	public FighterEffectItem tranformAuraPrefab;

	[Header("Super Aura Object")]
	public FighterEffectItem superAuraFx;

	[Header("Move Prefabs Object")]
	public FighterEffectItem jumpFXPrefab;

	public FighterEffectItem moveFXPrefab;

	public FighterEffectItem smokeFXPrefab;

	[Header("Hit Prefabs Object")]
	public FighterEffectItem groundSmash;

	public FighterEffectItem blockFxPrefab;

	private PathologicalGames.SpawnPool _poolInstance;

	/// <summary>
	/// Aura instances from both ShowAura and ShowAuraTransform; either hide path despawns every
	/// entry, whichever method spawned it.
	/// </summary>
	private List<Transform> _lstSpawnEffect;

	/// <summary>
	/// Multiplies prefab scales component-wise; at Vector3.one, spawned auras keep the prefab's own
	/// scale.
	/// </summary>
	private Vector3 _vScale = Vector3.one;

	/// <summary>
	/// Every FighterEffectItem field except superAuraFx is dereferenced here, so each must be
	/// assigned before this runs.
	/// </summary>
	public void Init()
	{
		_lstSpawnEffect = new List<Transform>();
		_audioHandle = GetComponent<AudioHandle>();
		// GetChild throws if the fighter has no child, and a missing SPRITE child leaves _tSprite
		// null for the aura methods.
		_t = base.transform.GetChild(0);
		_tSprite = _t.Find("SPRITE");
		GameObject effPoint = new GameObject("SpamEffPoint");
		effPoint.transform.SetParent(_t);
		effPoint.transform.localPosition = Vector3.zero;
		effPoint.transform.localScale = new Vector3(1f, 1f, 1f);
		_tEffPoint = effPoint.transform;
		_poolInstance = PathologicalGames.PoolManager.Pools["InGameEffect"];
		PreLoadPrefab(ghostPrefab, 10, 30);
		PreLoadPrefab(auraPrefab.prefab);
		PreLoadPrefab(tranformAuraPrefab.prefab);
		PreLoadPrefab(chargeKiGround1Prefab.prefab);
		PreLoadPrefab(chargeKiGround2Prefab.prefab);
		PreLoadPrefab(jumpFXPrefab.prefab, 1, 5);
		PreLoadPrefab(smokeFXPrefab.prefab, 1, 20);
		PreLoadPrefab(moveFXPrefab.prefab, 1, 20);
		PreLoadPrefab(groundSmash.prefab);
		PreLoadPrefab(blockFxPrefab.prefab, 1, 10);
	}

	public void AddNewPrefab(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
	{
		PreLoadPrefab(prefab, preloadAmount, limitAmount);
	}

	/// <summary>
	/// Pools are keyed by prefab name, so a later call for a same-named prefab changes nothing,
	/// even with a different preload amount. Setting cullDespawned to false keeps despawned
	/// instances in the pool instead of destroying the extras.
	/// </summary>
	private void PreLoadPrefab(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
	{
		if (!_poolInstance.prefabPools.ContainsKey(prefab.name))
		{
			PathologicalGames.PrefabPool item = new PathologicalGames.PrefabPool(prefab);
			item.preloadAmount = preloadAmount;
			item.cullDespawned = false;
			_poolInstance.CreatePrefabPool(item);
		}
	}

	public Transform SpawnPrefab(Transform prefab)
	{
		return _poolInstance.Spawn(prefab);
	}

	public void DespawnPrefab(Transform prefab)
	{
		_poolInstance.Despawn(prefab);
	}

	public void Despawn(Transform prefab, float time)
	{
		_poolInstance.Despawn(prefab, time);
	}

	public void DespawnPrefabs(List<Transform> prefabs)
	{
		int count = prefabs.Count;
		for (int i = 0; i < count; i++)
		{
			_poolInstance.Despawn(prefabs[i]);
		}
	}

	/// <summary>
	/// Each show call adds one more aura. Hiding clears the shared list, so it also returns the
	/// auras and ground effects that ShowAura spawned.
	/// </summary>
	public void ShowAuraTransform(bool isShow, Color auraColor)
	{
		if (isShow)
		{
			Transform effect = _poolInstance.Spawn(tranformAuraPrefab.prefab);
			effect.GetComponent<SpriteRenderer>().color = auraColor;
			effect.position = _tSprite.position;
			// Copies _t's local rotation, not its world rotation, onto the effect.
			effect.localRotation = _t.localRotation;
			effect.localScale = Vector3.Scale(tranformAuraPrefab.prefab.localScale, _vScale);
			_lstSpawnEffect.Add(effect);
			return;
		}
		int count = _lstSpawnEffect.Count;
		for (int i = 0; i < count; i++)
		{
			_poolInstance.Despawn(_lstSpawnEffect[i]);
		}
		_lstSpawnEffect.Clear();
	}

	/// <summary>
	/// Calling with true twice restarts the sounds and stacks a second set of effects, because
	/// nothing checks whether an aura is already shown.
	/// </summary>
	public void ShowAura(bool isShow, bool isOnGround, Color auraColor)
	{
		if (isShow)
		{
			_audioHandle.PlaySound(SoundIndex.KI_CHARGE_START);
			_audioHandle.PlaySound(SoundIndex.KI_CHARGE_LOOP);
			Transform effect = _poolInstance.Spawn(auraPrefab.prefab);
			effect.GetComponent<SpriteRenderer>().color = auraColor;
			effect.position = _tSprite.position;
			effect.localRotation = _t.localRotation;
			effect.localScale = Vector3.Scale(auraPrefab.prefab.localScale, _vScale);
			_lstSpawnEffect.Add(effect);
			if (isOnGround)
			{
				Transform groundEffect1 = _poolInstance.Spawn(chargeKiGround1Prefab.prefab);
				// Ground effects are placed at their offsets through the shared marker and get no
				// color or scale change.
				groundEffect1.position = CalculatorSpawnPosition(chargeKiGround1Prefab.offset);
				_lstSpawnEffect.Add(groundEffect1);
				Transform groundEffect2 = _poolInstance.Spawn(chargeKiGround2Prefab.prefab);
				groundEffect2.position = CalculatorSpawnPosition(chargeKiGround2Prefab.offset);
				_lstSpawnEffect.Add(groundEffect2);
			}
		}
		else
		{
			// Only the loop sound is stopped; the start sound is left to finish.
			_audioHandle.StopSoundSmooth(SoundIndex.KI_CHARGE_LOOP);
			int count = _lstSpawnEffect.Count;
			for (int i = 0; i < count; i++)
			{
				_poolInstance.Despawn(_lstSpawnEffect[i]);
			}
			_lstSpawnEffect.Clear();
		}
	}

	public void SpawnJumpFX()
	{
		_audioHandle.PlaySound(SoundIndex.JUMP);
		Transform effect = _poolInstance.Spawn(jumpFXPrefab.prefab);
		effect.position = CalculatorSpawnPosition(jumpFXPrefab.offset);
	}

	public void SpawnMoveFX(bool isFlip)
	{
		Transform effect = _poolInstance.Spawn(moveFXPrefab.prefab);
		effect.position = CalculatorSpawnPosition(moveFXPrefab.offset);
		// Only the sprite is mirrored. The offset is not mirrored here, though _t's own rotation
		// and scale still apply through the marker.
		effect.GetComponent<SpriteRenderer>().flipX = isFlip;
	}

	public void SpawnSmokeFX()
	{
		Transform effect = _poolInstance.Spawn(smokeFXPrefab.prefab);
		effect.position = CalculatorSpawnPosition(smokeFXPrefab.offset);
	}

	public void SpawnGroundSmashFX()
	{
	}

	public void SpawnBlockFX(Vector3 position)
	{
		Transform effect = _poolInstance.Spawn(blockFxPrefab.prefab);
		effect.position = position;
	}

	/// <summary>
	/// Made with Instantiate rather than the pool, so this class neither tracks nor despawns it.
	/// </summary>
	public void ActiveSuperAuraFX()
	{
		GameObject superAura = Object.Instantiate(superAuraFx.prefab.gameObject);
		// The return value is unused. The call matters because it moves the marker, whose world
		// position and rotation are copied next.
		CalculatorSpawnPosition(superAuraFx.offset);
		superAura.transform.position = _tEffPoint.position;
		superAura.transform.rotation = _tEffPoint.rotation;
		superAura.transform.localScale = Vector3.Scale(superAura.transform.localScale, _vScale);
		// SetParent keeps the world pose just set, and the aura follows _t from then on.
		superAura.transform.SetParent(_t);
	}

	/// <summary>
	/// The offset is in _t's local space, so _t's rotation and scale apply. Example: with _t at
	/// world (2,0,0) and x scale -1, offset (0.5,-1,0) gives (1.5,-1,0). The marker stays at this
	/// offset until the next call.
	/// </summary>
	public Vector3 CalculatorSpawnPosition(Vector3 offset)
	{
		_tEffPoint.localPosition = offset;
		return _tEffPoint.position;
	}

	/// <summary>
	/// Adds the offset in world space and ignores _t's rotation and scale. The same example gives
	/// (2.5,-1,0).
	/// </summary>
	public Vector3 CalculatorSpawnPosition2(Vector3 offset)
	{
		return _t.position + offset * 1f;
	}

	public void SetBodySize(Vector3 body)
	{
	}
}

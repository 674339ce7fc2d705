/*
 * Runs the npc's counter in two phases. EnterState arms canCounterAtk and slides the npc along its
 * attack direction, with the speed multiplied by friction every frame until moveTime. ReloadState
 * switches to the active push and restarts the clock, and from then on ExecuteState spawns each
 * projectile and effect once after its timeCreate. CheckNextState hands control to the AI.
 * LoadData has to run before EnterState, since it sets stateData and registers the prefabs with
 * the effect pool that the spawns draw from.
 */
using UnityEngine;

/// <summary>
/// Counter stance: a forward slide that waits for a hit; ReloadState switches to the active push,
/// which spawns timed projectiles and effects, and then the AI picks the follow-up.
/// </summary>
public class NPCCounterState : BasicState {

	NpcControl _parent;
	private float _runStateTime;
	private float _counterSpeed;
	private Vector2 _counterDirection = Vector2.zero;
	bool counterActive = false;
	CounterStateData stateData;
	int spawnProjectileIndex = 0;
	int spawnFXIndex = 0;
	public NPCCounterState (NpcControl fighter) {
		_stateID = StateID.CounterStateID;
		_parent = fighter;
	}
	public override void EnterState () {
		// This stays true only while the state runs; ExitState clears it.
		_parent.canCounterAtk = true;
		_parent.animator.Play ("Counter_prepare");
		_parent.ghostEffect.RunGhostFx (_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound (SoundIndex.COUNTER);
		counterActive = false;
		_runStateTime = 0;
		// The counters are reset only on entry, so a second ReloadState during the same stay does
		// not spawn any entry again.
		spawnProjectileIndex = 0;
		spawnFXIndex = 0;
		_counterSpeed = stateData.spd;
		_counterDirection = _parent.GetAtkDirection ();
	}
	public override void LoadData () {
		stateData = _parent.currentPowerData.counterStateData;
		AddPrefabs ();
	}
	public override void ReloadState (ReloadStateParam reloadData = null) {
		counterActive = true;
		// Restarting the clock makes timeCreate and counterTime count from the start of the push.
		_runStateTime = 0;
		_parent.animator.Play ("Push");
		_parent.ghostEffect.StopGhostFx ();
		_parent.ForceFacingEnemy ();
	}

	public override void ExecuteState () {
		if (counterActive) {
			int max = stateData.projectile.Length;
			for (int i = 0; i < max; i++) {
				// Each entry spawns at most once, in array order, after its time.
				if (stateData.projectile [i].timeCreate < _runStateTime && spawnProjectileIndex <= i) {
					SpawnProjectile (i);
					spawnProjectileIndex++;
				}
			}
			max = stateData.particleFx.Length;
			for (int i = 0; i < max; i++) {
				if (stateData.particleFx [i].timeCreate < _runStateTime && spawnFXIndex <= i) {
					SpawnFX (i);
					spawnFXIndex++;
				}
			}
		} else if (_runStateTime < stateData.moveTime) {
			Vector2 step = _counterDirection * _counterSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK (step);
			// The decay is per frame, not per second: spd 10 with friction 0.9 gives 9, then 8.1.
			_counterSpeed *= stateData.friction;
		} else {
			_parent.ghostEffect.StopGhostFx ();
		}
		_runStateTime += Time.deltaTime;
	}

	public override void ExitState () {
		_parent.canCounterAtk = false;
		_parent.ghostEffect.StopGhostFx ();
	}
	public override void CheckNextState () {
		if (counterActive) {
			// The active push hands over to the AI after counterTime; an unanswered stance ends
			// the task after endTime.
			if (_runStateTime > stateData.counterTime) {
				// Called on every check after counterTime until the AI moves the npc to another
				// state.
				_parent.aiControl.CounterThinking ();
			}
		} else {
			if (_runStateTime > stateData.endTime) {
				_parent.aiControl.EndCurrentTask ();
			}
		}
	}
	/// <summary>
	/// The pool must know each prefab before SpawnPrefab can hand out an instance of it.
	/// </summary>
	void AddPrefabs () {
		int max = stateData.particleFx.Length;
		for (int i = 0; i < max; i++) {
			_parent.effectSpam.AddNewPrefab (stateData.particleFx [i].prefab, 1, 5);
		}
		max = stateData.projectile.Length;
		for (int i = 0; i < max; i++) {
			_parent.effectSpam.AddNewPrefab (stateData.projectile [i].prefab, 1, 5);
		}
	}
	void SpawnProjectile (int _index) {
		Transform fx = _parent.effectSpam.SpawnPrefab (stateData.projectile [_index].prefab);
		fx.position = _parent.CalculatorSpawnPosition (stateData.projectile [_index].offset);
		// Pointing the transform's right axis along the attack direction makes the projectile face
		// the way the npc attacks.
		fx.right = _parent.GetAtkDirection ();
		fx.GetComponent<BaseSkill> ().StartSkill (_parent);
	}
	void SpawnFX (int _index) {
		Transform fx = _parent.effectSpam.SpawnPrefab (stateData.particleFx [_index].prefab);
		fx.position = _parent.CalculatorSpawnPosition (stateData.particleFx [_index].offset);
		fx.right = _parent.GetAtkDirection ();
	}
}

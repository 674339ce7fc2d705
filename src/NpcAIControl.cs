/*
 * NPC combat states for a state machine built on BasicState, each driving the NpcControl passed to
 * its constructor. LoadData caches the current power's move data and registers effect prefabs with
 * the effectSpam pool. It must run before EnterState or CanEnterState, which read stateData.
 * EnterState starts animation and sound and resets a per-state clock, and ExecuteState advances
 * that clock by Time.deltaTime and fires timed spawns or movement. CheckNextState hands control to
 * the AI or the idle state once the clock passes an end time, and the win state applies its own
 * gravity until the NPC lands.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCNormalMoveState : BasicState {
	private NpcControl _parent;
	/// <summary>
	/// Picks between the two normal-skill animations. It is flipped on exit and in ResetMove, so
	/// back-to-back normal moves alternate.
	/// </summary>
	private bool isLeftHand = false;
	/// <summary>
	/// Seconds since the swing began, compared against the particle and projectile timeCreate and
	/// against endTime.
	/// </summary>
	private float _runStateTime = 0;
	private NormalMoveData stateData;
	private bool isSpawnParticle;
	private bool isSpawnProjectile;
	public NPCNormalMoveState(NpcControl fighter) {
		_stateID = StateID.NormalMoveStateID;
		_parent = fighter;
	}
	public override void EnterState() {
		// KI is spent here without a check; CanEnterState is the gate that requires KI of at least
		// kiCost.
		_parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
		if (isLeftHand)
		{
			_parent.animator.Play("Normal_Skill_0");
		}
		else
		{
			_parent.animator.Play("Normal_Skill_1");
		}	
		// These flags make the particle and the projectile each spawn at most once per swing.
		isSpawnParticle = false;	
		isSpawnProjectile = false;
		_runStateTime = 0;
	}
	#region ENTERSTATE_&_LOADDATA
	public override void LoadData() {
		stateData = _parent.currentPowerData.normalMoveData;
		// Prefabs are registered with the pool up front so that SpawnPrefab can serve them during
		// ExecuteState.
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
		_parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
	}
	#endregion
	public override void ExecuteState() {
		_runStateTime += Time.deltaTime;
		// The comparison is strict. With timeCreate 0.5 and 0.25-second frames, the clock reads
		// 0.25, then 0.5 (no spawn), then 0.75, when the effect appears.
		if (_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle) {
			SpawnParticleFX();
			isSpawnParticle = true;
		}
		if (_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
		{
			SpawnProjectile();
			isSpawnProjectile = true;
		}
	}
	void SpawnProjectile()
	{
		Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		// Setting right turns the projectile's local x axis toward the skill direction.
		projectile.right = _parent.GetSkillDirection();
		projectile.GetComponent<BaseSkill>().StartSkill(_parent);
	}
	public override void ExitState() {
		isLeftHand = !isLeftHand;
	}
	/// <summary>
	/// Restarts the swing without leaving the state, so ExitState's flip does not run. The hand is
	/// flipped here before the animation is chosen.
	/// </summary>
	public void ResetMove() {
		isLeftHand = !isLeftHand;
		_parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
		if (isLeftHand)
		{
			_parent.animator.Play("Normal_Skill_0");
		}
		else
		{
			_parent.animator.Play("Normal_Skill_1");
		}
		isSpawnParticle = false;
		isSpawnProjectile = false;
		_runStateTime = 0;
	}
	public override bool CanEnterState() {
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}
	void SpawnParticleFX() {
		Transform particleFx = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
		particleFx.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
		particleFx.right = _parent.GetSkillDirection();
	}
	public override void CheckNextState() {
		// Past endTime the decision goes to the AI's NormalMoveThinking rather than to a fixed
		// next state.
		if (_runStateTime > stateData.endTime)
			_parent.aiControl.NormalMoveThinking();
	}
}
public class NPCSuperMoveState : BasicState {
	private NpcControl _parent;
	private float _runStateTime;
	private Vector2 _atkDirection = Vector2.zero;
	private float _pushSpeed;
	private bool _isHitOP;
	private SuperMoveData stateData;

	public override void ExecuteState() {
		// Dash phase: the NPC is pushed only until it hits the opponent or moveTime runs out.
		if (!_isHitOP && _runStateTime < stateData.moveTime) {
			Vector2 step = _atkDirection * _pushSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK(step);
			if (_pushSpeed > 0) {
				// Speed decays in proportion to itself. For example, speed 10, friction 5 and dt
				// 0.02 give 10 − 5·10·0.02 = 9.
				_pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
			} else {
				_pushSpeed = 0;
			}
		} else {
			// After the dash ends, the ghost trail stop is issued on every frame.
			_parent.ghostEffect.StopGhostFx();
		}
		_runStateTime += Time.deltaTime;
	}
	#region LoadData
	public override void LoadData() {
		stateData = _parent.currentPowerData.superMoveData;
	}
	#endregion
	#region ReloadState
	/// <summary>
	/// Signals contact: the clock restarts so endAtkTime counts from the hit, and the dash
	/// animation gives way to the strong attack. reloadData itself is not read.
	/// </summary>
	public override void ReloadState(ReloadStateParam reloadData) {
		_isHitOP = true;
		_runStateTime = 0;
		_parent.ghostEffect.StopGhostFx();
		_parent.animator.Play("Atk_Strong_1");
		_parent.audioHandle.PlaySound(stateData.atkSound);
	}
	#endregion
	public override void EnterState() {
		_runStateTime = 0;
		_pushSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_parent.animator.Play("Atk_Strong_Dash");
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(stateData.pushSound);
		SingletonMono<CameraFxHandle>.I.ShakeShort();
	}

	public NPCSuperMoveState(NpcControl fighter) {
		_stateID = StateID.SuperMoveStateID;
		_parent = fighter;
	}
	public override void CheckNextState() {
		// There are two exits. After a hit, the state waits for endAtkTime and then asks
		// StrongAtkThinking. After a miss, it ends the AI task at endMoveTime, measured from
		// entry.
		if (_isHitOP) {
			if (_runStateTime > stateData.endAtkTime)
				_parent.aiControl.StrongAtkThinking();
		} else {
			if (_runStateTime > stateData.endMoveTime)
				_parent.aiControl.EndCurrentTask();
		}
	}
	public override void ExitState() {
		_parent.ghostEffect.StopGhostFx();
	}
}
public class NPCUltimateMoveState : BasicState {
	private NpcControl _parent;
	private float _runStateTime;
	private UltimateMoveData stateData;
	/// <summary>
	/// Holds prepare effects that do not destroy themselves, until the projectile launches.
	/// </summary>
	private List<Transform> prepareFxSpawn;
	/// <summary>
	/// Holds lingering aura effects and the projectile, until ExitState.
	/// </summary>
	private List<Transform> auraFxSpawn;
	private bool isSpawnProjectile;
	private int spawnPrepareFxIndex;
	private int spawnAuraFxIndex;
	private Vector3 atkDirection;
	private bool hitUltimateMove = false;
	/// <summary>
	/// Starts at 0, which is not below 0, so the first clash frame only counts down and the first
	/// push comes a frame later.
	/// </summary>
	private float _pushCountdown;
	private BaseSkill superSkill;
	
	public override bool CanEnterState() {
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}

	void SpawnPrepareEffect(int _index) {
		Transform prepareFx = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
		prepareFx.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
		prepareFx.right = atkDirection;
		if (!stateData.prepareFx[_index].isAutoDestroy)
			prepareFxSpawn.Add(prepareFx);
	}
	public override void EnterState() {
		_parent.KI -= stateData.kiCost;
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
		_parent.ForceFacingEnemy();
		_parent.animator.Play("Skill_Ultimate_1");
		atkDirection = _parent.GetSkillDirection();
		_runStateTime = 0;
		spawnAuraFxIndex = 0;
		spawnPrepareFxIndex = 0;
		isSpawnProjectile = false;
		hitUltimateMove = false;
	}
	#region ReloadState
	public override void ReloadState(ReloadStateParam reloadData) {
		if (reloadData != null) {
			SuperSkillReloadParam param = reloadData as SuperSkillReloadParam;
			if (param.isLosehitFight) {
				//ENTER STATE LOSEHIT
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
				// Losing the clash hides the push button and applies the lose hit data to this
				// NPC.
				_parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
			} else {
				if (param.isEndSkill) {
					_parent.ChangeState(_parent.idleState);
				} else {
					if (param.isHitSuperSkill) {
						hitUltimateMove = true;
					}
				}
			}
		}
	}
	#endregion
	public override void ExecuteState() {
		if (_runStateTime < stateData.chargeEnergyTime) {
			// The NPC is open to a dash attack only during the charge window.
			_parent.canBeDashAtk = true;
		} else {
			_parent.canBeDashAtk = false;
		}
		int max = stateData.prepareFx.Length;
		for (int i = 0; i < max; i++) {
			// Effects spawn in array order once their time has passed. With entries at 0.1 and
			// 0.3, clock 0.2 spawns entry 0 and sets the index to 1, and entry 1 follows after
			// 0.3.
			if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i) {
				SpawnPrepareEffect(i);
				spawnPrepareFxIndex++;
			}
		}
		max =  stateData.auraFx.Length;
		for (int i = 0; i < max; i++) {
			if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i) {
				SpawnAuraEffect(i);
				spawnAuraFxIndex++;
			}
		}
		// The launch happens once, shaking the camera and firing the projectile along the
		// direction captured at entry.
		if(stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile) {
			SingletonMono<CameraFxHandle>.I.ShakeShort();
			SpawnProjectile();
			isSpawnProjectile = true;
		}
		// While the clash lasts, the projectile is pushed at random intervals of 0 to 0.4 seconds.
		if (hitUltimateMove) {
			if (_pushCountdown < 0)
			{
				_pushCountdown = Random.Range(0, 0.4f);
				superSkill.OwnerPushSpeed(stateData.pushSpeed);
			}
			else
			{
				_pushCountdown -=  Time.deltaTime;
			}
		}

		_runStateTime += Time.deltaTime;
	}
	public override void CheckNextState() {
		// During a clash there is no timeout; leaving depends on ReloadState reporting the end or
		// a loss.
		if (!hitUltimateMove) {
			if (_runStateTime > stateData.endTime) {
				_parent.ChangeState(_parent.idleState);
			}
		}
	}
	public override void ExitState() {
		_parent.canBeDashAtk = false;
		// Every tracked effect is despawned on exit, so none outlives the state.
		_parent.aiControl.CompleteTask();
		if (auraFxSpawn.Count > 0) {
			_parent.effectSpam.DespawnPrefabs(auraFxSpawn);
			auraFxSpawn.Clear();
		}
		if (prepareFxSpawn.Count > 0) {
			_parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
			prepareFxSpawn.Clear();
		}
	}

	public NPCUltimateMoveState(NpcControl fighter) {
		_stateID = StateID.UltimateMoveStateID;
		_parent = fighter;
		prepareFxSpawn = new List<Transform>();
		auraFxSpawn = new List<Transform>();
	}

	#region PREFAB
	private void AddPrefabs() {
		int max = stateData.prepareFx.Length;
		for (int i = 0; i < max; i++) {
			_parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
		}
		max = stateData.auraFx.Length;
		for (int i = 0; i < max; i++) {
			_parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
		}
		// The pool gets a single projectile instance.
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
	}
	#endregion

	void SpawnProjectile() {
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
		Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		projectile.right = atkDirection;
		superSkill = projectile.GetComponent<BaseSkill>();
		superSkill.StartSkill(_parent);
		// A projectile that does not destroy itself is tracked with the auras so ExitState can
		// despawn it.
		if (!stateData.projectile.isAutoDestroy)
			auraFxSpawn.Add(projectile);

		// Launching clears the charge-up effects.
		if (prepareFxSpawn.Count > 0) {
			_parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
			prepareFxSpawn.Clear();
		}
	}
	void SpawnAuraEffect(int _index) {
		Transform auraFx = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
		auraFx.position = _parent.CalculatorSpawnPosition((stateData.auraFx[_index].offset));
		auraFx.right = atkDirection;
		if (!stateData.auraFx[_index].isAutoDestroy)
			auraFxSpawn.Add(auraFx);
	}
	public override void LoadData() {
		stateData = _parent.currentPowerData.ultimateMoveData;
		AddPrefabs();
	}
}
public class NPCWinState : BasicState {
	private NpcControl _parent;
	/// <summary>
	/// Downward acceleration in units per second squared, applied only while airborne.
	/// </summary>
	private float gravity = 500;
	private Vector2 _velocity = Vector2.zero;

	public NPCWinState(NpcControl fighter) {
		_stateID = StateID.NullStateID;
		_parent = fighter;
	}
	public override void EnterState() {
		// An NPC entering its win pose clears the GameManager's isWin flag.
		SingletonMono<GameManager>.I.isWin = false;
		_parent.StopFacingEnemy();
		if (_parent.moveHandler.isGrounded)
		{
			_parent.animator.Play("Tranform_2_2");
		}
		else
		{
			_parent.animator.Play("Move_Down");
		}
	}
	public override void ExecuteState() {
		if (!_parent.moveHandler.isGrounded) {
			_velocity.y -= gravity * Time.deltaTime;
			_parent.moveHandler.move(_velocity * Time.deltaTime);
			// Velocity is read back from the move handler, so the next frame continues from what
			// the handler reports after collisions.
			_velocity = _parent.moveHandler.velocity;
		}
		// On landing, the falling animation switches to the win pose.
		if (_parent.moveHandler.becameGroundedThisFrame) {
			_parent.animator.Play("Tranform_2_2");
		}
	}
}

/*
 * Runs the ultimate beam. Entry spends KI and starts a timed sequence that ExecuteState plays out:
 * an opponent alert during the charge window, prepare and aura effects at their timeCreate marks,
 * then the projectile. Effects that don't destroy themselves are collected in two lists and
 * despawned when the beam fires or on exit. ReloadState receives outcomes from the beam: a lost
 * clash, the end of the skill, or a clash that enables pushing by screen taps. During a clash the
 * timed exit is suspended.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerUltimateMoveState : BasicState
{
    private PlayerControl _parent;

    private float _runStateTime;

    private UltimateMoveData stateData;
    private List<Transform> prepareFxSpawn;
    private List<Transform> auraFxSpawn;

    private bool isSpawnProjectile;
    private int spawnPrepareFxIndex;
    private int spawnAuraFxIndex;
    private Vector3 atkDirection;
    private bool hitUltimateMove;
    private BaseSkill superSkill;

    public PlayerUltimateMoveState(PlayerControl fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
        // The lists are created once and reused, and they are cleared each time they are
        // despawned.
        prepareFxSpawn = new List<Transform>();
        auraFxSpawn = new List<Transform>();
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;
        AddPrefabs();
    }

    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        _parent.KI -= stateData.kiCost;
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.animator.Play("Skill_Ultimate_1");
        // The beam direction is fixed at entry. All effects and the projectile are aimed along it.
        atkDirection = _parent.GetOpDirection();
        _runStateTime = 0;
        spawnAuraFxIndex = 0;
        spawnPrepareFxIndex = 0;
        isSpawnProjectile = false;
        hitUltimateMove = false;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            // Expects a SuperSkillReloadParam. Any other type gives null here, and the next line
            // would then throw. The checks run in priority order: a lost clash, then the end of
            // the skill, then the start of a clash.
            SuperSkillReloadParam superSkillReload = (reloadData as SuperSkillReloadParam);
            // Losing the push contest hides the push button and applies the ultimate-lose hit to
            // this character.
            if (superSkillReload.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
            }
            else if (superSkillReload.isEndSkill)
            {
                _parent.ChangeState(_parent.idleState);
            }
            else if (superSkillReload.isHitSuperSkill)
            {
                // A beam clash: the push button shows and each screen tap pushes.
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(true);
                hitUltimateMove = true;
            }
        }
    }

    public override void ExecuteState()
    {
        do
        {
            if (_runStateTime < stateData.chargeEnergyTime)
            {
                // canBeDashAtk doubles as a guard, so the opponent is alerted once per charge
                // window. After the window the flag is cleared every frame.
                if (!_parent.canBeDashAtk)
                {
                    _parent._opponent.AlertUltimateMove();
                    _parent.canBeDashAtk = true;
                }
            }
            else
            {
                _parent.canBeDashAtk = false;
            }
        } while (false);

        // Each effect spawns once, after its timeCreate; the arrays are ordered by timeCreate.
        for (int i = 0; i < stateData.prepareFx.Length; i++)
        {
            // spawnPrepareFxIndex counts effects already spawned. With timeCreate values of 0.1
            // and 0.5, the first effect spawns at about t = 0.1 and the index becomes 1, and the
            // second spawns once t passes 0.5.
            if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i)
            {
                SpawnPrepareEffect(i);
                spawnPrepareFxIndex++;
            }
        }
        for (int i = 0; i < stateData.auraFx.Length; i++)
        {
            if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i)
            {
                SpawnAuraEffect(i);
                spawnAuraFxIndex++;
            }
        }
        // The beam fires once, with a camera shake, after the projectile's timeCreate.
        if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
        {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
            SpawnProjectile();
            isSpawnProjectile = true;
        }
        // Pushing works only after ReloadState reports a clash. superSkill was set when the
        // projectile spawned, and each tap passes pushSpeed to it.
        if (hitUltimateMove && _parent.inputCtr.screenTab)
        {
            superSkill.OwnerPushSpeed(stateData.pushSpeed);
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        do
        {
            // During a clash this check does nothing, and the state ends through ReloadState
            // instead.
            if (!hitUltimateMove)
            {
                if (_runStateTime > stateData.endTime)
                {
                    _parent.ChangeState(_parent.idleState);
                }
            }
        } while (false);
    }

    public override void ExitState()
    {
        do
        {
            _parent.canBeDashAtk = false;
            if (auraFxSpawn.Count > 0)
            {
                // The aura list can also hold the beam itself, when it does not destroy itself, so
                // exit removes the beam too.
                _parent.effectSpam.DespawnPrefabs(auraFxSpawn);
                auraFxSpawn.Clear();

                if (prepareFxSpawn.Count > 0)
                {
                    // The break and the continue both leave the one-pass loop, so prepare effects
                    // are always despawned after any aura effects.
                    break;
                }
            }

            continue;
        } while (false);

        _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
        prepareFxSpawn.Clear();
    }

    void AddPrefabs()
    {
        do
        {
            int numPrepareFx = stateData.prepareFx.Length;
            for (int i = 0; i < numPrepareFx; ++i)
            {
                _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
            }
        } while (false);
        for (int i = 0; i < stateData.auraFx.Length; ++i)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
        }
        // One projectile is pooled, since the beam fires once per use.
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
    }

    private void SpawnProjectile()
    {
        do
        {
            _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
            Transform projectileFx = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
            projectileFx.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
            projectileFx.right = atkDirection;

            superSkill = projectileFx.GetComponent<BaseSkill>();

            superSkill.StartSkill(_parent);

            if (!stateData.projectile.isAutoDestroy)
            {
                // A persistent beam is tracked with the aura effects so that exit removes it.
                // Whichever way the loop is left, prepare effects are despawned once the beam
                // fires.
                auraFxSpawn.Add(projectileFx);

                if (prepareFxSpawn.Count > 0)
                {
                    break;
                }
            }

            continue;
        } while (false);

        _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
        prepareFxSpawn.Clear();
    }

    void SpawnAuraEffect(int _index)
    {
        Transform auraFx = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        auraFx.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        auraFx.right = atkDirection;

        // Only effects without isAutoDestroy are tracked for despawning. Auto-destroying ones are
        // not tracked.
        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(auraFx);
        }
    }

    void SpawnPrepareEffect(int _index)
    {
        Transform fxPrepare = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        fxPrepare.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        fxPrepare.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(fxPrepare);
        }
    }

    public override bool CanEnterState()
    {
        do
        {
            // As with the normal attack, KI equal to kiCost is enough. The cost is paid in
            // EnterState.
            if (_parent.KI >= stateData.kiCost)
            {
                return true;
            }
        } while (false);

        return false;
    }
}

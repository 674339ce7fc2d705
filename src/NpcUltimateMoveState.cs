/*
 * Ultimate beam for the NPC. Entry pays KI, faces the opponent and resets the spawn counters.
 * ExecuteState then walks the prepare and aura effect lists and fires the projectile as their
 * timeCreate values pass. Effects that do not destroy themselves are kept in two lists and
 * despawned on exit; the prepare ones go earlier, when the projectile fires. LoadData must run
 * first so stateData is set and the pools are filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcUltimateMoveState : BasicState
{
    private NpcControl _parent;

    /// <summary>timer using Special Move </summary>
    private float _runStateTime;

    private UltimateMoveData stateData;

    /// <summary>
    /// Spawned prepare effects that need manual removal; the list is emptied when the projectile
    /// spawns or on exit.
    /// </summary>
    private List<Transform> prepareFxSpawn = new List<Transform>();
    /// <summary>
    /// Holds aura effects plus a projectile that does not destroy itself; all are despawned
    /// together on exit.
    /// </summary>
    private List<Transform> auraFxSpawn = new List<Transform>();
    private bool isSpawnProjectile;

    private int spawnPrepareFxIndex;

    private int spawnAuraFxIndex;

    private Vector3 atkDirection;


    /// <summary>
    /// Gates the idle transition in CheckNextState; entry sets it false.
    /// </summary>
    private bool hitUltimateMove;

    private float _pushCountdown;

    private BaseSkill superSkill;

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }

    private void SpawnProjectile()
    {
        _parent.audioHandle.PlaySound(SoundIndex.GALICK_GUN);
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = atkDirection;
        superSkill = projectile.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);

        // A projectile that does not destroy itself joins the aura list so ExitState removes it.
        if (!stateData.projectile.isAutoDestroy)
        {
            auraFxSpawn.Add(projectile);
        }

        // Prepare effects are despawned as soon as the projectile fires, not held until exit.
        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    private void SpawnPrepareEffect(int _index)
    {
        Transform prepareFx = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        prepareFx.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        prepareFx.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(prepareFx);
        }
    }

    private void SpawnAuraEffect(int _index)
    {
        Transform auraFx = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        auraFx.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        auraFx.right = atkDirection;

        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(auraFx);
        }
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            SuperSkillReloadParam _data = reloadData as SuperSkillReloadParam;
            // When the reload reports a lost hit fight, the push button is hidden and the NPC
            // takes the ultimate's hit data as an ordinary hit.
            if (_data.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.SkillUltimate_NoHackExploitHit), Vector3.zero);
            }
        }
    }

    public override void CheckNextState()
    {
        if (!hitUltimateMove)
        {
            if (_runStateTime > stateData.endTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        _parent.aiControl.CompleteTask();

        if (auraFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(auraFxSpawn);
            auraFxSpawn.Clear();
        }

        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    /// <summary>
    /// Warms a pool for every effect and the projectile so spawning in ExecuteState finds ready
    /// instances.
    /// </summary>
    private void AddPrefabs()
    {
        int len = stateData.prepareFx.Length;
        for (int i = 0; i < len; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 3, 16);
        }

        len = stateData.auraFx.Length;
        for (int i = 0; i < len; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 3, 16);
        }

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 3, 16);
    }

    public override void ExecuteState()
    {
        // The NPC can be dash-attacked only while it charges.
        if (_runStateTime < stateData.chargeEnergyTime)
        {
            _parent.canBeDashAtk = true;
        }
        else
        {
            _parent.canBeDashAtk = false;
        }


        int prepareFxCount = stateData.prepareFx.Length;
        // A while loop, not an if, so one frame that passes several timeCreate values spawns them
        // all in list order. With times 0.1 and 0.2, a jump from 0.05 to 0.25 spawns both. The
        // loop stops at the first entry not yet due, so the entries are expected in time order.
        while (spawnPrepareFxIndex < prepareFxCount && _runStateTime > stateData.prepareFx[spawnPrepareFxIndex].timeCreate)
        {
            SpawnPrepareEffect(spawnPrepareFxIndex);
            spawnPrepareFxIndex += 1;
        }

        int auraFxCount = stateData.auraFx.Length;
        while (spawnAuraFxIndex < auraFxCount && _runStateTime > stateData.auraFx[spawnAuraFxIndex].timeCreate)
        {
            SpawnAuraEffect(spawnAuraFxIndex);
            spawnAuraFxIndex += 1;
        }

        if (!isSpawnProjectile)
        {
            if (_runStateTime > stateData.projectile.timeCreate)
            {
                SpawnProjectile();
                isSpawnProjectile = true;
            }
        }

        // The timer advances after the checks, so the first frame compares against 0. With the
        // strict comparison, an entry with timeCreate 0 spawns on the second frame.
        _runStateTime += Time.deltaTime;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;

        AddPrefabs();
    }

    public override void EnterState()
    {
        // KI is deducted with no check here; CanEnterState is what guards the cost.
        _parent.KI -= stateData.kiCost;

        _parent.audioHandle.PlaySound(SoundIndex.GALICK_GUN_SUPERPOWER_ANTICIPATE);
        _parent.ForceFacingEnemy();
        _parent.animator.Play("Skill_Ultimate_6");

        atkDirection = _parent.GetSkillDirection();
        _runStateTime = 0;

        spawnAuraFxIndex = 0;
        spawnPrepareFxIndex = 0;
        isSpawnProjectile = false;
        hitUltimateMove = false;
    }
}

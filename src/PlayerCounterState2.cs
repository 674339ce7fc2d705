/*
 * Counter for the player. Entry opens the counter window, plays the prepare clip and resets the
 * timer and spawn index. A reload makes the counter active, restarts the timer and plays the Push
 * clip. ExecuteState then fires each configured projectile once as its timeCreate passes, and the
 * state returns to idle after counterTime, counted from the reload.
 */
using UnityEngine;

public class PlayerCounterState2 : BasicState
{
    private PlayerControl _parent;

    /// <summary>timer using normal atk </summary>
    private float _runStateTime;
    /// <summary>speed fly</summary>
    private float _counterSpeed;
    private Vector2 _counterDirection;

    private bool counterActive;
    private CounterStateData stateData;

    private int spawnProjectileIndex;
    private int spawnFXIndex;

    private void AddPrefabs()
    {
        int len = stateData.particleFx.Length;
        for (int i = 0; i < len; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.particleFx[i].prefab, 2, 12);
        }
    }

    private void SpawnFX(int _index)
    {
        Transform effectSpawn = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
        effectSpawn.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
        effectSpawn.right = _parent.GetAtkDirection();
    }
    public override void  ReloadState(ReloadStateParam reloadData = null)
    {
        counterActive = true;
        // Restarting the timer makes the projectile times and counterTime count from the moment
        // the counter triggers, not from entry.
        _runStateTime = 0;
        _parent.animator.Play("Push");
        _parent.ghostEffect.StopGhostFx();
        _parent.ForceFacingEnemy();
    }

    public override void  ExecuteState()
    {
        if (counterActive)
        {
            int len = stateData.projectile.Length;
            for (int i = 0; i < len; i++)
            {
                // The i >= spawnProjectileIndex test limits each projectile to one spawn, while
                // all due entries still fire in one frame. With times 0.1 and 0.2 and the timer at
                // 0.25, both spawn and the index ends at 2.
                if (_runStateTime > stateData.projectile[i].timeCreate && i >= spawnProjectileIndex)
                {
                    SpawnProjectile(i);
                    spawnProjectileIndex = i + 1;
                }
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void  CheckNextState()
    {
        if (counterActive)
        {
            // counterActive is set only by ReloadState, so before a reload this check never moves
            // to idle.
            if (_runStateTime > stateData.counterTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
    }

    public override void  EnterState()
    {
        // The counter window stays open for the whole state and closes in ExitState.
        _parent.canCounterAtk = true;
        _parent.animator.Play("Counter_prepare");
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(SoundIndex.WOW);

        counterActive = false;
        _runStateTime = 0;

        spawnProjectileIndex = 0;
        spawnFXIndex = 0;

        _counterSpeed = stateData.spd;
        _counterDirection = _parent.GetAtkDirection();
    }

    public override void  ExitState()
    {
        _parent.canCounterAtk = false;
        _parent.ghostEffect.StopGhostFx();
    }

    public override void  LoadData()
    {
        stateData = _parent.currentPowerData.counterStateData;
        AddPrefabs();
    }

    private void SpawnProjectile(int _index)
    {
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile[_index].prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
        projectile.right = _parent.GetAtkDirection();
        projectile.GetComponent<BaseSkill>().StartSkill(_parent);
    }
}

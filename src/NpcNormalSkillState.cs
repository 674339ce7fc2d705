/*
 * Ranged normal skill for the NPC. Entry pays the KI cost, faces the opponent and plays one of two
 * hand animations. ExecuteState then spawns a muzzle particle and a projectile once each, at their
 * configured times. ResetMove chains another shot in place, and the AI decides what follows once
 * endTime passes. LoadData must run before entry so stateData and the pools exist.
 */
using UnityEngine;

public class NpcNormalSkillState : BasicState
{
    private NpcControl _parent;

    /// <summary>
    /// Chooses between the two cast animations; it flips on exit and on each chained shot, so
    /// consecutive shots alternate hands.
    /// </summary>
    private bool isLeftHand;
    private float _runStateTime;
    private NormalMoveData stateData;
    private bool isSpawnParticle;
    private bool isSpawnProjectile;


    public override void ExecuteState()
    {
        // Time counts from 0, which entry and every repeat shot set again.
        _runStateTime += Time.deltaTime;

        if (_runStateTime > stateData.particleFx.timeCreate)
        {
            if (!isSpawnParticle)
            {
                SpawnParticleFX();
                isSpawnParticle = true;
            }

            // This check sits inside the particle check, so the projectile waits for both times.
            // With the particle at 0.1 s and the projectile at 0.05 s, the projectile still spawns
            // only after 0.1 s.
            if (_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
            {
                SpawnProjectile();
                isSpawnProjectile = true;
            }
        }
    }

    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;
        _parent.ForceFacingEnemy();

        _parent.audioHandle.PlaySound(SoundIndex.MAGIC_BEAM);

        if (isLeftHand)
        {
            _parent.animator.Play("Normal_Skill_6");
        }
        else
        {
            _parent.animator.Play("Normal_Skill_3");
        }
        isSpawnParticle = false;
        isSpawnProjectile = false;
        _runStateTime = 0;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;

        // Registers both prefabs with the effect pool so SpawnPrefab can hand out instances during
        // ExecuteState.
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 116);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 38);
    }

    private void SpawnProjectile()
    {
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        // The projectile is placed at the offset from the NPC and aimed by setting its right axis
        // to the skill direction.
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = _parent.GetSkillDirection();
        projectile.GetComponent<BaseSkill>().StartSkill(_parent);
    }

    public override void ExitState()
    {
        isLeftHand = !isLeftHand;
    }

    /// <summary>
    /// Chains another shot without leaving the state. It flips the hand, pays KI again and resets
    /// the spawn flags and timer.
    /// </summary>
    public void ResetMove()
    {
        isLeftHand = !isLeftHand;
        _parent.KI -= stateData.kiCost;
        _parent.ForceFacingEnemy();

        _parent.audioHandle.PlaySound(SoundIndex.MK_ENERGY);

        if (isLeftHand)
        {
            _parent.animator.Play("Normal_Skill_6");
        }
        else
        {
            _parent.animator.Play("Normal_Skill_3");
        }
        isSpawnParticle = false;
        isSpawnProjectile = false;
        _runStateTime = 0;
    }

    private void SpawnParticleFX()
    {
        Transform particleFx = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
        particleFx.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
        particleFx.right = _parent.GetSkillDirection();
    }

    public override void CheckNextState()
    {
        // Once endTime passes, NormalMoveThinking runs on every check until something changes the
        // state.
        if (_runStateTime > stateData.endTime)
        {
            _parent.aiControl.NormalMoveThinking();
        }
    }

    public override bool CanEnterState()
    {
        // The test is inclusive, so KI exactly equal to kiCost allows the cast and leaves 0 after
        // EnterState pays.
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }

        return false;
    }
}

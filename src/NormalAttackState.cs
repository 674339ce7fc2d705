/*
 * Runs the normal ranged attack. LoadData caches the power's normal-move data and registers its
 * projectile and particle prefabs with the effect spawner. Entry spends KI and plays one of two
 * hand animations. ExecuteState spawns the particle and the projectile once each, after their
 * timeCreate delays. The state returns to idle after endTime, and exit flips which hand is used
 * next time.
 */
using UnityEngine;

public class PlayerNormalMoveState : BasicState
{
    private PlayerControl _parent;
    private bool isLeftHand;
    private float _runStateTime;
    private NormalMoveData stateData;
    private bool isSpawnParticle;
    private bool isSpawnProjectile;

    public PlayerNormalMoveState(PlayerControl fighter)
    {
        _stateID = StateID.NormalMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;
        // LoadData must run before the first entry, because the spawns and KI checks read
        // stateData.
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 30);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 39);
    }

    void SpawnParticleFX()
    {
        Transform skillMoveEffect = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
        skillMoveEffect.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
        // Setting right points the effect's local x-axis at the opponent.
        skillMoveEffect.right = _parent.GetOpDirection();
    }

    public override void ExecuteState()
    {
        _runStateTime += Time.deltaTime;
        // The one-shot flags are reset on entry, so each entry spawns once.
        if (_runStateTime > stateData.particleFx.timeCreate)
        {
            if (!isSpawnParticle)
            {
                SpawnParticleFX();
                isSpawnParticle = true;
            }
        }


        if (_runStateTime > stateData.projectile.timeCreate)
        {
            if (!isSpawnProjectile)
            {
                SpawnProjectile();
                isSpawnProjectile = true;
            }
        }
    }

    public override bool CanEnterState()
    {
        do
        {
            // Entry requires KI at least equal to kiCost. For example, with 20 KI and a cost of 20
            // the attack is allowed, and KI becomes 0.
            if (_parent.KI >= stateData.kiCost)
            {
                return true;
            }
        } while (false);

        return false;
    }

    void SpawnProjectile()
    {
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = _parent.GetOpDirection();
        BaseSkill skill = projectile.GetComponent<BaseSkill>();
        // The projectile needs a BaseSkill component, and it is told which fighter fired it.
        skill.StartSkill(_parent);
    }

    public override void ExitState()
    {
        // Alternates hands each attack.
        isLeftHand = !isLeftHand;
    }

    public override void EnterState()
    {
        do
        {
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
        } while (false);
    }

    public override void CheckNextState()
    {
        do
        {
            // Uses a strict comparison, so the attack lasts a little over endTime before returning
            // to idle.
            if (_runStateTime > stateData.endTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        } while (false);
    }
}

using UnityEngine;

/// <summary>
/// Knockback after a hit. The NPC flies away from its opponent, bounces off walls and the ceiling,
/// and lands in a ground-smash pose. It leaves this state after stunTime, or on death.
/// </summary>
public class NPCHitHardState : BasicState
{
    private NpcControl _parent;

    public HitData hitData;

    /// <summary>hit flying direction and speed</summary>
    public Vector2 hitDirection;

    private float _runStateTime;
    /// <summary>speed fly</summary>
    private float _hitSpeed;

    public NPCHitHardState(NpcControl fighter)
    {
        _stateID = StateID.HitHardStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        // The opponent may dash-attack the NPC while it is airborne. This is cleared on landing
        // and on exit.
        _parent.canBeDashAtk = true;

        _parent.ForceFacingEnemy();
        _parent.animator.Play("Hit_Normal_1");
        _parent.ghostEffect.SetSprSortingOrder(0);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

        // The push speed starts at the hit's force and decays by friction in ExecuteState.
        _hitSpeed = hitData.pushForce;

        _runStateTime = 0;
        hitDirection = (_parent.GetOpDirection()) * -1;

        // Stops any running AI task so the AI cannot steer the NPC during knockback.
        _parent.aiControl.ForceStopTask();
    }

    /// <summary>
    /// A repeat hit while already knocked back. It refreshes the direction, speed and timer without
    /// re-running the entry setup.
    /// </summary>
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        // A new knockback opens the dash-attack window again, even after a landing closed it.
        _parent.canBeDashAtk = true;
        _parent.ForceFacingEnemy();

        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

        _parent.animator.Play("Hit_Normal_1");
        _parent.UpdateFacingEnemy();
        hitDirection = _parent.GetOpDirection() * -1;

        _hitSpeed = hitData.pushForce;
        _runStateTime = 0;
    }

    public override void ExecuteState()
    {
        // Motion runs only while the timer is under the hit's move time.
        if (_runStateTime < hitData.moveTime)
        {
            if (_parent.moveHandler.hitWall)
            {
                // Mirrors the horizontal travel on wall contact so the body bounces back instead
                // of sliding along the wall.
                hitDirection.x = -hitDirection.x;
            }

            if (_parent.moveHandler.hitSky)
            {
                hitDirection.y = -hitDirection.y;
            }

            // On the first grounded frame, horizontal travel is replaced and the NPC can no longer
            // be dash-attacked.
            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                hitDirection.x = 0;
                _parent.animator.Play("Hit_die");
                _parent.effectSpam.SpawnGroundSmashFX();

                _parent.UpdateFacingEnemy();
                _parent.canBeDashAtk = false;

                _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            }
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            // Friction is proportional to the current speed, so the speed decays exponentially.
            // For example, with friction 2 and speed 10 at 60 fps, each frame removes about 10 × 2
            // / 60 ≈ 0.33.
            if (_hitSpeed > 0)
            {
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_parent.isDead)
        {
            _parent.ChangeState(_parent.deadState);
        }
        else if (_runStateTime > hitData.stunTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        // Restores the flags and sprite order that EnterState changed.
        _parent.canBeDashAtk = false;
        _parent.ghostEffect.StopGhostFx();
        _parent.ghostEffect.SetSprSortingOrder(1);
    }
}

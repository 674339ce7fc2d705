/*
 * Runs a fighter's knockback after a hit. Entry and reload aim the push from the opponent
 * direction, set the speed from hitData.pushForce and start the ghost trail. Each frame, until the
 * timer passes hitData.moveTime, the fighter moves along hitDirection, rebounds off walls and the
 * ceiling, and loses speed to friction. Landing plays the ground-smash reaction. CheckNextState
 * only ever moves to the dead state, and exit undoes the trail, the dash-attack flag and the
 * sorting order set on entry.
 */
using UnityEngine;

public class HitState : BasicState
{
    private PlayerControl _parent;

    public HitData hitData;

    public Vector2 hitDirection;

    private float _runStateTime;

    private float _hitSpeed;

    public override void EnterState()
    {
        _parent.canBeDashAtk = true;
        _parent.ForceFacingEnemy();

        _parent.animator.Play("Hit_Normal_7");
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.ghostEffect.SetSprSortingOrder(0);
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0;
        // Entry scales the opponent direction by 2, while ReloadState scales it by -1.
        hitDirection = _parent.GetOpDirection() * 2;
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

        _parent.animator.Play("Hit_Normal_7");
        _parent.UpdateFacingEnemy();
        hitDirection = _parent.GetOpDirection() * -1;
        _hitSpeed = hitData.pushForce;
        // A reload starts the timer at 0.25 s, so with moveTime 0.5 a repeated hit moves for only
        // 0.25 s.
        _runStateTime = 0.25f;
    }

    public override void ExecuteState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            // A rebound flips only the colliding component, so the fighter keeps its current speed
            // in the new direction.
            if (_parent.moveHandler.hitWall)
            {
                hitDirection.x = -hitDirection.x;
            }

            if (_parent.moveHandler.hitSky)
            {
                hitDirection.y = -hitDirection.y;
            }

            // On landing, horizontal drift is halved and dash attacks on this fighter are turned
            // off.
            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                hitDirection.x *= 0.5f;
                _parent.animator.Play("Hit_die");

                _parent.effectSpam.SpawnGroundSmashFX();
                _parent.UpdateFacingEnemy();
                _parent.canBeDashAtk = false;
                _parent.audioHandle.PlaySound(SoundIndex.hitDie);
            }

            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
            // Speed decays in proportion to itself: with friction 6 at 60 fps each frame keeps
            // about 90%. Once speed is at or below 0.03 it stops decaying and the fighter creeps
            // at that speed until moveTime.
            if (_hitSpeed > 0.03f)
            {
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        do
        {
            if (_parent.isDead)
            {
                _parent.ChangeState(_parent.deadState);
            }
        } while (false);
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        _parent.ghostEffect.StopGhostFx();
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}

/*
 * A vertical-hit knockback with no rebounds and no landing reaction. Each frame, while the timer
 * is under hitData.moveTime, the fighter moves along hitDirection and its speed decays by
 * friction, as in HitState. A reload fully restarts the push from the current opponent direction.
 * CheckNextState only leads to the dead state, and exit only restores sprite sorting order 2.
 */
using UnityEngine;

public class HitVerticalState : BasicState
{
    private PlayerControl _parent;
    public HitData hitData;
    public Vector2 hitDirection;
    private float _runStateTime;
    private float _hitSpeed;

    /// <summary>
    /// Each hit pushes away from the opponent at the hit's pushForce, timed from zero.
    /// </summary>
    public override void EnterState()
    {
        do
        {
            _parent.ghostEffect.SetSprSortingOrder(0);
            _parent.ForceFacingEnemy();
            // The animation plays only for a Vertical hit. For any other direction the current
            // animation keeps running.
            if (hitData.hitDirection == HitDirection.Vertical)
            {
                _parent.animator.Play("Hit_Normal_0");
            }
            hitDirection = _parent.GetOpDirection() * -1;
            _hitSpeed = hitData.pushForce;
            _runStateTime = 0;
        } while (false);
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

    public override void ExecuteState()
    {
        do
        {
            if (_runStateTime < hitData.moveTime)
            {
                // Below a speed of 0.03 the decay stops, so any movement left continues at that
                // speed until moveTime runs out.
                _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
                if (_hitSpeed > 0.03f)
                {
                    _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
                }
            }
            _runStateTime += Time.deltaTime;
        } while (false);
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        do
        {
            _parent.ForceFacingEnemy();
            if (hitData.hitDirection == HitDirection.Vertical)
            {
                // A reload uses Hit_Normal_7, not the Hit_Normal_0 played on entry.
                _parent.animator.Play("Hit_Normal_7");
            }
            hitDirection = _parent.GetOpDirection() * -1;
            _hitSpeed = hitData.pushForce;
            _runStateTime = 0;
        } while (false);
    }

    public override void ExitState()
    {
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}

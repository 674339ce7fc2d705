using UnityEngine;

/// <summary>
/// A lighter hit that pushes the NPC without the knockback setup. Only vertical hits change the
/// animation.
/// </summary>
public class NpcHitPushState : BaseState
{
    private NpcControl _parent;
    public HitData hitData;

    /// <summary>hit flying direction and speed</summary>
    public Vector2 hitDirection;

    private float _runStateTime;
    /// <summary>speed fly</summary>
    private float _hitSpeed;

    public override void EnterState()
    {
        // Facing is forced on every hit, but only vertical hits play a dedicated clip. Other hits
        // keep the current animation.
        _parent.ForceFacingEnemy();

        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play("Hit_Normal_5");
        }
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();

        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play("Hit_Normal_4");
        }
    }

    public override void ExcuseState()
    {
        // _hitSpeed, hitDirection and _runStateTime are never assigned in this class. They keep
        // whatever values they already hold, or any values set from outside through the public
        // hitDirection field.
        if (_runStateTime < hitData.moveTime)
        {
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            // Speed-proportional friction, the same as the knockback state.
            if (_hitSpeed > 798f)
            {
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
        }
    }

    public override void CheckNextState()
    {
        if (_parent.isDead)
        {
            _parent.ChangeState(_parent.deadState);
        }
    }

    public override void ExitState()
    {
        // Only the sorting order is reset here, because this state never starts the ghost effect.
        _parent.ghostEffect.SetSprSortingOrder(1);
    }
}

using UnityEngine;

/// <summary>
/// A lighter hit that pushes the NPC without the knockback setup, then a stun of stunTime.
/// </summary>
public class NPCHitNormalState : BasicState
{
    private NpcControl _parent;
    public HitData hitData;

    /// <summary>hit flying direction and speed</summary>
    public Vector2 hitDirection;

    private float _runStateTime;
    /// <summary>speed fly</summary>
    private float _hitSpeed;

    public NPCHitNormalState(NpcControl fighter)
    {
        _stateID = StateID.HitNormalStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        ReloadState();

        // Stops any pending AI task so a delayed state change cannot end the stun early.
        _parent.aiControl.ForceStopTask();
    }

    /// <summary>
    /// A new hit while stunned restarts the push and the stun timer. Facing is forced on every hit;
    /// a hitDirection other than Vertical or Horizontal keeps the current animation.
    /// </summary>
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();

        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play("Hit_Normal_0");
        }
        else if (hitData.hitDirection == HitDirection.Horizontal)
        {
            _parent.animator.Play("Hit_Normal_1");
        }
        hitDirection = _parent.GetOpDirection() * -1;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0;
    }

    public override void ExecuteState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            // Speed-proportional friction, the same as the knockback state.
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
        // Only the sorting order is reset here, because this state never starts the ghost effect.
        _parent.ghostEffect.SetSprSortingOrder(1);
    }
}

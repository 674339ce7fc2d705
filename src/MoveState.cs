/*
 * Handles ground movement. It reads move speed from the current power data and chooses forward or
 * backward walk animations from stick direction and facing. Those animations come with dust or
 * move effects, which are rate-limited by timeSpamFX. The velocity smoothing works on a private
 * copy taken from moveHandler on entry. Holding block switches to the block state.
 */
using UnityEngine;

public class MoveState : BasicState
{
    private PlayerControl _parent;
    private Vector2 _velocity;
    private float smoothedMovementFactor;
    private Vector2 moveSpeed;
    private float timeSpamFX;

    public override void LoadData()
    {
        // Must run again whenever currentPowerData changes, or the old speeds stay in use.
        moveSpeed = _parent.currentPowerData.moveSpd;
    }

    private void SpawnMoveBackFX()
    {
        do
        {
            if (_parent.moveHandler.isGrounded)
            {
                // An effect spawns only when timeSpamFX is under 0.2. Setting it to 0.2 blocks
                // further spawns until something lowers it.
                if (timeSpamFX < 0.2f)
                {
                    _parent.effectSpam.SpawnSmokeFX();
                    timeSpamFX = 0.2f;
                }
            }
        } while (false);
    }

    void SpawnMoveForwardFX(bool isFlip)
    {
        do
        {
            if (_parent.moveHandler.isGrounded)
            {
                if (timeSpamFX < 0.2f)
                {
                    _parent.effectSpam.SpawnMoveFX(isFlip);
                    timeSpamFX = 0.2f;
                }
            }
        } while (false);
    }

    public override void ExitState()
    {
    }

    private void UpdateAnimation()
    {
        do
        {
            // Walk animations are chosen only when horizontal input is at least as strong as
            // vertical input.
            if (Mathf.Abs(_parent.inputCtr.moveX) >= Mathf.Abs(_parent.inputCtr.moveY))
            {
                // A dead zone of 0.2 applies. Pushing toward the way the fighter faces counts as
                // forward, and pushing away counts as backward.
                if (_parent.inputCtr.moveX > 0.2f)
                {
                    if (_parent.isFacingRight)
                    {
                        _parent.animator.Play("Move_Forward");
                        SpawnMoveForwardFX(false);
                    }
                    else
                    {
                        _parent.animator.Play("Move_Backword");
                        SpawnMoveBackFX();
                    }
                }
                else if (_parent.inputCtr.moveX < -0.2f)
                {
                    if (_parent.isFacingRight)
                    {
                        _parent.animator.Play("Move_Backword");
                        SpawnMoveBackFX();
                    }
                    else
                    {
                        _parent.animator.Play("Move_Forward");
                        SpawnMoveForwardFX(false);
                    }
                }
                else
                {
                    _parent.animator.Play("idle_7_7");
                }
            }
        } while (false);
    }

    public override void CheckNextState()
    {
        do
        {
            if (_parent.inputCtr.blockHold)
            {
                _parent.ChangeState(_parent.blockState);
            }
        } while (false);
    }

    public override void EnterState()
    {
        _velocity = _parent.moveHandler.velocity;
    }

    public override void ExecuteState()
    {
        // Eases the x velocity toward stick × moveSpeed.x, at a rate set by
        // smoothedMovementFactor.
        _velocity.x = Mathf.Lerp(_velocity.x, _parent.inputCtr.moveX * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
        // Vertical easing happens only when the opponent direction's y is under 0.03 and the stick
        // points down past -0.2. The target adds 0.15 to the speed, so with moveSpeed.y 1 and
        // moveY -1 the target is -1.15.
        if (_parent.GetOpDirection().y < 0.03f && _parent.inputCtr.moveY < -0.2f)
        {
            _velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 0.15f), Time.deltaTime * smoothedMovementFactor);
        }
    }
}

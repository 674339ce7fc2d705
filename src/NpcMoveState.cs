using UnityEngine;

/// <summary>
/// AI-driven movement. The velocity eases toward moveDirection times moveSpeed instead of jumping
/// to it.
/// </summary>
public class NPCMoveState : BasicState
{
    private NpcControl _parent;

    private Vector2 _velocity;
    private float smoothedMovementFactor = 20f;
    private Vector2 moveSpeed;

    public Vector2 moveDirection;

    private float timeSpamFX;

    public NPCMoveState(NpcControl fighter)
    {
        _stateID = StateID.MoveStateID;
        _parent = fighter;
    }

    /// <summary>
    /// The speed is taken from the current power data, so LoadData must run again after the power
    /// data changes.
    /// </summary>
    public override void LoadData()
    {
        moveSpeed = _parent.currentPowerData.moveSpd;
    }

    /// <summary>
    /// Dust appears only on the ground, at most every 0.1 s; UpdateAnimation counts timeSpamFX down.
    /// </summary>
    private void SpawnMoveForwardFX(bool isFlip)
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0)
        {
            _parent.effectSpam.SpawnMoveFX(isFlip);
            timeSpamFX = 0.1f;
        }
    }

    public override void ExecuteState()
    {
        // Lerp with factor deltaTime × 20 closes about a third of the gap per frame at 60 fps.
        _velocity.x = Mathf.Lerp(_velocity.x, moveDirection.x * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);

        // Moving vertically toward the opponent adds 50 to the vertical speed.
        Vector3 opDirection = _parent.GetOpDirection();
        if ((opDirection.y < 0 && moveDirection.y < 0) || (opDirection.y > 0 && moveDirection.y > 0))
        {
            _velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * (moveSpeed.y + 50f), Time.deltaTime * smoothedMovementFactor);
        }
        else
        {
            _velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
        }
        _parent.moveHandler.move(_velocity * Time.deltaTime);
        _velocity = _parent.moveHandler.velocity;

        _parent.UpdateFacingEnemy();
        UpdateAnimation();
    }

    /// <summary>
    /// The dominant axis picks the clip. Forward versus back depends on whether the travel sign
    /// matches facing, so moving toward the opponent shows the forward animation.
    /// </summary>
    private void UpdateAnimation()
    {
        // On a tie, with equal magnitudes including zero, the horizontal branch wins.
        if (Mathf.Abs(moveDirection.x) >= Mathf.Abs(moveDirection.y))
        {
            if (moveDirection.x > 0)
            {
                if (_parent.isFacingRight)
                {
                    _parent.animator.Play("Move_Forward");
                    SpawnMoveForwardFX(false);
                }
                else
                {
                    _parent.animator.Play("Move_Back");
                    SpawnMoveBackFX();
                }
            }
            else if (moveDirection.x < 0)
            {
                if (_parent.isFacingRight)
                {
                    _parent.animator.Play("Move_Back");
                    SpawnMoveBackFX();
                }
                else
                {
                    _parent.animator.Play("Move_Forward");
                    SpawnMoveForwardFX(true);
                }
            }
        }
        else
        {
            if (moveDirection.y > 0)
            {
                _parent.animator.Play("Move_Up");
            }
            else if (moveDirection.y < 0)
            {
                _parent.animator.Play("Move_Down");
            }
        }
        if (timeSpamFX >= 0)
        {
            timeSpamFX -= Time.deltaTime;
        }
    }

    public override void ExitState()
    {

    }

    /// <summary>
    /// The back-step smoke uses the same gate and timer as the forward dust, at most every 0.2 s.
    /// </summary>
    private void SpawnMoveBackFX()
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0)
        {
            _parent.effectSpam.SpawnSmokeFX();
            timeSpamFX = 0.2f;
        }
    }

    public override void CheckNextState()
    {
        // All transitions out of move are decided by the AI.
        _parent.aiControl.MoveStateThinking();
    }

    public override void EnterState()
    {
        // Carries the current velocity over so movement does not restart from zero.
        _velocity = _parent.moveHandler.velocity;
    }
}

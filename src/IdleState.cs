/*
 * The default standing state. It plays the idle animation on entry, turns toward the opponent
 * every frame, and switches to the block state for as long as the block button is held.
 */
using UnityEngine;

public class IdleState : BasicState
{
    private PlayerControl _parent;

    public override void ExecuteState()
    {
        do
        {
            _parent.UpdateFacingEnemy();
        } while (false);
    }

    public override void LoadData()
    {
    }

    public override void EnterState()
    {
        do
        {
            _parent.animator.Play("idle_7_7");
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

    public override void ExitState()
    {
    }
}

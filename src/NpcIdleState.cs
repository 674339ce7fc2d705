/*
 * Idle behaviour for the NPC: entry plays the idle clip, each frame keeps it turned toward the
 * opponent, and the AI's idle thinking decides when to leave.
 */
using UnityEngine;

public class NPCIdleState : BasicState
{
    private NpcControl _parent;

    public NPCIdleState(NpcControl fighter)
    {
        _stateID = StateID.IdleStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        _parent.animator.Play("idle_3_1");
    }

    public override void ExecuteState()
    {
        _parent.UpdateFacingEnemy();
    }

    public override void CheckNextState()
    {
        _parent.aiControl.IdleStateThinking();
    }

    public override void ExitState()
    {

    }


}

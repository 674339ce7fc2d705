/*
 * Keeps the fighter standing and facing the enemy, and each frame hands control to the state for
 * the first matching input.
 */
using DG.Tweening;
using UnityEngine;
using CnControls;

public class PlayerIdleState : BasicState {

	PlayerControl _parent;
	public override void ExecuteState () {
		_parent.UpdateFacingEnemy ();
	}
	public override void LoadData () {
	}

	public override void EnterState () {
		_parent.animator.Play ("idle_3_1");
	}

	public PlayerIdleState (PlayerControl fighter) {
		_stateID = StateID.IdleStateID;
		_parent = fighter;
	}
	public override void CheckNextState () {
		// Inputs are checked in a fixed priority: block, charge, ki, attack, movement, teleport. A
		// ki or teleport press whose target state refuses entry keeps the fighter idle rather than
		// falling through to the later inputs.
		if (_parent.inputCtr.blockHold) {
			_parent.ChangeState (_parent.blockState);
		} else if (_parent.inputCtr.charge) {
			_parent.ChangeState (_parent.chargeEnergyState);
		} else if (_parent.inputCtr.ki) {
			
			if (_parent.normalMoveState.CanEnterState ())
				_parent.ChangeState (_parent.normalMoveState);
		} else if (_parent.inputCtr.attack) {
			_parent.ChangeState (_parent.atkComboState [0]);	
			
		} else if (_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0) {
			_parent.ChangeState (_parent.moveState);
		} else if (_parent.inputCtr.teleport) {
			if (_parent.dashState.CanEnterState ())
				_parent.ChangeState (_parent.dashState);
		}
	}

	public override void ExitState () {
	}
}

/*
 * Holds a guard pose while the block input is held, and falls back to idle when it is released.
 */
using UnityEngine;
public class PlayerBlockState : BasicState {

	PlayerControl _parent;

	public PlayerBlockState (PlayerControl fighter) {
		_stateID = StateID.BlockStateID;
		_parent = fighter;
	}
	/// <summary>
	/// A repeated block event only turns the fighter to face the enemy again.
	/// </summary>
	public override void ReloadState (ReloadStateParam reloadData = null) {
		_parent.ForceFacingEnemy ();
	}
	public override void EnterState () {
		_parent.audioHandle.PlaySound (SoundIndex.JUMP);
		_parent.animator.Play ("Block");
	}
	public override void CheckNextState () {
		if (!_parent.inputCtr.blockHold) {
			_parent.ChangeState (_parent.idleState);
		}
	}
	public override void ExitState () {
	
	}
}

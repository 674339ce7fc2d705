/*
 * Moves the fighter freely in two axes under player input. ExecuteState eases the velocity toward
 * the input times moveSpeed and moves through moveHandler. It then faces the enemy and picks a
 * forward, back, up or down animation, spawning throttled smoke or dust while grounded.
 * CheckNextState leaves for any action input, or for idle when the stick is released.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using CnControls;

public class PlayerMoveState : BasicState {
	PlayerControl _parent;
	Vector2 moveSpeed;
	Vector2 _velocity = Vector2.zero;

	/// <summary>
	/// This lerp rate means that with 0.0167 s frames each step closes a third of the gap: from 0
	/// toward 300, the velocity goes to 100, then about 167.
	/// </summary>
	float smoothedMovementFactor = 20f;
	/// <summary>
	/// A shared cooldown for the ground effects: 0.1 s after a forward effect and 0.2 s after a
	/// back effect.
	/// </summary>
	float timeSpamFX;

	public PlayerMoveState (PlayerControl fighter) {
		_stateID = StateID.MoveStateID;
		_parent = fighter;
	}
	public override void LoadData () {
		// Read in LoadData, so it follows whichever power data is current when data is loaded.
		moveSpeed = _parent.currentPowerData.moveSpd;
	}

	void SpawnMoveBackFX () {
		if (_parent.moveHandler.isGrounded) {
			if (timeSpamFX < 0) {
				_parent.effectSpam.SpawnSmokeFX ();
				timeSpamFX = 0.2f;
			}
		}
	}

	void UpdateAnimation () {
		if (Mathf.Abs (_parent.inputCtr.moveX) >= Mathf.Abs (_parent.inputCtr.moveY)) {
			if (_parent.inputCtr.moveX > 0) {
				if (_parent.isFacingRight) {
					_parent.animator.Play ("Move_Forward");
					SpawnMoveForwardFX (false);
				} else {
					_parent.animator.Play ("Move_Back");
					SpawnMoveBackFX ();
				}
			} else if (_parent.inputCtr.moveX < 0) {
				if (!_parent.isFacingRight) {
					_parent.animator.Play ("Move_Forward");
					SpawnMoveForwardFX (true);
				} else {
					_parent.animator.Play ("Move_Back");
					SpawnMoveBackFX ();
				}

			}
		} else {
			if (_parent.inputCtr.moveY > 0) {
				_parent.animator.Play ("Move_Up");
			} else if (_parent.inputCtr.moveY < 0) {
				// Pressing down while grounded shows the idle pose instead of a downward move.
				if (_parent.moveHandler.isGrounded)
					_parent.animator.Play ("idle_3_1");
				else
					_parent.animator.Play ("Move_Down");
			}
		}
		if (_parent.moveHandler.becameGroundedThisFrame) { 
			_parent.effectSpam.SpawnJumpFX ();
		}
		if (timeSpamFX >= 0) {
			timeSpamFX -= Time.deltaTime;
		}
	}
	void SpawnMoveForwardFX (bool isFlip) {
		if (_parent.moveHandler.isGrounded) {
			if (timeSpamFX < 0) {
				_parent.effectSpam.SpawnMoveFX (isFlip);
				timeSpamFX = 0.1f;
			}
		}
	}

	public override void CheckNextState () {
		if (_parent.inputCtr.blockHold) {
			_parent.ChangeState (_parent.blockState);
		} else if (_parent.inputCtr.charge) {
			_parent.ChangeState (_parent.chargeEnergyState);
		} else if (_parent.inputCtr.ki) {
			if (_parent.normalMoveState.CanEnterState ())
				_parent.ChangeState (_parent.normalMoveState);
		} else if (_parent.inputCtr.attack) {
			_parent.ChangeState (_parent.atkComboState [0]);	
		} else if (_parent.inputCtr.teleport) {
			if (_parent.dashState.CanEnterState ())
				_parent.ChangeState (_parent.dashState);
		} else if (_parent.inputCtr.moveX == 0 && _parent.inputCtr.moveY == 0) {
			_parent.ChangeState (_parent.idleState);
		}
			
	}

	public override void ExitState () {
	}

	public override void EnterState () {
		// Starting from the handler's velocity keeps motion continuous when entering from another
		// state.
		_velocity = _parent.moveHandler.velocity;
	}

	public override void ExecuteState () {
		
		_velocity.x = Mathf.Lerp (_velocity.x, _parent.inputCtr.moveX * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
		Vector3 opDirection = _parent.GetOpDirection ();
		// Moving vertically in the same direction as GetOpDirection's y raises the target speed by
		// 50: a moveSpeed.y of 200 gives 250.
		if (opDirection.y < 0 && _parent.inputCtr.moveY < 0) {
			_velocity.y = Mathf.Lerp (_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		} else if (opDirection.y > 0 && _parent.inputCtr.moveY > 0) {
			_velocity.y = Mathf.Lerp (_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		}  else {
			_velocity.y = Mathf.Lerp (_velocity.y, _parent.inputCtr.moveY * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
		}
		_parent.moveHandler.move (_velocity * Time.deltaTime);	
		// The next frame's lerp starts from the velocity the handler reports after moving, not
		// from the one requested.
		_velocity = _parent.moveHandler.velocity;

		_parent.UpdateFacingEnemy ();

		UpdateAnimation ();
	}
}

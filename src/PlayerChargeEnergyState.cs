/*
 * Charges KI, or spends a full bar to raise the power level. EnterState takes one of three paths:
 * at full KI and top level it only idles; at full KI below top level it spends 50 KI and plays a
 * transform; otherwise it plays a wind-up. After the transform or the wind-up, ExecuteState waits
 * out waitTime, then shows the aura and refills KI until it reaches maxKI.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerChargeEnergyState : BasicState {
	PlayerControl _parent;
	private bool isActiveCharge;
	private float waitTime;
	private bool isMaxKi;

	public PlayerChargeEnergyState (PlayerControl fighter) {
		_stateID = StateID.ChargeEnergyStateID;
		_parent = fighter;
	}
	public override void EnterState () {
		isMaxKi = false;
		if (_parent.KI >= _parent.currentPowerData.maxKI) {
			if (_parent.isMaxPowerLevel) {
				isMaxKi = true;
				_parent.animator.Play ("idle_3_1");
			} else {
				_parent.KI -= 50;
				_parent.PowerUpLevel ();
				_parent.effectSpam.ShowAuraTransform (true, _parent.currentPowerData.kiColor);
				_parent.animator.Play ("Tranform_1_1");

				_parent.audioHandle.PlaySound (SoundIndex.TRANSFORM);
				_parent.effectSpam.ActiveSuperAuraFX ();
				waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
				isActiveCharge = false;
			}

		} else {
			_parent.animator.Play ("buff_power_2_1_2");
			waitTime = _parent.currentPowerData.chargeEnergyData.waitTime;
			isActiveCharge = false;
		}


	}
	public override void CheckNextState () {
		if (_parent.inputCtr.blockPress) {
			_parent.ChangeState (_parent.counterState);
		} else if (_parent.inputCtr.ki) {
			if (_parent.ultimateMoveState.CanEnterState ()) {
				
				_parent.ChangeState (_parent.ultimateMoveState);
			}
		} else if (_parent.inputCtr.attack) {
			_parent.ChangeState (_parent.superMoveState);
		} else {
			if (_parent.inputCtr.charge) {
		
			} else {
				// Holding charge keeps the state open indefinitely; once charge is released, the
				// state returns to idle only after waitTime has run below zero.
				if (waitTime < 0) {
					_parent.ChangeState (_parent.idleState);
				}
			}
		}
	}
	public override void ExecuteState () {
		if (!isMaxKi) {
			if (!isActiveCharge) {
				if (waitTime < 0) {
					isActiveCharge = true;
					SingletonMono<CameraFxHandle>.I.ShakeNormal ();
					_parent.animator.Play ("buff_power_2_1_2");
					_parent.effectSpam.ShowAuraTransform (false, Color.white);
					_parent.effectSpam.ShowAura (true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);


				}
				waitTime -= Time.deltaTime;
			} else {
				if (_parent.KI < _parent.currentPowerData.maxKI) {
					// KI grows at recoverySpd per second: a rate of 20 adds 0.4 per 0.02 s frame.
					_parent.KI += Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd;
				} else {
					isMaxKi = true;
			
					_parent.effectSpam.ShowAura (false, true, Color.white);
					_parent.animator.Play ("idle_3_1");
				}
			}

		}
		_parent.UpdateFacingEnemy ();
	}

	public override void ExitState () {
		// Both auras are hidden on exit whichever path was taken, since the state can be left at
		// any point.
		_parent.effectSpam.ShowAuraTransform (false, Color.white);
		_parent.effectSpam.ShowAura (false, true, Color.white);
	}
}

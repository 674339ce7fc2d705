/*
 * Runs one step of a four-step melee combo, chosen by the comboIndex the instance is built with (0
 * to 3). LoadData must run before EnterState, because EnterState reads spdMax from the
 * AtkStateData that LoadData picks. Each frame, ExecuteState lunges the fighter along the attack
 * direction with a linearly decaying speed until moveTime. The lunge stops at once when
 * ReloadState reports a hit or a block. CheckNextState chains to the next step after changeTime,
 * or leaves the combo after endTime.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DG.Tweening.Core;

public class PlayerAtkComboState : BasicState {

	private int _comboIndex = 0;
	PlayerControl _parent;
	private float _runStateTime;
	private AtkStateData stateData;
	private float _atkSpeed;
	private bool _isHitOP;
	private bool _isHitBlock;
	private Vector2 _atkDirection = Vector2.zero;

	public override void EnterState () {
		_runStateTime = 0;
		_atkSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_isHitBlock = false;
		if (_comboIndex == 0) {
			_parent.animator.Play ("Atk_Combo_0");

		} else if (_comboIndex == 1) {
			_parent.animator.Play ("Atk_Combo_7");
		} else if (_comboIndex == 2) {
			_parent.animator.Play ("Atk_Combo_2");
		} else if (_comboIndex == 3) {
			_parent.animator.Play ("Atk_Combo_3");
		} 
		_parent.UpdateFacingEnemy ();
		_parent.ghostEffect.RunGhostFx (_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(stateData.atkSound);
	}
	public override void LoadData () {
		// Indexes atkData by comboIndex, so the array needs at least comboIndex + 1 entries.
		stateData = _parent.currentPowerData.atkData [_comboIndex];
	}
	public PlayerAtkComboState (PlayerControl fighter, int comboIndex) {
		_stateID = StateID.AtkComboStateID;
		_parent = fighter;
		_comboIndex = comboIndex;
	}
	public override void ReloadState (ReloadStateParam reloadData) {
		// The cast throws if any other ReloadStateParam subtype is passed in.
		AtkReloadParam param = (AtkReloadParam)reloadData;
		_isHitOP = param.isHitOP;
		_isHitBlock = param.isHitBlock;
	}

	public override void ExecuteState () {
		if (!_isHitOP & !_isHitBlock) {
			if (_runStateTime < stateData.moveTime) {
				_parent.moveHandler.moveATK(_atkDirection * _atkSpeed * Time.deltaTime);
				if (_atkSpeed > 0) {
					// The speed falls linearly: with spdMax 600, friction 2000 and 0.02 s frames
					// it drops by 40 per frame, reaching zero after about 0.3 s.
					_atkSpeed -= stateData.friction * Time.deltaTime;
				} else {
					_atkSpeed = 0;
				}
			} else {
				_parent.ghostEffect.StopGhostFx ();
			}
		} else {
			_parent.ghostEffect.StopGhostFx ();
		
		}
		_runStateTime += Time.deltaTime;
	}
	public override void CheckNextState () {
		// endTime is checked first, so once it has passed the combo ends even if attack is
		// pressed.
		if (_runStateTime > stateData.endTime) {
			if (_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0) {
				_parent.ChangeState (_parent.moveState);
			} else {
				_parent.ChangeState (_parent.idleState);
			}

		} else if (_runStateTime > stateData.changeTime) {
			if (_comboIndex < 3) {
				if (_parent.inputCtr.attack) {
					_parent.ChangeState (_parent.atkComboState[_comboIndex + 1]);
				}
			} else {
				// The final step cannot chain to another attack; it can only cancel into block,
				// charge or the ki move.
				if (_parent.inputCtr.blockHold) {
					_parent.ChangeState (_parent.blockState);
				} else if (_parent.inputCtr.charge) {
					_parent.ChangeState (_parent.chargeEnergyState);
				} else if (_parent.inputCtr.ki) {
					if (_parent.normalMoveState.CanEnterState ())
						_parent.ChangeState (_parent.normalMoveState);
				}
			}
		}
	}
	public override void ExitState () {
		// Landing a hit refunds KI on exit, but only while KI is below the current power level's
		// maximum.
		if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI) {
			_parent.RecoveryKI ();
		}
		_parent.ghostEffect.StopGhostFx ();
	}
}

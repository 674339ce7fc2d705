using UnityEngine;

/// <summary>
/// One step of the npc's attack combo, bound to a combo index from 0 to 3. After changeTime the AI
/// picks the next step once; the state returns to idle by itself at endTime.
/// </summary>
public class NPCAtkComboState : BasicState {

	private int _comboIndex = 0;
	NpcControl _parent;
	private float _runStateTime;
	private AtkStateData stateData;
	private float _atkSpeed;
	private bool _isHitOP;
	private bool _isHitBlock;
	private bool _isThought;
	private Vector2 _atkDirection = Vector2.zero;

	public override void EnterState () {
		_runStateTime = 0;
		_atkSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_isHitBlock = false;
		_isThought = false;
		// Index 1 plays "Atk_Combo_7", not "Atk_Combo_1".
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
		stateData = _parent.currentPowerData.atkData [_comboIndex];
	}
	public NPCAtkComboState (NpcControl fighter, int comboIndex) {
		_stateID = StateID.AtkComboStateID;
		_parent = fighter;
		_comboIndex = comboIndex;
	}
	public override void ReloadState (ReloadStateParam reloadData) {
		AtkReloadParam param = (AtkReloadParam)reloadData;
		_isHitOP = param.isHitOP;
		_isHitBlock = param.isHitBlock;
	}

	public override void ExecuteState () {
		// A hit on the opponent or on a block stops the lunge on that frame.
		if (!_isHitOP & !_isHitBlock) {
			if (_runStateTime < stateData.moveTime) {
				Vector2 step = _atkDirection * _atkSpeed * Time.deltaTime;
				_parent.moveHandler.moveATK(step);
				if (_atkSpeed > 0) {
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
		if (_runStateTime > stateData.endTime) {
			_parent.ChangeState (_parent.idleState);
		} else if (_runStateTime > stateData.changeTime && !_isThought) {
			// Asked once per step, since after the last step the dash follow-up is a roll.
			_isThought = true;
			_parent.aiControl.AtkComboThinking (_comboIndex, _isHitOP, _isHitBlock);
		}
	}
	public override void ExitState () {
		// Landing a hit refills KI only while it is below the current maximum.
		if (_isHitOP && (float)_parent.KI < _parent.currentPowerData.maxKI) {
			_parent.RecoveryKI ();
		}
		_parent.ghostEffect.StopGhostFx ();
	}
}

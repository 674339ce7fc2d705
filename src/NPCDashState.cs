using UnityEngine;

/// <summary>
/// Teleports next to the opponent after waitTime and strikes. After changeTime the AI decides once
/// whether to repeat the dash (ResetDash); the state returns to idle by itself at endTime.
/// </summary>
public class NPCDashState : BasicState {
	NpcControl _parent;
	DashStateData stateData;
	private float _runStateTime;
	bool isAtk;
	bool isThought;

	public NPCDashState (NpcControl fighter) {
		_stateID = StateID.DashStateID;
		_parent = fighter;
	}

	public override void LoadData () {
		stateData = _parent.currentPowerData.dashStateData;
	}
	public override void EnterState () {
		ResetDash ();
	}

	/// <summary>
	/// Starts the dash over, paying the cost again; callers check CanEnterState first.
	/// </summary>
	public void ResetDash () {
		_parent.animator.Play ("Teleport");
		_runStateTime = 0;
		isAtk = false;
		isThought = false;
		_parent.audioHandle.PlaySound (SoundIndex.TELEPORT);
		_parent.KI -= stateData.kiCost;
	}

	public override void ExecuteState () {
		if (!isAtk) {
			if (_runStateTime > stateData.waitTime) {
				Vector3 pos = _parent._opponent._trans.position;
				Vector2 dashOffset = _parent.moveHandler.CalDashPosition (pos);
				pos.x += dashOffset.x;
				pos.y += dashOffset.y;
				_parent._trans.position = pos;
				_parent.UpdateFacingEnemy ();
				// The strike clip follows the larger offset axis: positive x plays combo 5,
				// positive y plays combo 4, anything else plays combo 1.
				if (Mathf.Abs (dashOffset.x) > Mathf.Abs (dashOffset.y)) {
					if (dashOffset.x > 0) {
						_parent.animator.Play ("Atk_Combo_5");
					} else {
						_parent.animator.Play ("Atk_Combo_1");
					}
				} else {
					if (dashOffset.y > 0) {
						_parent.animator.Play ("Atk_Combo_4");
					} else {
						_parent.animator.Play ("Atk_Combo_1");
					}
				}
				isAtk = true;
			}
		}
		_runStateTime += Time.deltaTime;
	}
	public override void CheckNextState () {
		if (_runStateTime > stateData.endTime) {
			_parent.ChangeState (_parent.idleState);
		} else if (_runStateTime > stateData.changeTime && !isThought) {
			// Asked once per dash, since each call rolls for the ultimate move.
			isThought = true;
			_parent.aiControl.DashAtkThinking ();
		}
	}
	public override bool CanEnterState () {
		// A dash needs the opponent to be in a dash-attackable state and enough KI for the cost.
		if (_parent._opponent.canBeDashAtk && (float)_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}
}

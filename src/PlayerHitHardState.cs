/*
 * Heavy knockback: the fighter is pushed away from the opponent at pushForce, with speed decaying
 * each frame and bouncing off walls and the ceiling, until moveTime. It then stays stunned until
 * stunTime. canBeDashAtk is set so that a dash attack can follow up; landing closes that window
 * and ExitState clears it.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class PlayerHitHardState : BasicState {

	PlayerControl _parent;
	/// <summary>
	/// hitData must be set before EnterState or ReloadState runs, since both read pushForce from
	/// it.
	/// </summary>
	public HitData hitData;
	public Vector2 hitDirection;
	private float _runStateTime;
	private float _hitSpeed;
	public PlayerHitHardState (PlayerControl fighter) {
		_stateID = StateID.HitHardStateID;
		_parent = fighter;
	}
	public override void EnterState () {
		_parent.canBeDashAtk = true;
		_parent.ForceFacingEnemy ();
		_parent.animator.Play ("Hit_Normal_1");
		_parent.ghostEffect.RunGhostFx (_parent.currentPowerData.ghostColor);
		_parent.ghostEffect.SetSprSortingOrder (0);
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;
		hitDirection = _parent.GetOpDirection () * -1;
	}
	public override void ReloadState (ReloadStateParam reloadData = null) {
		// A new knockback opens the dash-attack window again, even after a landing closed it.
		_parent.canBeDashAtk = true;
		_parent.ForceFacingEnemy ();
		_parent.ghostEffect.RunGhostFx (_parent.currentPowerData.ghostColor);
		_parent.animator.Play ("Hit_Normal_1");
		_parent.UpdateFacingEnemy ();
		hitDirection = _parent.GetOpDirection () * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;
	}

	public override void ExecuteState () {
		if (_runStateTime < hitData.moveTime) {
			if (_parent.moveHandler.hitWall) {
				// Hitting a wall or the ceiling reflects that component, so the fighter bounces
				// off instead of sticking.
				hitDirection.x = -hitDirection.x;
			}
			if (_parent.moveHandler.hitSky) {
				hitDirection.y = -hitDirection.y;
			}

			if (_parent.moveHandler.becameGroundedThisFrame) {
				hitDirection.x = 0;
				_parent.animator.Play ("Hit_die");
				_parent.effectSpam.SpawnGroundSmashFX ();
				_parent.UpdateFacingEnemy ();
				_parent.canBeDashAtk = false;
				_parent.audioHandle.PlaySound (SoundIndex.GROUND_SMASH);
			}
			_parent.moveHandler.move (hitDirection * _hitSpeed * Time.deltaTime);
			if (_hitSpeed > 0) {
				// The speed decays in proportion to itself: friction 5 with 0.02 s frames scales
				// it by 0.9 per frame, so 400 becomes 360, then 324.
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			} else {
				_hitSpeed = 0;
			}
		} else {
			_parent.ghostEffect.StopGhostFx ();
		}
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState () {
		// Death is checked before the stun timer, so a lethal hit goes straight to the dead state.
		if (_parent.isDead) {
			_parent.ChangeState (_parent.deadState);
		} else if (_runStateTime > hitData.stunTime) {
			_parent.ChangeState (_parent.idleState);
		}
	}

	public override void ExitState () {
		_parent.canBeDashAtk = false;
		_parent.ghostEffect.StopGhostFx ();
		_parent.ghostEffect.SetSprSortingOrder (2);
	}
}

/*
 * A light hit reaction. It picks an animation from the hit's direction and pushes the fighter away
 * from the opponent, with speed decaying in proportion to itself, until moveTime. It returns to
 * idle after stunTime, or goes to the dead state if the fighter has died.
 */
using UnityEngine;

public class PlayerHitNormalState : BasicState
{
	PlayerControl _parent;
	public HitData hitData;
	public Vector2 hitDirection;

	private float _runStateTime;
	private float _hitSpeed;

	public PlayerHitNormalState (PlayerControl fighter)
	{
		_stateID = StateID.HitNormalStateID;
		_parent = fighter;
	}
	public override void EnterState ()
	{
		_parent.ghostEffect.SetSprSortingOrder (0);
		_parent.ForceFacingEnemy ();
		// Only Vertical and Horizontal choose an animation; any other direction leaves the current
		// one playing.
		if (hitData.hitDirection == HitDirection.Vertical) {
			_parent.animator.Play ("Hit_Normal_0");
		} else if (hitData.hitDirection == HitDirection.Horizontal) {
			_parent.animator.Play ("Hit_Normal_1");
		}
		hitDirection = _parent.GetOpDirection () * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;			
	}
	public override void CheckNextState ()
	{
		if (_parent.isDead) {
			_parent.ChangeState (_parent.deadState);
		} else if (_runStateTime > hitData.stunTime) {
			_parent.ChangeState (_parent.idleState);
		}
	}

	public override void ExecuteState ()
	{
		if (_runStateTime < hitData.moveTime) {
			_parent.moveHandler.move (hitDirection * _hitSpeed * Time.deltaTime);
			if (_hitSpeed > 0) {
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			} else {
				_hitSpeed = 0;
			}
		} 
		_runStateTime += Time.deltaTime;
	}
	/// <summary>
	/// A hit that lands during the stun restarts the knockback from full pushForce and resets the
	/// stun clock.
	/// </summary>
	public override void ReloadState (ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy ();
		if (hitData.hitDirection == HitDirection.Vertical) {
			_parent.animator.Play ("Hit_Normal_0");
		} else if (hitData.hitDirection == HitDirection.Horizontal) {
			_parent.animator.Play ("Hit_Normal_1");
		}
		hitDirection = _parent.GetOpDirection () * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;	
	}
	public override void ExitState ()
	{
		// Restores the sprite sorting order that was lowered on entry.
		_parent.ghostEffect.SetSprSortingOrder (2);
	}
}

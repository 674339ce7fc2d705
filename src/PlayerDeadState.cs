/*
 * Plays the death fall. If the fighter is on the ground, the landing plays at once. In the air,
 * the fighter is knocked away from the way it faces, with gravity and horizontal friction applied
 * each frame. On touchdown it plays the same landing effects and sets the GUI's startShowDeadOne.
 */
using UnityEngine;

public class PlayerDeadState : BasicState
{
	PlayerControl _parent;
	private float gravity = 900;
	private float friction = 300;
	private Vector2 _velocity = Vector2.zero;	

	public PlayerDeadState (PlayerControl fighter)
	{
		_stateID = StateID.NullStateID;
		_parent = fighter;
	}
    public override void EnterState()
    {
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
        else
        {
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.animator.Play("Hit_die");
            if (_parent.isFacingRight) {
                // The knockback points opposite the facing direction at 500 units per second.
                _velocity.x = -500;
            } else {
                _velocity.x = 500;
            }
               
        }
    }
    public override void ExecuteState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            // Gravity is 900 per second squared: with 0.02 s frames the y velocity falls by 18
            // each frame.
            _velocity.y -= gravity * Time.deltaTime;
            // Friction slows the knockback either way until it stops at zero.
            if (Mathf.Abs(_velocity.x) > friction * Time.deltaTime)
            {
                _velocity.x -= (_velocity.x > 0 ? friction : -friction) * Time.deltaTime;
            }
            else
            {
                // Snapping to zero when the next step would overshoot keeps the velocity from
                // changing sign.
                _velocity.x = 0;
            }
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            // Reads back the handler's velocity after the move, so the next frame starts from it.
            _velocity = _parent.moveHandler.velocity;
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.ghostEffect.StopGhostFx();
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }
}

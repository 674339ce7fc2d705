/*
 * Puts the fighter into its win pose. Entry records the win and the fighter's HP on GameManager
 * and stops facing the opponent. ExecuteState drops an airborne fighter under its own gravity and
 * plays the pose on the frame it lands.
 */
using UnityEngine;

public class PlayerWinState : BasicState
{
    private PlayerControl _parent;
    private float gravity = 500;
    private Vector2 _velocity;

    public PlayerWinState(PlayerControl fighter)
    {
        // Uses NullStateID rather than a dedicated ID.
        _stateID = StateID.NullStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        do
        {
            SingletonMono<GameManager>.I.isWin = true;
            // The cast truncates, so HP 37.8 is stored as 37.
            SingletonMono<GameManager>.I.currentHP = (int)_parent.HP;
            _parent.StopFacingEnemy();

            // Airborne characters fall first; landing plays the win pose.
            if (_parent.moveHandler.isGrounded)
            {
                _parent.animator.Play("Tranform_2_2");
            }
            else
            {
                _parent.animator.Play("Move_Down");
            }
        } while (false);
    }

    public override void ExecuteState()
    {
        do
        {
            if (!_parent.moveHandler.isGrounded)
            {
                // Gravity is 500 units/s², so at 60 fps each frame takes about 8.3 off y velocity.
                _velocity.y -= gravity * Time.deltaTime;
                _parent.moveHandler.move(_velocity * Time.deltaTime);
                // After each move, velocity is read back from moveHandler rather than trusting the
                // integrated value.
                _velocity = _parent.moveHandler.velocity;
            }
            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                _parent.animator.Play("Tranform_2_2");
            }
        } while (false);
    }
}

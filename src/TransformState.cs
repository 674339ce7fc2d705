using UnityEngine;

/// <summary>
/// Victory transformation: records the win and current HP, then plays the transform once grounded.
/// </summary>
public class TransformState : BaseCharacterState
{
    private PlayerControl _parent;
    private float gravity;
    private Vector2 _velocity;

    public override void EnterState()
    {
        do
        {
            SingletonMono<GameManager>.I.isWin = true;
            // HP is truncated to int, so 12.9 is stored as 12.
            SingletonMono<GameManager>.I.currentHP = (int)_parent.HP;
            _parent.StopFacingEnemy();

            // Airborne characters fall first; landing triggers a different transform clip.
            if (_parent.moveHandler.isGrounded)
            {
                _parent.animator.Play("Tranform_5_3");
            }
        } while (false);
    }

    public override void ExcuseState()
    {
        do
        {
            if (!_parent.moveHandler.isGrounded)
            {
                // gravity is not set in this class, so it stays zero unless assigned elsewhere.
                _velocity.y -= gravity * Time.deltaTime;
                _parent.moveHandler.move(_velocity * Time.deltaTime);
                // Reads the resolved velocity back so collisions stop the fall.
                _velocity = _parent.moveHandler.velocity;

                if (_parent.moveHandler.becameGroundedThisFrame)
                {
                    _parent.animator.Play("Tranform_2_6");
                }
            }
        } while (false);
    }
}

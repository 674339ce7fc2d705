using UnityEngine;

/// <summary>
/// Defeat. When already on the ground, it plays the KO, effects and sound and flags the GUI. In the
/// air, it falls with gravity and horizontal friction and does the same on landing.
/// </summary>
public class PlayerDeadState2 : BasicState
{
    private PlayerControl _parent;

    /// <summary>special gravity for ground pound hit</summary>
    private float gravity = 900;
    /// <summary>coefficient of friction current or dash on the ground</summary>
    private float friction = 300;

    private Vector2 _velocity;

    public override void EnterState()
    {
        // The KO effects play here only if the player is grounded on entry. An airborne entry
        // plays them on landing.
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();

            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.COUNTER_KO);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }

    public override void ExecuteState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            // Gravity and friction act only in the air.
            _velocity.y -= gravity * Time.deltaTime;
            if (_velocity.x > 802f)
            {
                _velocity.x -= friction * Time.deltaTime;
            }
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();

            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.COUNTER_KO);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }
}

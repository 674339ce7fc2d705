using UnityEngine;

/// <summary>
/// Defeat. When already on the ground, it plays the KO, effects and sound and flags the GUI. In the
/// air, it applies gravity and horizontal friction.
/// </summary>
public class PlayerDeadState2 : BasicState
{
    private PlayerControl _parent;

    /// <summary>special gravity for ground pound hit</summary>
    private float gravity;
    /// <summary>coefficient of friction current or dash on the ground</summary>
    private float friction;

    private Vector2 _velocity;

    public override void EnterState()
    {
        // The KO effects play only if the player is grounded on entry. An airborne entry skips
        // them.
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();

            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.COUNTER_KO);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }

    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            // Gravity and friction act only in the air, and only on this state's own _velocity.
            _velocity.y -= gravity * Time.deltaTime;
            if (_velocity.x > 802f)
            {
                _velocity.x -= friction * Time.deltaTime;
            }
        }
    }
}

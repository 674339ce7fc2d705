/*
 * Reads ControlFreak2 virtual controls once per call into plain fields for the states to read. The
 * stick is normalized, edge-triggered buttons come from GetButtonDown, and held buttons come from
 * GetButton.
 */
using UnityEngine;
using ControlFreak2;

public class PlayerInput
{
    public float moveX;
    public float moveY;

    public bool attack;

    public bool charge;

    public bool blockPress;
    public bool blockHold;

    public bool ki;
    public bool teleport;

    public bool screenTab;

    public void UpdateInput()
    {
        do
        {
            moveX = CF2Input.GetAxis("Horizontal");
            moveY = CF2Input.GetAxis("Vertical");

            Vector2 normalizedAxis = new Vector2(moveX, moveY);
            // Unity's Normalize turns any nonzero stick into a unit vector, so (0.1, 0) becomes
            // (1, 0). A zero vector stays zero.
            normalizedAxis.Normalize();

            moveX = normalizedAxis.x;
            moveY = normalizedAxis.y;

            attack = CF2Input.GetButtonDown("ATK");
            ki = CF2Input.GetButtonDown("KI");
            teleport = CF2Input.GetButtonDown("TELEPORT");
            blockPress = CF2Input.GetButtonDown("BLOCK");
            // The block press fires only on the first frame, while the block hold stays true as
            // long as the button is down.
            blockHold = CF2Input.GetButton("BLOCK");
            charge = CF2Input.GetButton("CHARGE");
            screenTab = CF2Input.GetButtonDown("SCREEN_TAB");
        } while (false);
    }
}

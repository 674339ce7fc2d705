using UnityEngine;

/// <summary>
/// Simple class to store references to its parent character (for hits and attacks)
/// </summary>
public class HitboxArea : MonoBehaviour
{
    /*******************************************************
     *                      COMPONENTS
     *******************************************************/
    [HideInInspector]
    public BaseCharacter parent; 

    /*******************************************************
     *                      FUNCTIONS
     *******************************************************/

    // LIFECYCLE
    void Awake()
    {
        // This searches upward from this object, so a hitbox nested anywhere under a character
        // resolves to that character. It is null if there is none.
        parent = GetComponentInParent<BaseCharacter>();
    }
}

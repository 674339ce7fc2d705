using UnityEngine;

public class BaseSkill : MonoBehaviour {

    protected BaseCharacter owner;
    public LayerMask targetMask;
    /// <summary>
    /// Always Call after Instance
    /// </summary>
    /// <param name="owner_"></param>
    public virtual void StartSkill(BaseCharacter owner_)
    {
        owner = owner_;
        // The bit for this object's layer. For example, layer 8 gives 256.
        targetMask = (LayerMask)(1 << gameObject.layer);
        targetMask = targetMask | owner.opMask;

    }
    public virtual void OwnerPushSpeed(float speed)
    { }

    public virtual void OpponentPushSpeed(float speed)
    { }
    /// <summary>
    /// Check this Skill Is Hit target
    /// </summary>
    public virtual bool CanHitOpponent()
    {
        // The base skill never reports a hit. Subclasses override this to report one.
        return false;
    }
    /// <summary>
    /// Destroy When Hit Target or Time out
    /// </summary>
    public virtual void GetDestroy()
    {
    }
}

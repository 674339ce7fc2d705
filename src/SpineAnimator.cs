/*
 * Plays Spine animations for a character and switches its attack collider on and off from
 * animation callbacks. Awake caches the BaseCharacter, the SkeletonAnimation and the ATK_COLLIDER
 * child. Start then hooks the animation state's Event, Start and Complete callbacks, so Awake must
 * run first. A Hit event picks a hit-data index from the animation name and enables the collider;
 * starting or completing an animation disables it again.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;
using AFramework;

public class SpineAnimator : MonoBehaviour
{
    private SkeletonAnimation skeletonAnim;
    private GameObject atkCollider;
    private BaseCharacter baseCharacter;

    public void Play(string _name)
    {
        // Returning early keeps a repeated request for the current animation from restarting it at
        // its first frame.
        if (skeletonAnim.AnimationName == _name)
        {
            return;
        }
        // Only idle_3_1 loops on track 0; every other name plays once, so its Complete callback
        // ends the hit window.
        skeletonAnim.state.SetAnimation(0, _name, _name == "idle_3_1" ? true : false);
        
    }

    private void Awake()
    {
        baseCharacter = GetComponent<BaseCharacter>();
        skeletonAnim = GetComponentInChildren<SkeletonAnimation>();
        atkCollider = transform.FindDeepChild("ATK_COLLIDER").gameObject;

        
    }

    private void ChangeStartSpineAnim(TrackEntry entry)
    {
        atkCollider.SetActive(false);
    }

    public void ChangeSkin(string _name)
    {
        skeletonAnim.skeleton.SetSkin(_name);
        // Resetting slots to the setup pose makes the new skin's attachments show at once instead
        // of leaving attachments from the old skin in place.
        skeletonAnim.skeleton.SetSlotsToSetupPose();
    }

    void OnEventSpineAnim(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "Hit")
        {
            // An animation not listed here still enables the collider below, but it keeps whatever
            // hit-data index was set before.
            switch (entry.animation.name)
            {
                case "Atk_Combo_0":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.ATK_COMBO_1);
                    break;
                case "Atk_Combo_7":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.ATK_COMBO_2);
                    break;
                case "Atk_Combo_2":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.ATK_COMBO_3);
                    break;
                case "Atk_Combo_3":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.ATK_COMBO_4);
                    break;
                case "Atk_Strong_Dash":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.SUPER_ATK_PUSH);
                    break;
                case "Atk_Strong_1":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.SUPER_ATK_1);
                    break;

                // These three combo names share the DASH_ATK hit data.
                case "Atk_Combo_1":
                case "Atk_Combo_4":
                case "Atk_Combo_5":
                    baseCharacter.SetHitDataIndex(HitDataIndexName.DASH_ATK);
                    break;
            }

            atkCollider.SetActive(true);
        }
    }

    private void ActionEndSpineAnim(TrackEntry entry)
    {
        atkCollider.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        skeletonAnim.state.Event += OnEventSpineAnim;
        skeletonAnim.state.Start += ChangeStartSpineAnim;
        // Complete also fires at the end of each loop of idle_3_1, which switches the collider off
        // again.
        skeletonAnim.state.Complete += ActionEndSpineAnim;
    }
}

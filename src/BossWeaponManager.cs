/*
 * Gives the boss separate on and off switches for four melee damage colliders: the blade, the left
 * hand and each foot. Each parameterless method forwards to EnableDamageCollider or
 * DisableDamageCollider on one inspector-assigned collider. This lets an attack open and close the
 * damaging window of a single limb without touching the others.
 */
using UnityEngine;

public class BossWeaponManager : MonoBehaviour
{
    [SerializeField] MeleeWeaponDamageCollider bladeCollider;
    [SerializeField] MeleeWeaponDamageCollider leftHandCollider;

    // Foot
    [SerializeField] MeleeWeaponDamageCollider rightFootCollider;
    [SerializeField] MeleeWeaponDamageCollider leftFootCollider;

    public void EnableBladeCollider()
    {
        bladeCollider.EnableDamageCollider();
    }

    public void DisableBladeCollider()
    {
        bladeCollider.DisableDamageCollider();
    }

    public void EnableLeftHandCollider()
    {
        leftHandCollider.EnableDamageCollider();
    }

    public void DisableLeftHandCollider()
    {
        leftHandCollider.DisableDamageCollider();
    }

    public void EnableRightFootCollider()
    {
        rightFootCollider.EnableDamageCollider();
    }

    public void DisableRightFootCollider()
    {
        rightFootCollider.DisableDamageCollider();
    }

    public void EnableLeftFootCollider()
    {
        leftFootCollider.EnableDamageCollider();
    }

    public void DisableLeftFootCollider()
    {
        leftFootCollider.DisableDamageCollider();
    }
}

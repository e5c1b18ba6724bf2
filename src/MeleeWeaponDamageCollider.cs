/*
 * Melee variant that ignores the overlap count, so any character collider entering is hit. After
 * one successful hit the collider disables itself, so each enable lands on at most one target.
 * Non-boss targets are made invincible right after the hit, so later damage effects on them do
 * nothing while that flag stays set.
 */
using UnityEngine;
//DESC: The damage collider attatched to any weapon that we want dealing damage
public class MeleeWeaponDamageCollider : DamageCollider
{
    protected override void OnTriggerEnter(Collider other)
    {
        
        CharacterManager damageTarget = other.GetComponentInParent<CharacterManager>();

        //if we have a character manager component (in the game this would be enemies and playable characters),,..
        if (damageTarget != null)
        {
            contactPoint = other.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
            DamageTarget(damageTarget);
        }
    }
    /// <summary>
    /// Leaves the hit list alone; only DisableDamageCollider clears it here.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
        CharacterManager damageTarget = other.GetComponentInParent<CharacterManager>();
    }
    //WHEN DAMAGING A TARGET......
    protected override void DamageTarget(CharacterManager damageTarget)
    {
        //don't allow yourself to be damaged more than once in the same attack
        if (playersDamaged.Contains(damageTarget))
        {
            return;
        }
        playersDamaged.Add(damageTarget);
        TakeDamageEffect damageEffect = Instantiate(WorldCharacterEffectsManager.instance.takeDamageEffect);

        damageEffect.physicalDamage = physicalDamage;
        damageEffect.magicDamage = magicDamage;
        damageEffect.contactPoint = contactPoint;

        damageTarget.characterEffectsManager.ProcessInstantEffect(damageEffect);
        if (!damageTarget.isBoss)
        {
            damageTarget.isInvincible = true;
        }
        // Ends the swing after one hit, which also clears the hit list and resets the damage.
        DisableDamageCollider();

    }

}

/*
 * Turns trigger overlaps with characters into TakeDamageEffect copies that are sent to the hit
 * character. Entering records the contact point and damages a target at most once per swing, and
 * exiting removes that target so it can be hit again. EnableDamageCollider and
 * DisableDamageCollider bracket an attack. Disabling clears the hit list and the overlap count (no
 * exit comes for what still overlaps) and restores the damage to its value from Awake.
 */
using System.Collections.Generic;
using UnityEngine;

//DESC: Base class for where all damage colliders will get their functionality from
public class DamageCollider : MonoBehaviour
{

    [Header("Collider")]
    protected Collider damageCollider;

    [Header("Damage")]
    public float physicalDamage = 0;
    public float basePhysicalDamage;
    public float magicDamage = 0;

    [Header("Contact Point")]
    protected Vector3 contactPoint;

    [Header("Characters Damaged")]
    protected List<CharacterManager> playersDamaged = new List<CharacterManager>();

    /// <summary>
    /// Counts trigger overlaps of any kind currently inside this collider, not only character
    /// colliders.
    /// </summary>
    [HideInInspector] public int colliderCount;

    private void Awake()
    {//fire on first frame from the top. Setting up what we want from the collider from the start
        damageCollider = GetComponent<Collider>();
        // Captures the starting damage so DisableDamageCollider can undo MultiplyDamage.
        basePhysicalDamage = physicalDamage;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Damage only lands when this entry is the only overlap. If two colliders enter, the first
        // raises the count to 1 and hits, and the second raises it to 2 and is ignored.
        colliderCount += 1;
        CharacterManager damageTarget = other.GetComponentInParent<CharacterManager>();

        //if we have a character manager component (in the game this would be enemies and playable characters),,..
        if (damageTarget != null && colliderCount == 1)
        {
            // The contact point is the spot on the hit collider's bounds nearest this collider's
            // origin, and the damage effect spawns blood there.
            contactPoint = other.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
            DamageTarget(damageTarget);
        }
    }
    protected virtual void OnTriggerExit(Collider other)
    {
        colliderCount -= 1;
        CharacterManager damageTarget = other.GetComponentInParent<CharacterManager>();
        playersDamaged.Remove(damageTarget);    //remove the target that has been damaged by this weapon, so if we try to damage it again we can
        
    }
    //WHEN DAMAGING A TARGET......
    protected virtual void DamageTarget(CharacterManager damageTarget)
    {
        //don't allow yourself to be damaged more than once in the same attack
        if (playersDamaged.Contains(damageTarget))
        {
            return;
        }
        playersDamaged.Add(damageTarget);
        // Instantiate makes a per-hit copy, so setting damage and contact point below leaves the
        // shared asset unchanged.
        TakeDamageEffect damageEffect = Instantiate(WorldCharacterEffectsManager.instance.takeDamageEffect);

        damageEffect.physicalDamage = physicalDamage;
        damageEffect.magicDamage = magicDamage;
        damageEffect.contactPoint = contactPoint;

        damageTarget.characterEffectsManager.ProcessInstantEffect(damageEffect);
    }
    public virtual void EnableDamageCollider()
    {
        damageCollider.enabled = true;
    }
    
    public virtual void DisableDamageCollider()
    {
        damageCollider.enabled = false;

        playersDamaged.Clear(); // the moment you swing and you dont hit anything your list of people you damage is reset, so that way when your next attackk comes its froma  clean list
        colliderCount = 0;
        physicalDamage = basePhysicalDamage;
    }

    /// <summary>
    /// The scaling lasts until the next disable: a base of 10 multiplied by 1.5 twice gives 22.5,
    /// and DisableDamageCollider then puts it back to 10.
    /// </summary>
    public virtual void MultiplyDamage(float factor)
    {
        physicalDamage *= factor;
    }

}

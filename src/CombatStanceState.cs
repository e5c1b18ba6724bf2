/*
 * Decides what the AI does once it is near its target. Each Tick clears isMoving, defers to death
 * or a running action, and pivots when the target is more than 30 degrees off. It then either
 * picks a weighted random attack whose distance band contains the current distance or, if one was
 * picked on an earlier Tick, hands it to the attack state. With no attack ready, it chases again
 * beyond five stopping distances or else recalculates a path to the target.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "A.I/States/Combat Stance State")]
public class CombatStanceState : AIState
{
    [Header("Attack")]
    public List<AICharacterAttackAction> aiCharacterAttacks;
    protected List<AICharacterAttackAction> potentialAttacks;
    private AICharacterAttackAction chosenAttack;
    private AICharacterAttackAction previousAttack;
    protected bool hasAttack = false;

    [Header("Combo")]
    [SerializeField] protected bool canPerformCombo = false;
    [SerializeField] protected int chanceToPerformCombo = 25;

    public override AIState Tick(AICharacterManager aiCharacter)
    {
        aiCharacter.animator.SetBool("isMoving", false);

        if (aiCharacter.characterManager.isDead)
        {
            return SwitchState(aiCharacter, aiCharacter.deadState);
        }
        if (aiCharacter.isPerformingAction)
        {
            return this;
        }
        if (!aiCharacter.navMeshAgent.enabled) 
        {
            aiCharacter.navMeshAgent.enabled = true;

        }

        if (!aiCharacter.animator.GetBool("isMoving"))
        {
            if (aiCharacter.angleOfTarget < -30 || aiCharacter.angleOfTarget > 30)
            {
                aiCharacter.PivotTowardsTarget();
            }
        }
        aiCharacter.RotateTowardsAgent(aiCharacter);
        if (aiCharacter.currentTarget.isDead) 
        {
            return SwitchState(aiCharacter, aiCharacter.idle);
        }

        if (!hasAttack) 
        {
            GetNewAttack(aiCharacter);
        }
        else
        {
            // Passes the chosen attack to the shared attack state and clears the target's
            // invincibility; the switch resets hasAttack so the next visit picks again.
            aiCharacter.attack.currentAttack = chosenAttack;
            aiCharacter.currentTarget.isInvincible = false;
            return SwitchState(aiCharacter, aiCharacter.attack);
        }

        // Example: with stoppingDistance 2, the AI chases again beyond 10 units; within 10 it
        // stays here and repaths toward the target.
        if (aiCharacter.distanceFromTarget > (aiCharacter.navMeshAgent.stoppingDistance * 5))
        {
            aiCharacter.animator.SetBool("isMoving", true);
            return SwitchState(aiCharacter, aiCharacter.pursueTarget);
        }
        else
        {
            NavMeshPath path = new NavMeshPath();
            aiCharacter.navMeshAgent.CalculatePath(aiCharacter.currentTarget.transform.position, path);
            aiCharacter.navMeshAgent.SetPath(path);
        }
        return this;
    }

    /// <summary>
    /// Keeps attacks whose minimum and maximum distances, both inclusive, contain the current
    /// distance. It then rolls an integer from 1 to the weight total and takes the first attack
    /// whose running total reaches the roll. Example: with weights 50 and 30 the roll is 1 to 80;
    /// rolls of 1 to 50 pick the first attack and 51 to 80 the second.
    /// </summary>
    protected virtual void GetNewAttack(AICharacterManager aiCharacter)
    {
        potentialAttacks = new List<AICharacterAttackAction>();

        foreach (var potentialAttack in aiCharacterAttacks)
        {
            if (potentialAttack.minimumAttackDistance > aiCharacter.distanceFromTarget)
            {
                continue;
            }
            if (potentialAttack.maximumAttackDistance < aiCharacter.distanceFromTarget)
            {
                continue;
            }

            potentialAttacks.Add(potentialAttack);
        }
        if (potentialAttacks.Count <= 0) 
        {
            Debug.Log("bad thing happened here");
            return;
        }
        // Zero-weight attacks are never chosen. If all weights are zero, the roll is 1, nothing
        // matches, and hasAttack stays false for a retry next Tick.
        var totalWeight = 0;
        foreach (var attack in potentialAttacks) 
        {
            totalWeight += attack.attackWeight;
        }
        var RandValue = Random.Range(1, totalWeight + 1);
        var processedWeight = 0;
        
        foreach (var attack in potentialAttacks) 
        {
            processedWeight += attack.attackWeight;
            if (RandValue <= processedWeight) 
            {
                chosenAttack = attack;
                previousAttack = chosenAttack;
                hasAttack = true;
                return;
            }
        }

    }

    /// <summary>
    /// Range(0, 100) yields 0 to 99, so 25 succeeds on 25 of 100 values; 0 never succeeds, and 100
    /// or more always does.
    /// </summary>
    protected virtual bool RollForOutcomeChance(int outcomeChance)
    {
        if (Random.Range(0, 100) < outcomeChance)
        {
            return true;
        }
        return false;
    }

    protected override void ResetStateFlags(AICharacterManager aICharacter)
    {
        base.ResetStateFlags(aICharacter);
        hasAttack = false;
    }
}

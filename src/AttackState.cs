/*
 * Plays one attack chosen by CombatStanceState, then hands control back. The first Tick that finds
 * no recovery time and no running action plays currentAttack and sets the recovery timer. The next
 * Tick optionally pivots and switches to combat stance, and that switch resets the flags for the
 * next attack.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "A.I/States/Attack")]
public class AttackState : AIState
{
    [Header("Current Attack")]
    [HideInInspector] public AICharacterAttackAction currentAttack;
    [HideInInspector] public bool willPerformCombo = false;

    [Header("State Flags")]
    protected bool hasPerformedAttack = false;
    protected bool hasPerformedCombo = false;

    [Header("Pivot After Attack")]
    [SerializeField] protected bool pivotAfterAttack = false;

    public override AIState Tick(AICharacterManager aICharacter)
    {
        // Both death checks come before attacking, so no new attack starts once either side is
        // dead.
        if (aICharacter.characterManager.isDead)
        {
            return SwitchState(aICharacter, aICharacter.deadState);
        }
        if (aICharacter.currentTarget.isDead)
        {
            return SwitchState(aICharacter, aICharacter.idle);
        }

        if (willPerformCombo && !hasPerformedCombo)
        {
            // Possible Combo perform logic
            if (currentAttack.comboAction != null)
            {
            }
        }

        if (!hasPerformedAttack)
        {
            // Waiting returns this state with hasPerformedAttack still false, so the attack is
            // only delayed, not skipped.
            if (aICharacter.actionRecoveryTimer > 0)
            {
                return this;
            }
            if (aICharacter.isPerformingAction) 
            {
                return this;
            }
            PerformAttack(aICharacter);
            return this;
        }
        else
        {
            if (pivotAfterAttack)
            {
                aICharacter.PivotTowardsTarget();
            }
            return SwitchState(aICharacter, aICharacter.combatStance);
        }
    }

    protected void PerformAttack(AICharacterManager aiCharacter)
    {
        hasPerformedAttack = true;
        currentAttack.AttemptToPerformAction(aiCharacter);
        // Recovery comes from the attack asset, for example 1.5 s by default.
        aiCharacter.actionRecoveryTimer = currentAttack.actionRecoveryTime;
    }
    protected override void ResetStateFlags(AICharacterManager aICharacter)
    {
        base.ResetStateFlags(aICharacter);
        hasPerformedAttack = false;
        hasPerformedCombo = false;
    }
}

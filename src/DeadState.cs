/*
 * Plays the death animation and sound once, then waits. Once hasFallen is set and the target is
 * within stopping distance, it starts the revive coroutine a single time. When hasRisen becomes
 * set, it resets its flags and returns to the attack state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "A.I/States/Dead State")]
public class DeadState : AIState
{
    public bool once = false;
    public bool once2 = false;


    public override AIState Tick(AICharacterManager aiCharacter)
    {
        // once and once2 keep the one-shot steps from repeating across Ticks; hasRisen is cleared
        // here so only a rise after this death counts.
        if (!once)
        {
            aiCharacter.hasRisen = false;
            aiCharacter.animatorManager.PlayTargetActionAnimation("Death", true);
            aiCharacter.bossEffectsManager.PlaySoundFX(aiCharacter.worldSoundFX.BossDeath, 0.3f);
            once = true;
        }


        if (aiCharacter.hasRisen) 
        {
            ResetStateFlags(aiCharacter);
            return SwitchState(aiCharacter, aiCharacter.attack);
        }

        if(!aiCharacter.hasFallen)
        {
            return this;
        }
        else
        {
            if (aiCharacter.distanceFromTarget < aiCharacter.navMeshAgent.stoppingDistance && aiCharacter.hasFallen && !once2)
            {
                aiCharacter.StartCoroutine(aiCharacter.StartRevive());
                once2 = true;
            }
        }

        return this;
    }

    protected override void ResetStateFlags (AICharacterManager aICharacter) 
    {
        base.ResetStateFlags(aICharacter);
        once = false;
        once2 = false;
    }
}

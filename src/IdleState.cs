/*
 * Waits while there is no target and switches to pursuit on the first Tick after a target is
 * assigned.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "A.I/States/Idle")]
public class IdleState : AIState
{
    public override AIState Tick(AICharacterManager aICharacter)
    {
        if(aICharacter.currentTarget != null)
        {
            return SwitchState(aICharacter, aICharacter.pursueTarget);
        }
        else
        {
            return this;
        }
    }
}

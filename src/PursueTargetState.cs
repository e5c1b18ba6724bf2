/*
 * Chases the target while it is more than five stopping distances away, recalculating a full path
 * each Tick. It hands over to combat stance once inside that range and returns to idle if the
 * target dies.
 */
using UnityEngine;
using UnityEngine.AI;

[CreateAssetMenu(menuName = "A.I/States/Pursue Target")]
public class PursueTargetState : AIState
{
    public override AIState Tick(AICharacterManager aiCharacter)
    {
        if (aiCharacter.currentTarget.isDead)
        {
            return SwitchState(aiCharacter, aiCharacter.idle);
        }
        if (!aiCharacter.navMeshAgent.enabled)
        {
            aiCharacter.navMeshAgent.enabled = true;
        }
        if (aiCharacter.distanceFromTarget > (aiCharacter.navMeshAgent.stoppingDistance * 5))
        {
            NavMeshPath path = new NavMeshPath();
            aiCharacter.navMeshAgent.CalculatePath(aiCharacter.currentTarget.transform.position, path);
            aiCharacter.navMeshAgent.SetPath(path);
        }
        else
        {
            return SwitchState(aiCharacter, aiCharacter.combatStance);
        }
        return this;
    }
}

/*
 * Animator state hook that clears the AI character's isPerformingAction flag on state entry. It
 * fetches AICharacterManager from the animator's object the first time.
 */
using UnityEngine;

public class ResetActionFlagBoss : StateMachineBehaviour
{
    AICharacterManager character; //create local instance of aicharactermanager.cs
    

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (character == null)   //if we're not already refrencing our character manager, get it off of animator
        {
           character = animator.GetComponent<AICharacterManager>();
            
               
        }
        character.isPerformingAction = false;
    }

    
}

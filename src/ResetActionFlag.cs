/*
 * Animator state hook that runs on entering its state. It gives movement and rotation back to the
 * player and clears rolling and attacking, undoing the locks PlayTargetActionAnimation set.
 */
using UnityEngine;

public class ResetActionFlag : StateMachineBehaviour
{
    InputManager inputManager; //create local instance of inputmanager.cs
    PlayerLocomotion locomotion;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The components are fetched once and reused on later entries.
        if(inputManager == null || locomotion == null)   //if we're not already refrencing our player locomotion, get it off of animator
        {
            locomotion = animator.GetComponent<PlayerLocomotion>();
            inputManager = animator.GetComponent<InputManager>();
        }
        inputManager.canMove = true;       //mke sure to enable certain variables so we're NO LONGER ROLLING
        inputManager.canRotate = true;
        // Turns root motion off so the locomotion code drives position again.
        animator.applyRootMotion = false;
        locomotion.isRolling = false;   //this is what we were missing at the start and our character would be stuck rolling forever
        locomotion.isAttacking = false;
    }
}

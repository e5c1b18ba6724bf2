/*
 * Feeds movement into the Animator and starts action or attack animations. UpdateAnimatorValues
 * snaps input to blend-tree steps each call. PlayTargetActionAnimation and
 * PlayTargetAttackAnimation cross-fade to a named state and set whether the InputManager lets the
 * character move or rotate; ResetActionFlag gives control back when the action state is entered.
 * Attack calls also record the last light or heavy attack name on the CharacterManager.
 */
using UnityEngine;

public class AnimatorManager : MonoBehaviour
{
    Animator animator;
    InputManager inputManager;
    CharacterManager characterManager;
    int horizontal;
    int vertical;

    public void Awake()
    {
        animator = GetComponent<Animator>();
        inputManager = GetComponent<InputManager>();
        characterManager = GetComponent<CharacterManager>();
        // Hashing the parameter names once lets SetFloat skip string lookups on every call.
        horizontal = Animator.StringToHash("Horizontal");
        vertical = Animator.StringToHash("Vertical");
    }

    public void UpdateAnimatorValues(float horizontalMovement, float verticalMovement, bool isSprinting)
    {
        

        // Input is snapped to steps of 0.5: 0.3 becomes 0.5, 0.7 becomes 1, -0.2 becomes -0.5 and
        // -0.8 becomes -1. Exactly 0, or anything beyond plus or minus 1, becomes 0.
        float updateHorizontal = horizontalMovement;
        float updateVertical = verticalMovement;
        
        //increased walk of 180 by making the movement be .5, seems better for not looking choppy
        if (horizontalMovement > 0 && horizontalMovement <= 0.5f)
        {
            updateHorizontal = 0.5f;
        
        }
        else if(horizontalMovement > 0.5f && horizontalMovement <= 1)
        {
            updateHorizontal = 1;
           
        }
        
        else if (horizontalMovement < 0 && horizontalMovement >= -0.5f)
        {
            updateHorizontal = -0.5f;
            

        }
        else if (horizontalMovement < -0.5f && horizontalMovement >= -1)
        {
            updateHorizontal = -1;
        }
        else
        {
            updateHorizontal = 0;
        }

        if (verticalMovement > 0 && verticalMovement <= 0.5f)
        {
            updateVertical = 0.5f;
        }
        else if (verticalMovement > 0.5f && verticalMovement <= 1)
        {
            updateVertical = 1;
        }
        else if (verticalMovement < 0 && verticalMovement >= -0.5f)
        {
            updateVertical = -0.5f;
        }
        else if (verticalMovement < -0.5f && verticalMovement >= -1)
        {
            updateVertical = -1;
        }
        else
        {
            updateVertical = 0;
        }
        


        // Sprinting overrides both axes: horizontal passes through unsnapped and vertical is
        // forced to 2.
        if (isSprinting)
        {
            updateHorizontal = horizontalMovement;
            updateVertical = 2;
        }

        // A damp time of 0.1 with deltaTime moves each parameter toward its target over several
        // frames instead of jumping.
        animator.SetFloat(horizontal, updateHorizontal, 0.1f, Time.deltaTime);
        animator.SetFloat(vertical, updateVertical, 0.1f, Time.deltaTime);
    }

    /// <summary>
    /// The default false values lock movement and rotation for the action. Characters without an
    /// InputManager only get the animation and root-motion change.
    /// </summary>
    public virtual void PlayTargetActionAnimation(string targetAnimation, bool applyRootMotion, bool canRotate = false, bool canMove = false)
    {
        animator.applyRootMotion = applyRootMotion;
        animator.CrossFade(targetAnimation, 0.2f);
        if(inputManager)
        {
            inputManager.canRotate = canRotate;
            inputManager.canMove = canMove;
        }

        
    }

    public virtual void PlayTargetAttackAnimation(string targetAnimation, bool lightAttack, bool applyRootMotion, bool canRotate = false, bool canMove = false)
    {
        animator.applyRootMotion = applyRootMotion;
        animator.CrossFade(targetAnimation, 0.2f);
        // Light and heavy attacks store the state name in separate fields.
        if(lightAttack == true)
        {
            characterManager.lastLightAttackAnimationPerformed = targetAnimation;
        }else
        {
            characterManager.lastHeavyAttackAnimationPerformed = targetAnimation;
        }
        if (inputManager)
        {
            inputManager.canRotate = canRotate;
            inputManager.canMove = canMove;
        }


    }
}

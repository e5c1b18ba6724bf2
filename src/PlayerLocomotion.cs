/*
 * Moves the player's Rigidbody each FixedUpdate, when PlayerManager calls HandleAllMovement: along
 * the input relative to the camera at walk, run or sprint speed while the InputManager allows
 * moving, and turning toward that way, or toward the locked-on target, while it allows rotating.
 * Rolling and attacking stay set until ResetActionFlag clears them.
 */
using UnityEngine;

/// <summary>
/// PlayerLocomotion reads InputManager's axes and flags, which that component fills earlier in the
/// frame, and finds the camera once in Awake.
/// </summary>
public class PlayerLocomotion : MonoBehaviour
{
    InputManager inputManager;
    PlayerManager playerManager;
    AnimatorManager animatorManager;
    CharacterEffectsManager characterEffectsManager;
    Rigidbody playerRigidbody;
    Transform cameraObject;
    /// <summary>
    /// Recomputed at the start of each HandleAllMovement and shared by the movement and rotation
    /// steps.
    /// </summary>
    Vector3 moveDirection;

    [Header("Action Flags")]
    public bool isRolling;
    /// <summary>
    /// InputManager sets this when an attack starts; while it is set, no new attack begins.
    /// </summary>
    public bool isAttacking;

    [Header("Movement Speeds")]
    [SerializeField] float walkingSpeed = 2;
    [SerializeField] float runningSpeed = 5;
    [SerializeField] float sprintingSpeed = 7;
    [SerializeField] float rotationSpeed = 15;

    [Header("Roll")]
    [SerializeField] TakeStaminaDamage rollStaminaDamage;

    private void Awake()
    {
        inputManager = GetComponent<InputManager>();
        playerManager = GetComponent<PlayerManager>();
        animatorManager = GetComponent<AnimatorManager>();
        characterEffectsManager = GetComponent<CharacterEffectsManager>();
        playerRigidbody = GetComponent<Rigidbody>();
        cameraObject = FindObjectOfType<PlayerCamera>().transform;
    }

    /// <summary>
    /// The camera's pitch is flattened out and the result normalised, so a camera looking down
    /// still gives level movement. No input normalises to zero, which leaves the player standing
    /// still.
    /// </summary>
    public void HandleAllMovement()
    {
        moveDirection = cameraObject.forward * inputManager.verticalInput + cameraObject.right * inputManager.horizontalInput;
        moveDirection.y = 0;
        moveDirection.Normalize();

        HandleMovement();
        HandleRotation();
    }

    private void HandleMovement()
    {
        // While moving is not allowed, the level velocity stays zero, so the player halts at once
        // instead of drifting.
        Vector3 movementVelocity = Vector3.zero;
        if (inputManager.canMove)
        {
            // Horizontal 0.3 with vertical 0.3 gives a move amount of 0.6, so running at 5.
            // Sprinting overrides this with 7. moveDirection is normalised, so speed does not
            // scale with how far the stick is pushed.
            float speed = inputManager.moveAmount > 0.5f ? runningSpeed : walkingSpeed;
            if (inputManager.isSprinting)
            {
                speed = sprintingSpeed;
            }
            movementVelocity = moveDirection * speed;
        }
        // The vertical speed is left to gravity.
        movementVelocity.y = playerRigidbody.velocity.y;
        playerRigidbody.velocity = movementVelocity;
    }

    private void HandleRotation()
    {
        if (!inputManager.canRotate)
        {
            return;
        }

        Vector3 targetDirection = moveDirection;
        if (playerManager.lockedOn)
        {
            // While locked on, the player turns toward the target on the ground plane, even when
            // standing still.
            targetDirection = playerManager.currentTarget.transform.position - transform.position;
            targetDirection.y = 0;
        }
        // A zero direction has no rotation to look along, so the current facing is kept.
        if (targetDirection == Vector3.zero)
        {
            return;
        }

        Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
        // With speed 15 and a 0.02 second frame, t is 0.3, so each step covers 30% of the
        // remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }

    public void HandleRolling()
    {
        // A second roll while one runs is ignored; only ResetActionFlag clearing isRolling allows
        // the next one.
        if (isRolling)
        {
            return;
        }

        isRolling = true;
        animatorManager.PlayTargetActionAnimation("Roll", true);
        characterEffectsManager.PlayRollSoundFX();
        rollStaminaDamage.ProcessEffect(playerManager);
    }
}

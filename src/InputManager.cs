/*
 * Reads the player's input once a frame, when PlayerManager.Update calls HandleAllInputs. The move
 * axes go to PlayerLocomotion and, with the sprint flag, to the animator's blend values. Space
 * rolls, the mouse buttons attack, R drinks a potion and Q locks on to the boss or lets go.
 * AnimatorManager and ResetActionFlag set canMove and canRotate around actions.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    PlayerManager playerManager;
    PlayerLocomotion playerLocomotion;
    AnimatorManager animatorManager;

    [Header("Movement Input")]
    public float horizontalInput;
    public float verticalInput;
    public float moveAmount;
    public bool LCtrl_Input;
    public bool isSprinting;

    [Header("Action Flags")]
    public bool canMove = true;
    public bool canRotate = true;

    [Header("Attacks")]
    [SerializeField] string lightAttackAnimation = "Light_Attack_01";
    [SerializeField] string heavyAttackAnimation = "Heavy_Attack_01";
    [SerializeField] TakeStaminaDamage attackStaminaDamage;

    [Header("Potion")]
    [SerializeField] string drinkAnimation = "Drink";
    // Health a second while the heal lasts.
    [SerializeField] float healPerTick = 25;
    [SerializeField] float healDuration = 2;

    private void Awake()
    {
        playerManager = GetComponent<PlayerManager>();
        playerLocomotion = GetComponent<PlayerLocomotion>();
        animatorManager = GetComponent<AnimatorManager>();
    }

    public void HandleAllInputs()
    {
        HandleMovementInput();
        HandleRollInput();
        HandleAttackInput();
        HandlePotionInput();
        HandleLockOnInput();
    }

    private void HandleMovementInput()
    {
        horizontalInput = Input.GetAxis("Horizontal");
        verticalInput = Input.GetAxis("Vertical");
        moveAmount = Mathf.Clamp01(Mathf.Abs(horizontalInput) + Mathf.Abs(verticalInput));

        // Holding LeftControl pauses stamina regeneration; with movement it is also the sprint.
        LCtrl_Input = Input.GetKey(KeyCode.LeftControl);
        isSprinting = LCtrl_Input && moveAmount > 0;
        animatorManager.UpdateAnimatorValues(horizontalInput, verticalInput, isSprinting);
    }

    private void HandleRollInput()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            playerLocomotion.HandleRolling();
        }
    }

    private void HandleAttackInput()
    {
        if (!playerManager.weaponEquipped || playerLocomotion.isRolling || playerLocomotion.isAttacking)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Attack(lightAttackAnimation, true);
        }
        else if (Input.GetMouseButtonDown(1))
        {
            Attack(heavyAttackAnimation, false);
        }
    }

    private void Attack(string attackAnimation, bool lightAttack)
    {
        playerLocomotion.isAttacking = true;
        animatorManager.PlayTargetAttackAnimation(attackAnimation, lightAttack, true);
        attackStaminaDamage.ProcessEffect(playerManager);
    }

    private void HandlePotionInput()
    {
        if (!Input.GetKeyDown(KeyCode.R) || playerManager.potionCount <= 0)
        {
            return;
        }

        playerManager.potionCount -= 1;
        animatorManager.PlayTargetActionAnimation(drinkAnimation, true);
        playerManager.characterEffectsManager.PlaySoundFX(WorldSoundFX.instance.healSFX);
        playerManager.characterManager.StartCoroutine(playerManager.characterManager.HealOverTime(healPerTick, healDuration));
    }

    private void HandleLockOnInput()
    {
        if (!Input.GetKeyDown(KeyCode.Q))
        {
            return;
        }

        // The boss is the only target, found through the boss effects manager PlayerManager holds.
        playerManager.lockedOn = !playerManager.lockedOn;
        playerManager.currentTarget = playerManager.lockedOn ? playerManager.bossEffectsManager.characterManager : null;
    }
}

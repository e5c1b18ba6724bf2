/*
 * Drives the player each frame: it runs input in Update, movement in FixedUpdate and the camera in
 * LateUpdate, and it owns stamina, stats and the currency spent on upgrades. Update clamps stamina
 * and pushes stamina, potion and currency counts to the HUD. It then compares stamina against last
 * frame's value to decide whether regeneration must wait again. The Level and Unlock methods are
 * called from outside; each pays a fixed price and calls CheckTutorialText on the HUD before
 * changing a stat and its display. Damage, loading and equip calls are forwarded to the weapon
 * slot found among the children.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    InputManager inputManager;
    PlayerCamera playerCamera;
    PlayerLocomotion playerLocomotion;
    public PlayerUIHudManager playerUIHudManager;
    /// <summary>
    /// Last frame's stamina, written at the end of Update; a drop below it restarts the
    /// regeneration delay.
    /// </summary>
    [HideInInspector] public float prevStamina;
    public float currentStamina;
    public float maxStamina;

    public bool weaponEquipped;
    public bool lockedOn;
    public CharacterManager currentTarget;

    [Header("DEBUG MENU")]
    [SerializeField] bool respawnCharacter = false;
    [SerializeField] bool equipSword = false;
    [SerializeField] bool deequipSword = false;
    [SerializeField] bool swapSword = false;
    [SerializeField] bool swapNuke = false;

    [Header("Stats")]
    public int endurance;
    public int vitality;
    public int strength;
    public int potionCount = 10;
    public int vbucksCount;
    [HideInInspector] public bool cadenceUnlocked;
    [HideInInspector] public bool btUnlocked;
    /// <summary>
    /// Price of the next weapon unlock: 500 for the first, then raised to 1000000 by
    /// UnlockNextWeapon.
    /// </summary>
    [HideInInspector] private int nextCost = 500;
    /// <summary>
    /// Only read once cadenceUnlocked is true; each point adds 1% to the animator speed in
    /// DoCadenceEffects.
    /// </summary>
    public int cadenceCount;

    [Header("Stamina Regeneration")]
    [SerializeField] float staminaRegenAmount = 2f;
    /// <summary>
    /// Seconds without a stamina drop before regeneration begins.
    /// </summary>
    [SerializeField] float staminaRegenerationDelay = 2f;
    private float staminaRegenerationTimer = 0;
    private float staminaTickTimer = 0;

    [HideInInspector] public CharacterEffectsManager characterEffectsManager;
    [HideInInspector] public BossEffectsManager bossEffectsManager;

    [HideInInspector] public CharacterManager characterManager;
    [HideInInspector] public AnimatorManager animatorManager;
    Animator anim;
    [HideInInspector] public WeaponModelInstantiationSlot weaponModelInstantiationSlot;

    private void Awake()
    {
        inputManager = GetComponent<InputManager>();
        playerCamera = FindObjectOfType<PlayerCamera>();
        playerUIHudManager = FindObjectOfType<PlayerUIHudManager>();
        bossEffectsManager = FindObjectOfType<BossEffectsManager>();
        playerLocomotion = GetComponent<PlayerLocomotion>();

        characterEffectsManager = GetComponent<CharacterEffectsManager>();
        characterManager = GetComponent<CharacterManager>();
        weaponModelInstantiationSlot = GetComponentInChildren<WeaponModelInstantiationSlot>();
        animatorManager = GetComponent<AnimatorManager>();
        anim = GetComponent<Animator>();


        // Both maxima are derived from the inspector stats here, before Start hands them to the
        // HUD: endurance 10 gives 100 stamina, and vitality 2 gives 150 - 20 = 130 health.
        maxStamina = (endurance * 10);
        characterManager.maxHealth = 150 - (vitality * 10);
    }

    private void Start()
    {
        playerUIHudManager.SetMaxStaminaValue(Mathf.RoundToInt(maxStamina));
        playerUIHudManager.CollapseBossBar();
        // Potions are held to the range 0 to 10, and strength is forced to 1 so the log in
        // MultiplyDamage starts at zero.
        potionCount = Mathf.Clamp(potionCount, 0, 10);
        strength = 1;
        equipSword = false;
        weaponEquipped = true;
        weaponModelInstantiationSlot.EquipWeapon();
    }

    private void Update()
    {
        inputManager.HandleAllInputs();


        // Stamina is floored at zero before it is shown, so overspending never shows a negative
        // bar.
        if (currentStamina < 0)
        {
            currentStamina = 0;
        }
        playerUIHudManager.SetNewStaminaValue(currentStamina);
        playerUIHudManager.UpdatePotionCount(potionCount);
        playerUIHudManager.UpdateVbucksCount(vbucksCount);

        DebugMenu();
        // The drop check runs after input handling, so stamina spent this frame restarts the delay
        // before RegenerateStamina runs. prevStamina is saved last, so the next frame compares
        // against the value that includes any regeneration tick.
        ResetStaminaRegenTimer(prevStamina, currentStamina);
        RegenerateStamina();
        prevStamina = currentStamina;

        DoCadenceEffects();
    }

    private void FixedUpdate()
    {
        playerLocomotion.HandleAllMovement();
    }

    private void LateUpdate()
    {
        playerCamera.HandleAllCameraMovement();
    }

    public virtual void RegenerateStamina()
    {

        // Holding LCtrl or rolling pauses both timers without resetting them, so regeneration
        // resumes where it left off.
        if (inputManager.LCtrl_Input)
            return;

        if (playerLocomotion.isRolling)
            return;

        staminaRegenerationTimer += Time.deltaTime;

        // Once the delay has passed, the timer keeps growing; only ResetStaminaRegenTimer sets it
        // back to zero.
        if (staminaRegenerationTimer >= staminaRegenerationDelay)
        {
            if (currentStamina < maxStamina)
            {
                staminaTickTimer += Time.deltaTime;
                // At most one tick lands per frame, so at frame times over 0.1 s fewer than ten
                // ticks land per second.
                if (staminaTickTimer >= .1)
                {
                    staminaTickTimer = 0;
                    currentStamina += Mathf.RoundToInt(staminaRegenAmount);
                    if (currentStamina > maxStamina)
                    {
                        currentStamina = maxStamina;
                    }
                }
            }
        }
    }

    public virtual void ResetStaminaRegenTimer(float previousStaminaAmount, float currentStaminaAmount)
    {
        // Only a decrease counts; a rise or an unchanged value leaves the timer running.
        if (currentStaminaAmount < previousStaminaAmount)
        {
            staminaRegenerationTimer = 0;
        }
    }

    public void LevelStrength()
    {
        // Each purchase returns without effect when the balance is short, so these purchases never
        // take the currency below zero.
        if (vbucksCount < 15)
            return;
        
        vbucksCount -= 15;
        // A purchase also asks the HUD to swap the tutorial text for the stats panel early, if
        // that has not happened yet.
        playerUIHudManager.CheckTutorialText();
        strength++;
        playerUIHudManager.upgradeUI.UpdateCountText(playerUIHudManager.upgradeUI.strengthCount, strength);
    }

    public void LevelEndurance()
    {
        if (vbucksCount < 5)
            return;

        vbucksCount -= 5;
        playerUIHudManager.CheckTutorialText();
        endurance++;
        // Max stamina is recomputed and sent to the HUD, but current stamina is not topped up, so
        // it regenerates toward the new cap.
        maxStamina = (endurance * 10);
        playerUIHudManager.SetMaxStaminaValue(endurance * 10);
        playerUIHudManager.upgradeUI.UpdateCountText(playerUIHudManager.upgradeUI.enduranceCount, endurance);
    }

    public void LevelVitality()
    {
        if (vbucksCount < 50)
            return;

        vbucksCount -= 50;
        playerUIHudManager.CheckTutorialText();
        vitality++;
        // Each vitality level lowers max health by 10: vitality 3 gives 150 - 30 = 120.
        characterManager.maxHealth = 150 - (vitality * 10);
        playerUIHudManager.SetMaxHealthValue(Mathf.RoundToInt(characterManager.maxHealth), false);
        playerUIHudManager.upgradeUI.UpdateCountText(playerUIHudManager.upgradeUI.vitalityCount, vitality);
    }

    public void UnlockNextPerk()
    {
        // The perk can be bought only once; cadenceUnlocked turns on the animator speed-up in
        // DoCadenceEffects.
        if (vbucksCount < 100 || cadenceUnlocked)
            return;
        vbucksCount -= 100;
        playerUIHudManager.CheckTutorialText();
        playerUIHudManager.upgradeUI.EnableFatalCadenceDisplay();
        cadenceUnlocked = true;
        playerUIHudManager.upgradeUI.DisablePerksIcons();
    }

    public void UnlockNextWeapon()
    {
        if (vbucksCount < nextCost) 
            return;
        vbucksCount -= nextCost;
        playerUIHudManager.CheckTutorialText();
        // The first purchase swaps to BT and raises the price to 1000000; later purchases swap to
        // NT at that price. Both branches call ResetXP on the boss effects manager.
        if (!btUnlocked)
        {
            nextCost = 1000000;
            weaponModelInstantiationSlot.SwapToBT();
            btUnlocked = true;
            bossEffectsManager.ResetXP();
            playerUIHudManager.upgradeUI.DisableBtIcon();
        }
        else
        {
            weaponModelInstantiationSlot.SwapToNT();
            bossEffectsManager.ResetXP();
            playerUIHudManager.upgradeUI.DisableNtIcon();
        }
    }

    public void DoCadenceEffects()
    {
        if (!cadenceUnlocked)
            return;

        // Animator speed grows by 1% per cadence point, so cadenceCount 25 gives speed 1.25. It is
        // reapplied every frame once the perk is unlocked.
        anim.speed = 1 + cadenceCount * .01f;
    }

    /// <summary>
    /// The inspector checkboxes act as one-shot buttons: each is cleared on the frame it is seen,
    /// and then its action runs.
    /// </summary>
    private void DebugMenu()
    {
        if (respawnCharacter)
        {
            respawnCharacter = false;

            characterManager.ReviveCharacter();
        }

        if (equipSword)
        {
            equipSword = false;
            weaponEquipped = true;
            weaponModelInstantiationSlot.EquipWeapon();
        }

        if (deequipSword)
        {
            deequipSword = false;
            weaponEquipped = false;
            weaponModelInstantiationSlot.DeequipWeapon();
        }

        if (swapSword)
        {
            swapSword = false;
            weaponEquipped = true;
            weaponModelInstantiationSlot.SwapToBT();
        }

        if (swapNuke)
        {
            swapNuke = false;
            weaponEquipped = true;
            weaponModelInstantiationSlot.SwapToNT();
        }
    }

    public virtual void EnableDamageCollider()
    {
        // The damage calls do nothing when the slot has no damage collider assigned.
        if (weaponModelInstantiationSlot.damageCollider)
        {
            weaponModelInstantiationSlot.damageCollider.EnableDamageCollider();
        }
    }

    public virtual void DisableDamageCollider()
    {
        if (weaponModelInstantiationSlot.damageCollider)
        {
            weaponModelInstantiationSlot.damageCollider.DisableDamageCollider();
        }
    }

    public virtual void MultiplyDamage(float factor)
    {
        if (weaponModelInstantiationSlot.damageCollider)
        {
            // Strength scales the factor by log base 5 of strength plus one: strength 1 gives ×1,
            // 5 gives ×2 and 25 gives ×3.
            weaponModelInstantiationSlot.damageCollider.MultiplyDamage(factor * (Mathf.Log(strength,5) + 1));
        }
    }

    public virtual void ToggleWeaponLoading()
    {
        weaponModelInstantiationSlot.ToggleWeaponLoading();
    }

    public virtual void LoadWeapon()
    {
        weaponModelInstantiationSlot.LoadWeapon();
    }
}

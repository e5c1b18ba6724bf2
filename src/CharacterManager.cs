/*
 * Holds health and status shared by characters and reacts to them every frame. Update pushes
 * currentHealth to the HUD, then CheckHP caps it at maxHealth and handles health reaching zero.
 * Ordinary characters run a death sequence that ends by loading a menu scene, while a boss is only
 * flagged dead, after paying a bonus if btUnlocked is set. The heal, lifesteal and damage
 * conversion methods only change numbers and leave capping and death to the next CheckHP. Awake
 * finds the HUD, popup and player objects in the scene, and later calls rely on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterManager : MonoBehaviour
{
    // THIS CLASS SHOULD CONTAIN WHAT'S SHARED BETWEEN PLAYER AND ENEMIES

    [HideInInspector] PlayerManager playerManager;
    [HideInInspector] PlayerUIHudManager playerUIHudManager;
    [HideInInspector] public AnimatorManager animatorManager;
    [HideInInspector] public PlayerUIPopUpManager playerUIPopUpManager;
    [HideInInspector] public CharacterEffectsManager characterEffectsManager;
    [HideInInspector] public BossEffectsManager bossEffectsManager;

    [SerializeField] public Transform lockOnTransform;

    public string lastLightAttackAnimationPerformed;
    public string lastHeavyAttackAnimationPerformed;

    [Header("Status")]
    public bool isDead;
    public bool isInvincible;
    public bool isBoss;
    public float maxHealth;
    public float currentHealth;

    // Audio

    [HideInInspector] public AudioSource audioSource;
    [SerializeField] public AudioClip DeathSoundEffect;
  
    protected virtual void Awake()
    {
        playerManager= FindObjectOfType<PlayerManager>();
        playerUIHudManager = FindObjectOfType<PlayerUIHudManager>();
        playerUIPopUpManager = FindObjectOfType<PlayerUIPopUpManager>();
        characterEffectsManager = GetComponent<CharacterEffectsManager>();
        animatorManager = GetComponent<AnimatorManager>();
        audioSource = GetComponent<AudioSource>();
        // isBoss must already be true at Awake for the boss effects manager to be fetched;
        // ConvertDmgToXP uses it.
        if (isBoss)
        {
            bossEffectsManager = GetComponent<BossEffectsManager>();
        }
    }
    protected virtual void Start()
    {
        currentHealth = maxHealth;
        playerUIHudManager.SetMaxHealthValue(Mathf.RoundToInt(maxHealth), isBoss);
        IgnoreMyOwnColliders();
    }
    private void Update()
    {
        playerUIHudManager.SetNewHealthValue(currentHealth, isBoss);
        CheckHP();
    }

    public void CheckHP()
    {
        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }
        // The !isDead checks make each death branch run once: ProcessDeathEvent sets isDead before
        // its first yield, and the boss branch sets it directly.
        if (currentHealth <= 0 && !isBoss && !isDead)
        {
            StartCoroutine(ProcessDeathEvent());
        }
        if (currentHealth <= 0 && isBoss && !isDead)
        {
            // The bonus is 1000000 and is added only when btUnlocked is set. A boss revived by
            // StartRevive has isDead cleared, so a later death pays again.
            if (playerManager.btUnlocked)
            {
                playerManager.vbucksCount += 1000000;
            }
            isDead = true;
        }
    }

    /// <summary>
    /// Heals healPerTick per second for duration seconds, starting one frame later; a zero or
    /// negative duration heals nothing. Example: 10 over 3 s adds about 30.
    /// </summary>
    public IEnumerator HealOverTime(float healPerTick, float duration)
    {   
        if (duration > 0)
        {
            float timer = 0;
            yield return null;
            while(timer < duration)
            {
                timer += Time.deltaTime;
                currentHealth += healPerTick * Time.deltaTime;
                yield return null;
            }
        }
        yield return null;
    }

    public void HealHP(float heal)
    {
        currentHealth += heal;
    }

    public virtual IEnumerator ProcessDeathEvent(bool manuallySelectDeathAnimation = false)
    {
        currentHealth = 0;
        isDead = true;

        if (!manuallySelectDeathAnimation)
        {
            animatorManager.PlayTargetActionAnimation("Dead_01", true);

        }
        audioSource.clip = DeathSoundEffect;
        audioSource.Play();
       
        playerUIPopUpManager.SendYouDiedPopUp();
        float DeathDelay = 5;
        while (DeathDelay > 0)
        {
            DeathDelay -= Time.deltaTime;
            yield return null;
        }
        // SceneLoad runs as its own coroutine, so the wait after it does not delay the load.
        StartCoroutine(SceneLoad());
        yield return new WaitForSeconds(5);
    }

    /// <summary>
    /// Loads build index 1 in single mode and makes the scene named MenuLose active. It then
    /// requests unloading of indices 3 and 4, waiting for the first request to finish before
    /// starting the second.
    /// </summary>
    IEnumerator SceneLoad()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
        while (!operation.isDone)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MenuLose"));
        operation = SceneManager.UnloadSceneAsync(3);
        while (!operation.isDone)
        {
            yield return null;
        }
        operation = SceneManager.UnloadSceneAsync(4);
    }

    /// <summary>
    /// Also refills stamina through playerManager, whichever character this is called on.
    /// </summary>
    public void ReviveCharacter()
    {
        currentHealth = maxHealth;
        playerManager.currentStamina = playerManager.maxStamina;
        animatorManager.PlayTargetActionAnimation("Empty", false, true, true);
        isDead = false;
    }

    /// <summary>
    /// Gathers this object's collider and every child collider and disables collision between each
    /// pair, so a character's own colliders never collide with one another.
    /// </summary>
    protected virtual void IgnoreMyOwnColliders()
    {
        Collider characterControllerCollider = GetComponent<Collider>();
        Collider[] damageableCharacterColliders = GetComponentsInChildren<Collider>();

        List<Collider> ignoreColliders = new List<Collider>();

        foreach (var collider in damageableCharacterColliders)
        {
            ignoreColliders.Add(collider);
        }
        ignoreColliders.Add(characterControllerCollider);

        foreach (var collider1 in ignoreColliders)
        {
            foreach (var collider2 in ignoreColliders)
            {
                Physics.IgnoreCollision(collider1, collider2, true);
            }
        }
    }
    /// <summary>
    /// Each 25 damage adds 1 to the boss's per-frame XP gain, so 50 damage raises xpGain by 2 until
    /// the wheel fills or resets.
    /// </summary>
    public void ConvertDmgToXP(int damage)
    {
        bossEffectsManager.xpGain += (damage / 25f);
    }

    /// <summary>
    /// Rounds up: 10 damage gives ceil(3.85) = 4.
    /// </summary>
    public void ConvertDmgToVbucks(int damage)
    {
        playerManager.vbucksCount += Mathf.CeilToInt(damage / 2.6f);
    }

    public void ConvertDmgToLifesteal(int damage)
    {
        // Heals 18% of the damage, so 50 damage heals 9; the next CheckHP caps any excess at
        // maxHealth.
        currentHealth += (0.18f * damage);
    }

    /// <summary>
    /// Any value other than 1 clears invincibility.
    /// </summary>
    public void SetInvincible(int toggle)
    {
        if (toggle == 1)
        {
            isInvincible = true;
        }
        else
        {
            isInvincible = false;
        }
    }
}

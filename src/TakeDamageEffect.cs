/*
 * Applies one hit to a character as a per-hit copy of a damage asset. A normal hit subtracts
 * health and plays the hit sound, blood and stagger. Damage dealt to a boss is also turned into
 * rewards for the player. An invincible boss instead shows metal-clash effects, and the player's
 * character staggers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Character Effects/Instant Effects/Take Damage")]
public class TakeDamageEffect : InstantCharacterEffect
{
    public PlayerManager playerManager;
    public CharacterManager jonesyC;
    [Header("Damage")]
    public float physicalDamage;
    public float magicDamage;
    public bool manuallySelectDamageAnimation;
    public string damageAnimation;
    public AudioClip elementalDamageSoundFX;
    [Header("Direction Damage Taken From")]
    public float angleHitFrom;
    public Vector3 contactPoint;

    [Header("Animation")]
    public bool playDamageAnimation = true;

    [Header("Sound FX")]
    public bool willPlayDamageSFX = true;

    [Header("Final Damage")]
    private int finalDamageDealt; // the damage the character takes after all calculations have been made

    /// <summary>
    /// Runs on each instantiated copy, so every hit finds the scene's PlayerManager and its
    /// CharacterManager for the reward and stagger paths.
    /// </summary>
    private void Awake()
    {
        playerManager = FindObjectOfType<PlayerManager>();
        jonesyC = playerManager.GetComponent<CharacterManager>();
    }

    /// <summary>
    /// There are three outcomes. Dead targets are ignored. Targets that are not invincible take
    /// damage, sound and blood, and stagger unless they are a boss. Invincible bosses show metal
    /// clash and stagger the player's character instead. An invincible non-boss gets nothing.
    /// </summary>
    public override void ProcessEffect(CharacterManager character)
    {
        base.ProcessEffect(character);

        if (character.isDead)
        {
            return;
        }

        if(character.isInvincible == false)
        {
            CalculateDamage(character);

            PlayDamageSFX(character);

            PlayDamageVFX(character);

            if(character.isBoss == false)
            {
                PlayStagger(character);
            }
        }

        if(character.isInvincible == true && character.isBoss == true)
        {
            PlayInvincibleEffects(character);
            PlayStagger(playerManager.characterManager);
        }
    }

    /// <summary>
    /// Rounds the physical damage and never deals less than 1: 0.4 rounds to 0 and is raised to 1,
    /// while 12.6 becomes 13. Health is not clamped here.
    /// </summary>
    private void CalculateDamage(CharacterManager character)
    {
        finalDamageDealt = Mathf.RoundToInt(physicalDamage);

        if (finalDamageDealt <= 0)
        {
            finalDamageDealt = 1;
        }

        character.currentHealth -= finalDamageDealt;

        // Boss hits feed rewards. XP and Vbucks go through the boss's own conversions. Lifesteal
        // goes to jonesyC only when btUnlocked is set. When cadenceUnlocked is set, each hit adds
        // one to cadenceCount and writes the total into the fatalCount text.
        if (character.isBoss)
        {
            character.ConvertDmgToXP(finalDamageDealt);
            character.ConvertDmgToVbucks(finalDamageDealt);

            if (playerManager.btUnlocked == true)
            {
                jonesyC.ConvertDmgToLifesteal(finalDamageDealt);
            }

            if (playerManager.cadenceUnlocked == true)
            {
                playerManager.cadenceCount += 1;
                playerManager.playerUIHudManager.upgradeUI.UpdateCountText(playerManager.playerUIHudManager.upgradeUI.fatalCount, playerManager.cadenceCount);
            }
        }
    }

    private void PlayDamageVFX(CharacterManager character)
    {
        character.characterEffectsManager.PlayBloodSplatterVFX(contactPoint);
    }

    private void PlayDamageSFX(CharacterManager character)
    {
        AudioClip physicalDamageSFX = WorldSoundFX.instance.ChooseRandomSFXFromArray(WorldSoundFX.instance.physicalDamageSFX);
        character.characterEffectsManager.PlaySoundFX(physicalDamageSFX);
    }

    private void PlayInvincibleEffects(CharacterManager character)
    {
        character.characterEffectsManager.PlayMetalClashVFX(contactPoint);

        AudioClip metalDamageSFX = WorldSoundFX.instance.ChooseRandomSFXFromArray(WorldSoundFX.instance.metalDamageSFX);
        character.characterEffectsManager.PlaySoundFX(metalDamageSFX);

    }

    private void PlayStagger(CharacterManager character)
    {
        
        character.animatorManager.PlayTargetActionAnimation("Stagger", true);
        
    }

}

/*
 * Runs the boss's XP wheel. Every frame, XP grows by xpGain, the HUD bar is updated, and the
 * interval the XP falls in drives wheel animations, sounds, rewards and passive healing. xpGain is
 * raised by CharacterManager.ConvertDmgToXP and zeroed when the wheel fills or resets. Intervals
 * are compared with the previous frame's, so each wheel event fires once per crossing. The class
 * also fades the wheel material's emission in and out during revival and plays the boss's swoosh,
 * step, smash and adjust sounds.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;

public class BossEffectsManager : CharacterEffectsManager
{
    [HideInInspector] public CharacterManager characterManager;
    [HideInInspector] public AnimatorManager animatorManager;
    [HideInInspector] public PlayerUIHudManager playerUIHudManager;
    [HideInInspector] public PlayerManager playerManager;

    [SerializeField] InstantCharacterEffect effectToTest;

    [Header("Wheel Values")]
    public float currentXP; 
    public int maxXP = 360000; // (16 * 30 * 15) * 50
    public float xpIntervalSeparation; // maxXP/16 because we need 16 intervals to progress through the wheel, turning it once for every 2 of them

    public float xpGain; // xp per frame

    /// <summary>
    /// Link to wheel object for emission
    /// </summary>
    [SerializeField] public GameObject wheelObject;
    public Material wheelMaterial;



    [Header("Debug Delete Later")]
    [SerializeField] bool processEffect = false;
    [SerializeField] bool processEffect2 = false;
    [SerializeField] bool processEffect3 = false;

    [HideInInspector] public int newInterval;
    [HideInInspector] public int prevInterval;

    private void Awake()
    {
        characterManager = GetComponentInChildren<CharacterManager>();
        playerManager = FindObjectOfType<PlayerManager>();
        animatorManager = GetComponentInParent<AnimatorManager>();
        worldSoundFX = FindObjectOfType<WorldSoundFX>();
        playerUIHudManager = FindObjectOfType<PlayerUIHudManager>();
        // Sixteen intervals span maxXP, so with the default 360000 each interval covers 22500 XP;
        // dividing by 16f keeps any fraction.
        xpIntervalSeparation = maxXP / 16f;
        prevInterval = 0;
    }

    private void Start()
    {
        playerUIHudManager.SetMaxXpValue(maxXP);
        // Clamping happens only here; later growth is stopped by zeroing xpGain, not by clamping.
        currentXP = Mathf.Clamp(currentXP, 0, maxXP);
        // Renderer.material gives this renderer its own material instance, so emission changes
        // affect only this wheel.
        wheelMaterial = wheelObject.GetComponent<Renderer>().material;
    }

    private void Update()
    {
        CalcXP();
        playerUIHudManager.SetNewXpValue(currentXP);
        newInterval = CheckXPIntervals(currentXP);
        CompareXPIntervals(prevInterval, newInterval);
        // Healing grows with the square of the interval: interval 4 heals 0.0016 per frame, and
        // interval 16 heals 0.0256.
        characterManager.HealHP(0.0001f * Mathf.Pow(newInterval, 2));
        // Inspector toggles that each trigger one wheel tweak, turn or reset, and clear themselves
        // so they fire once.
        if(processEffect)
        {
            processEffect = false;
            TweakWheel();
        }
        if (processEffect2)
        {
            processEffect2 = false;
            TurnWheel();
        }
        if (processEffect3)
        {
            processEffect3 = false;
            animatorManager.PlayTargetActionAnimation("WheelReset", false, true, true);
            PlaySoundFX(worldSoundFX.WheelReset, 0.5f);
        }
        // Saving the interval after the comparison means the next frame reacts only to new
        // crossings.
        prevInterval = newInterval;
    }
    
    /// <summary>
    /// Increment XP by the current gain unless the character is dead
    /// </summary>
    public void CalcXP()
    {
        if (characterManager.isDead) 
        {
            return;
        }
        currentXP += xpGain;
    }
    
    /// <summary>
    /// Returns the wheel to its start. XP, gain and both intervals go to zero so the next frame
    /// sees no crossing, the boss loses invincibility, and the HUD shows the first wheel sprite.
    /// </summary>
    public void ResetXP()
    {
        currentXP = 0;
        xpGain = 0;
        prevInterval = 0;
        newInterval = 0;
        characterManager.isInvincible = false;
        playerUIHudManager.wheelProgress.ChangeSprite(playerUIHudManager.wheelProgress.wheelIntervals[0]);
        animatorManager.PlayTargetActionAnimation("WheelReset", false, true, true);
        PlaySoundFX(worldSoundFX.WheelReset, 0.5f);
    }
    /// <summary>
    /// Check XP Intervals to see when to spin or stop the wheel. 
    /// </summary>
    public int CheckXPIntervals(float currentXP) // called by Update to check which interval the XP is in
    {
        // CeilToInt puts 0 XP in interval 0 and any positive XP in at least interval 1. Example:
        // 22500 gives 1, 22501 gives 2, and 360000 gives 16.
        return Mathf.CeilToInt(currentXP / xpIntervalSeparation);
    }
    



    /// <summary>
    /// Odd intervals from 3 upward turn the wheel, add newInterval * 5 to vbucksCount and show
    /// sprite (n+1)/2 - 1, so interval 3 shows sprite 1 and interval 15 shows sprite 7. Even
    /// intervals only tweak the wheel, and interval 2 also restores sprite 0. Interval 1 triggers
    /// nothing.
    /// </summary>
    public void CompareXPIntervals(int prevInterval, int newInterval)
    {
        if (prevInterval == newInterval)
        {
            return;
        }
        if (newInterval % 2 == 1 && newInterval > 1)
        {
            TurnWheel();
            playerManager.vbucksCount += (newInterval * 5);
            playerUIHudManager.wheelProgress.ChangeSprite(playerUIHudManager.wheelProgress.wheelIntervals[((newInterval + 1) / 2) - 1]);
            // XP exactly at maxXP gives interval 16, which is even, so this check inside the odd
            // branch is reached only when XP passes maxXP into interval 17.
            if (currentXP >= maxXP)
            {
                characterManager.isInvincible = true;
                xpGain = 0;
            }
        }
        if (newInterval % 2 == 0) //if new interval is even
        {
            TweakWheel();
            if(newInterval == 2)
            {
                playerUIHudManager.wheelProgress.ChangeSprite(playerUIHudManager.wheelProgress.wheelIntervals[0]);
            }
        }    
    }
    
    public void TweakWheel()
    {
        animatorManager.PlayTargetActionAnimation("WheelTweak", false, true, true);
        PlaySoundFX(worldSoundFX.WheelTweak, 0.5f);
    }
    
    public void TurnWheel()
    {
        animatorManager.PlayTargetActionAnimation("WheelTurn", false, true, true);
        PlaySoundFX(worldSoundFX.WheelTurn, 0.5f);
    }

    /// <summary>
    /// Gradually raises the wheel's emission colour over the given duration
    /// </summary>
    public IEnumerator GlowWheel(float duration)
    {
        Color colour = default(Color);
        Color noEmission = new Color(0, 0, 0);
        // Red and green rise from 0 to 255 in whole-number steps while blue and alpha stay at 0;
        // halfway through the duration both are 128.
        Color fullEmission = new Color(255, 255, 0);
        float timer = 0;
        while (timer < duration)
        {
            // timer / duration can exceed 1 on the last frame, but Mathf.Lerp clamps it, so the
            // loop ends at exactly full emission.
            timer += Time.deltaTime;
            colour.r = Mathf.RoundToInt(Mathf.Lerp(noEmission.r, fullEmission.r, (timer / duration)));
            colour.g = Mathf.RoundToInt(Mathf.Lerp(noEmission.g, fullEmission.g, (timer / duration)));
            wheelMaterial.SetColor("_EmissionColor", colour);
            wheelMaterial.EnableKeyword("_EMISSION");
            yield return null;
        }
    }

    public IEnumerator DeglowWheel(float duration)
    {
        Color colour = default(Color);
        Color noEmission = new Color(0, 0, 0);
        Color fullEmission = new Color(255, 255, 0);
        float timer = 0;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Mirrors GlowWheel: red and green fall from 255 to 0 over the duration.
            colour.r = Mathf.RoundToInt(Mathf.Lerp(fullEmission.r, noEmission.r, (timer / duration)));
            colour.g = Mathf.RoundToInt(Mathf.Lerp(fullEmission.g, noEmission.g, (timer / duration)));
            wheelMaterial.SetColor("_EmissionColor", colour);
            wheelMaterial.EnableKeyword("_EMISSION");
            yield return null;
        }
    }

    public void PlayRandomSwooshSound()
    {
        AudioClip clip = WorldSoundFX.instance.ChooseRandomSFXFromArray(WorldSoundFX.instance.bossSwooshes);
        PlaySoundFX(clip, 1);
    }
    
    public void PlayRandomStepSound()
    {
        AudioClip clip = WorldSoundFX.instance.ChooseRandomSFXFromArray(WorldSoundFX.instance.bossStepsSFX);
        PlaySoundFX(clip, 0.5f);
    }
    
    public void PlaySmashSound()
    {
        PlaySoundFX(WorldSoundFX.instance.bossSmash, 0.5f);
    }
    
    public void PlayAdjust()
    {
        PlaySoundFX(WorldSoundFX.instance.bossAdjust, 0.5f);
    }
}

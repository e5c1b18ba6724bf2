/*
 * Drives the boss in the arena through the host's text commands and checks the results. Each test
 * starts in the arena, then advances frames, sets fields, fires animation events and moves the
 * player. It then checks the AI's current state class, the animator state, the last one-shot clip,
 * the wheel sprite and the player's counters. RunUntil loops one empty command at a time until a
 * condition holds.
 */
using System;
using UnityEngine;
using Xunit;

public class BossTests : ArenaTest
{
    public BossTests()
    {
        EnterArena();
    }

    static AICharacterManager AI => Get<AICharacterManager>("Boss");
    static BossEffectsManager Effects => Get<BossEffectsManager>("Boss");
    static Animator BossAnimator => Get<Animator>("Boss");
    static Transform PlayerTransform => GameObject.Find("Player").transform;
    static Transform BossTransform => GameObject.Find("Boss").transform;
    /// <summary>
    /// This is the class name of the object in the AI's currentState field, read by reflection; a
    /// null field gives null rather than throwing.
    /// </summary>
    static string State => Field(AI, "currentState")?.GetType().Name;

    /// <summary>
    /// Runs the empty host command up to 600 times, stopping as soon as the condition holds; the
    /// closing assert fails the test if it never did.
    /// </summary>
    void RunUntil(Func<bool> condition)
    {
        for (int frame = 0; frame < 600 && !condition(); frame++)
        {
            Run("");
        }
        Assert.True(condition());
    }

    [Fact]
    public void BossPursuesTakesStanceAttacksAndPivots()
    {
        Run("frames 100");
        Assert.Equal("PursueTargetState", State);
        Assert.True(BossTransform.position.z < 14);
        RunUntil(() => BossAnimator.currentState == "Boss_Smash");
        Assert.Equal("AttackState", State);
        Assert.True(AI.actionRecoveryTimer > 0);
        RunUntil(() => State == "CombatStanceState");
        // Puts the player 5 units straight behind the boss, so the target lies about 180 degrees
        // off its facing and the pivot animation is chosen.
        PlayerTransform.position = BossTransform.position - BossTransform.forward * 5;
        Run("frames 2");
        Assert.EndsWith("Turn 180", BossAnimator.currentState);
        Assert.True(AI.isPerformingAction);
        // The direction is taken once, before the event, so the two angles are measured against
        // the same target direction.
        Vector3 toPlayer = PlayerTransform.position - BossTransform.position;
        float angleBefore = Vector3.Angle(BossTransform.forward, toPlayer);
        Run("event Boss RotateTowardsTargetWhilstAttacking");
        Assert.True(Vector3.Angle(BossTransform.forward, toPlayer) < angleBefore - 10);
        Run("enter Boss Locomotion");
        Assert.False(AI.isPerformingAction);
        // The empty command gives the AI a frame to see the dead target before the state is read.
        Run("set Player CharacterManager isDead true", "");
        Assert.Equal("IdleState", State);
    }

    [Fact]
    public void NoAttackInRangeKeepsTheStance()
    {
        // With every attack needing at least 50 units, no attack qualifies, so the boss must keep
        // its stance, log the message and stay in Locomotion.
        AI.combatStance.aiCharacterAttacks.ForEach(a => a.minimumAttackDistance = 50);
        RunUntil(() => State == "CombatStanceState");
        Run("frames 20");
        Assert.Equal("CombatStanceState", State);
        Assert.Contains("bad thing happened here", Engine.log);
        Assert.Equal("Locomotion", BossAnimator.currentState);
    }

    [Fact]
    public void XpWheelTurnsOnOddIntervalsAndTweaksOnEven()
    {
        // Each field set is followed by an empty command, so the effects manager reacts before the
        // asserts read the animator, sprite, clip and counters.
        Run("set Boss BossEffectsManager currentXP 44950", "");
        Assert.Equal("WheelTweak", BossAnimator.currentState);
        Assert.Equal("Wheel0", Get<UnityEngine.UI.Image>("WheelImage").sprite.name);
        Run("set Boss CharacterManager currentHealth 400", "set Boss BossEffectsManager xpGain 100", "");
        Assert.Equal("WheelTurn", BossAnimator.currentState);
        Assert.Equal("WheelTurn", Get<AudioSource>("Boss").lastOneShot.name);
        Assert.Equal(15, Player.vbucksCount);
        Assert.Equal("Wheel1", Get<UnityEngine.UI.Image>("WheelImage").sprite.name);
        // The comparison is to 4 decimal places, so tiny float drift in the health does not fail
        // it.
        Assert.Equal(400.0009f, Boss.currentHealth, 4);
        Run("set Boss BossEffectsManager currentXP 67450", "");
        Assert.Equal("WheelTweak", BossAnimator.currentState);
        Assert.Equal(15, Player.vbucksCount);
        // Two empty commands follow here, so the reactions have two frames to settle before
        // invincibility, the zeroed xpGain, the last sprite and the extra 85 are checked.
        Run("set Boss BossEffectsManager currentXP 359950", "", "");
        Assert.True(Boss.isInvincible);
        Assert.Equal(0, Effects.xpGain);
        Assert.Equal("Wheel8", Get<UnityEngine.UI.Image>("WheelImage").sprite.name);
        Assert.Equal(15 + 85, Player.vbucksCount);
    }

    [Fact]
    public void DeadBossRevivesWhenThePlayerComesClose()
    {
        // The player stands 1.5 units behind the boss, close enough to trigger the revive once the
        // boss has fallen.
        PlayerTransform.position = BossTransform.position - BossTransform.forward * 1.5f;
        RunUntil(() => State == "CombatStanceState" || State == "AttackState");
        Run("set Boss CharacterManager currentHealth 0", "frames 3");
        Assert.Equal("DeadState", State);
        Assert.Equal("Death", BossAnimator.currentState);
        Assert.Equal("BossDeath", Get<AudioSource>("Boss").lastOneShot.name);
        Assert.Contains("AI DeadState  wheel glow 255 255 0", Run("event Boss SetHasFallenTrue", "frames 50"));
        // The material is fetched once and kept, so the later colour checks read the same instance
        // the glow coroutines change.
        Material wheel = GameObject.Find("Wheel").GetComponent<Renderer>().material;
        Run("frames 2");
        Assert.Equal(500, Boss.currentHealth);
        Assert.False(Boss.isDead);
        Assert.Equal("WheelTurn", BossAnimator.currentState);
        Run("frames 52");
        Assert.Equal("Revive", BossAnimator.currentState);
        Run("frames 150");
        Assert.Equal(0, wheel.GetColor("_EmissionColor").g);
        // A shorter deglow ends black too, whichever frame its timer passes the duration on.
        Effects.StartCoroutine(Effects.GlowWheel(0.5f));
        Run("frames 30");
        Effects.StartCoroutine(Effects.DeglowWheel(0.5f));
        Run("frames 30");
        Assert.Equal(0, wheel.GetColor("_EmissionColor").g);
        // Firing the risen event and giving it one frame moves the revived boss straight into
        // AttackState.
        Run("event Boss SetHasRisenTrue", "");
        Assert.Equal("AttackState", State);
    }

    [Fact]
    public void BossSoundEventsAndDebugToggles()
    {
        // Only the prefix of the clip name is checked, because each event may pick one of several
        // clips.
        foreach ((string function, string clip) in new[] { ("PlayRandomSwooshSound", "BossSwoosh"), ("PlayRandomStepSound", "BossStep"), ("PlaySmashSound", "BossSmash"), ("PlayAdjust", "BossAdjust") })
        {
            Run($"event Boss {function}");
            Assert.StartsWith(clip, Get<AudioSource>("Boss").lastOneShot.name);
        }
        // Each debug toggle plays the animator state and clip of the same name on the next frame
        // and clears itself back to false.
        foreach ((string toggle, string state) in new[] { ("processEffect", "WheelTweak"), ("processEffect2", "WheelTurn"), ("processEffect3", "WheelReset") })
        {
            Run($"set Boss BossEffectsManager {toggle} true", "");
            Assert.Equal(state, BossAnimator.currentState);
            Assert.Equal(state, Get<AudioSource>("Boss").lastOneShot.name);
            Assert.False((bool)Field(Effects, toggle));
        }
    }
}

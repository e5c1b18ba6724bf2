/*
 * Drives fights in the arena through text commands and checks what they do to boss and player
 * state, effects, sounds, upgrades and scene changes. xUnit builds a fresh instance for each fact,
 * so the constructor runs before every test. It enters the arena and fires LoadWeapon, which means
 * each fact starts armed with the long sword. Hit is the one swing most facts reuse. Boss health
 * stays at 500 when a hit does nothing, so each health assertion reads as damage subtracted from
 * 500.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightTests : ArenaTest
{
    public FightTests()
    {
        EnterArena();
        Run("event Player LoadWeapon");
    }

    /// <summary>
    /// Expression-bodied, so the component is looked up again on every access rather than cached.
    /// </summary>
    static CharacterManager PlayerCharacter => Get<CharacterManager>("Player");

    /// <summary>
    /// The damage collider must be enabled before the touch, or the touch reports no overlap, as
    /// the second touch in the first fact shows. Any weapon clone name can be passed, and later
    /// facts pass the BloodThirster clone.
    /// </summary>
    string Hit(string weapon = "LongSword(Clone)") => Run("event Player EnableDamageCollider", $"touch {weapon} Boss");

    [Fact]
    public void PlayerHitDamagesAndRewardsOncePerSwing()
    {
        // One swing takes 20 health (500 to 480) and sets the boss XP gain to 0.8. It also adds 8
        // vbucks. The returned text names the weapon and shows its collider off again. It lists
        // one blood effect, placed at the boss bounds point nearest the blade.
        string output = Hit();
        Assert.Equal(480, Boss.currentHealth);
        Assert.Equal(0.8f, Get<BossEffectsManager>("Boss").xpGain, 4);
        Assert.Equal(8, Player.vbucksCount);
        Vector3 contactPoint = Get<Collider>("Boss").ClosestPointOnBounds(GameObject.Find("LongSwordBlade").transform.position);
        Assert.Contains("weapon: LongSword(Clone), damage collider off\neffects: BloodSplatter 1  MetalClash 0  newest at " + contactPoint, output);
        Assert.StartsWith("PhysicalDamage", Get<AudioSource>("Boss").lastOneShot.name);
        // A second touch without a new enable is answered with no overlap, which is what holds
        // damage and rewards to once per swing.
        Assert.StartsWith("no overlap", host.Execute("touch LongSword(Clone) Boss"));
        // Each swing is enabled again first. Multiplier 2 takes 40 (480 to 440), and strength 5
        // with multiplier 1.5 takes 60 (440 to 380).
        Run("event Player EnableDamageCollider", "event Player MultiplyDamage 2", "touch LongSword(Clone) Boss");
        Assert.Equal(440, Boss.currentHealth);
        Run("set Player PlayerManager strength 5", "event Player EnableDamageCollider", "event Player MultiplyDamage 1.5", "touch LongSword(Clone) Boss");
        Assert.Equal(380, Boss.currentHealth);
        // The plain damage collider hits again after a disable that left the overlap open.
        GameObject probe = new GameObject("Probe");
        // The probe carries only a plain DamageCollider with 10 base damage, so each disable and
        // enable pair lets it land exactly one more 10-point hit: 380, 370, 360.
        probe.AddComponent<Collider>();
        probe.AddComponent<DamageCollider>().basePhysicalDamage = 10;
        Run("event Probe DisableDamageCollider", "event Probe EnableDamageCollider", "touch Probe Boss");
        Assert.Equal(370, Boss.currentHealth);
        Run("event Probe DisableDamageCollider", "event Probe EnableDamageCollider", "touch Probe Boss");
        Assert.Equal(360, Boss.currentHealth);
    }

    [Fact]
    public void InvincibleBossClashesAndStaggersThePlayer()
    {
        // Invincibility turns the hit into a clash: no damage, and a metal effect and sound
        // instead of blood. The attacker is forced into Stagger with movement switched off.
        Run("set Boss CharacterManager isInvincible true");
        Hit();
        Assert.Equal(500, Boss.currentHealth);
        Assert.NotNull(GameObject.Find("MetalClash(Clone)"));
        Assert.Null(GameObject.Find("BloodSplatter(Clone)"));
        Assert.StartsWith("MetalDamage", Get<AudioSource>("Boss").lastOneShot.name);
        Assert.Equal("Stagger", Get<Animator>("Player").currentState);
        Assert.False(Get<InputManager>("Player").canMove);
    }

    [Fact]
    public void DeadBossTakesNoDamage()
    {
        // A dead boss neither loses health nor pays out the 8 vbucks a normal hit gives.
        Run("set Boss CharacterManager isDead true");
        Hit();
        Assert.Equal(500, Boss.currentHealth);
        Assert.Equal(0, Player.vbucksCount);
    }

    [Fact]
    public void BossHitsThePlayerWhoStaysInvincibleUntilTheEvent()
    {
        // The blade hit leaves the player at 105 and starts Stagger with invincibility. The foot
        // then does nothing until the SetInvincible 0 event, after which it takes 20 (105 to 85).
        Run("event Boss EnableBladeCollider", "touch BossBlade Player");
        Assert.Equal(105, PlayerCharacter.currentHealth);
        Assert.Equal("Stagger", Get<Animator>("Player").currentState);
        Assert.True(PlayerCharacter.isInvincible);
        Assert.NotNull(GameObject.Find("BloodSplatter(Clone)"));
        Run("event Boss EnableRightFootCollider", "touch BossRightFoot Player");
        Assert.Equal(105, PlayerCharacter.currentHealth);
        Run("event Player SetInvincible 0", "event Boss EnableRightFootCollider", "touch BossRightFoot Player");
        Assert.Equal(85, PlayerCharacter.currentHealth);
        Run("event Boss EnableLeftHandCollider", "event Boss DisableLeftHandCollider");
        Assert.False(Get<Collider>("BossLeftHand").enabled);
    }

    [Fact]
    public void UpgradesRaiseStatsOnlyWhenPaidFor()
    {
        // 70 vbucks pay for one of each upgrade here and leave 0. The results are strength 2,
        // endurance 11 with max stamina 110, and vitality 3 with max health 120 and a 240-wide
        // health bar.
        Run("set Player PlayerManager vbucksCount 70", "click StrengthButton", "click EnduranceButton", "click VitalityButton");
        Assert.Equal(2, Player.strength);
        Assert.Equal(11, Player.endurance);
        Assert.Equal(110, Player.maxStamina);
        Assert.Equal(3, Player.vitality);
        Assert.Equal(120, PlayerCharacter.maxHealth);
        Assert.Equal(0, Player.vbucksCount);
        Assert.Equal("3", Get<TMP_Text>("VitalityCount").text);
        Assert.Equal(240, Get<RectTransform>("HealthBar").sizeDelta.x);
        // With the balance at 0 the same clicks change nothing. After 200 frames the tutorial text
        // is hidden and the stats group shown.
        Run("click StrengthButton", "click VitalityButton", "click EnduranceButton", "frames 200");
        Assert.Equal(2, Player.strength);
        Assert.Equal("11", Get<TMP_Text>("EnduranceCount").text);
        Assert.Equal(0, Get<CanvasGroup>("TutorialText").alpha);
        Assert.Equal(1, Get<CanvasGroup>("CharacterStatsGroup").alpha);
    }

    [Fact]
    public void FatalCadenceCountsHitsAndSpeedsTheAnimator()
    {
        // Two perk clicks from 250 leave 150, and the FatalCadence display takes the place of the
        // perk icons.
        Run("set Player PlayerManager vbucksCount 250", "click PerkButton", "click PerkButton");
        Assert.Equal(150, Player.vbucksCount);
        Assert.NotNull(GameObject.Find("FatalCadenceDisplay"));
        Assert.Null(GameObject.Find("PerksIcons"));
        Hit();
        Hit();
        // After two hits the count reads 2 and the player animator speed is 1.02.
        Run("");
        Assert.Equal("2", Get<TMP_Text>("FatalCount").text);
        Assert.Equal(1.02f, Get<Animator>("Player").speed, 4);
    }

    [Fact]
    public void WeaponUnlocksBloodThirsterThenNukeThirster()
    {
        // 499 is one short, so the click leaves the balance untouched. With 500 vbucks and 5000
        // XP, the purchase plays Swap, removes the long sword and zeroes XP. It also replaces the
        // BloodThirster icon with the NukeThirster one.
        Run("set Player PlayerManager vbucksCount 499", "click WeaponButton");
        Assert.Equal(499, Player.vbucksCount);
        Run("set Boss BossEffectsManager currentXP 5000", "set Player PlayerManager vbucksCount 500", "click WeaponButton", "");
        Assert.Equal("Swap", Get<Animator>("Player").currentState);
        Assert.Null(GameObject.Find("LongSword(Clone)"));
        Assert.Equal(0, Get<BossEffectsManager>("Boss").currentXP);
        Assert.Null(GameObject.Find("BtIcon"));
        Assert.NotNull(GameObject.Find("NtIcon"));
        Run("event Player LoadWeapon", "set Player CharacterManager currentHealth 100");
        // A BloodThirster hit heals the attacker, so health 100 becomes 107.2.
        Hit("BloodThirster(Clone)");
        Assert.Equal(107.2f, PlayerCharacter.currentHealth, 3);
        // At 30 health the boss dies to this hit. The expected balance is 1000000 plus a 16-vbuck
        // reward for each of the two BloodThirster hits.
        Run("set Boss CharacterManager currentHealth 30");
        Hit("BloodThirster(Clone)");
        Run("");
        Assert.Equal(1000000 + 16 + 16, Player.vbucksCount);
        // The next WeaponButton click buys the NukeThirster for the million, and 32 is left.
        Run("click WeaponButton", "event Player LoadWeapon");
        Assert.Null(GameObject.Find("NtIcon"));
        Assert.NotNull(GameObject.Find("NukeThirster(Clone)"));
        Assert.Equal(32, Player.vbucksCount);
    }

    [Fact]
    public void NukeLoadsTheWinMenuAlone()
    {
        // One nuke hit, two frames later, leaves the win menu as the only loaded scene and the
        // active one.
        Run("set Player PlayerManager swapNuke true", "", "event Player LoadWeapon", "touch NukeThirster(Clone) Boss", "frames 2");
        Assert.Equal(new[] { "MenuWin" }, Scenes);
        Assert.Equal("MenuWin", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayerDeathShowsYouDiedThenTheLoseMenu()
    {
        // Zero health triggers the death state, the death clip and the YouDied text. The text is
        // fully shown by 200 frames, the arena is still loaded 50 frames later, and 3 frames more
        // leave only the lose menu.
        Run("set Player CharacterManager currentHealth 0", "");
        Assert.Equal("Dead_01", Get<Animator>("Player").currentState);
        Assert.Equal("PlayerDeath", Get<AudioSource>("Player").clip.name);
        Assert.NotNull(GameObject.Find("YouDied"));
        Run("frames 200");
        Assert.Equal(1, Get<CanvasGroup>("YouDied").alpha, 3);
        Run("frames 50");
        Assert.Contains("ArenaScene", Scenes);
        Run("frames 3");
        Assert.Equal(new[] { "MenuLose" }, Scenes);
    }
}

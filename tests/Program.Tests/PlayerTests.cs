/*
 * Checks player control in the arena: movement and its animator values, sprinting, rolling,
 * attacks and potions. It also covers the camera and lock-on, the stamina rules, weapon events,
 * debug flags and the HUD timeline. Each fact gets a fresh arena from the constructor. Input is
 * simulated with axis, press, hold and release commands, and time with frames. Several facts end
 * an action with enter Player Empty, which is what gives control back.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : ArenaTest
{
    public PlayerTests()
    {
        EnterArena();
    }

    /// <summary>
    /// Expression-bodied, so the component is looked up again on each access.
    /// </summary>
    static Animator PlayerAnimator => Get<Animator>("Player");

    [Fact]
    public void MoveGoesRelativeToTheCameraAndTurnsThatWay()
    {
        // With the camera turned to 90, forward input moves the player along +x, about 2 units in
        // 50 frames with z unchanged. An input of 0.3 is reported as Vertical 0.50.
        string output = Run("set PlayerCamera PlayerCamera lookAngle 90", "axis Vertical 0.3", "frames 50");
        Vector3 position = GameObject.Find("Player").transform.position;
        Assert.InRange(position.x, 1.9f, 2.1f);
        Assert.InRange(position.z, -0.01f, 0.01f);
        Assert.Contains("facing 90  Horizontal 0.00  Vertical 0.50", output);
    }

    [Theory]
    [InlineData(0.3f, 0.5f)]
    [InlineData(0.7f, 1f)]
    [InlineData(-0.2f, -0.5f)]
    [InlineData(-0.5f, -0.5f)]
    [InlineData(-0.8f, -1f)]
    [InlineData(0f, 0f)]
    public void AnimatorValuesSnapToHalfSteps(float axis, float snapped)
    {
        // Both axes get the same input and 60 frames to settle. The cases show 0.3 and -0.2 going
        // to ±0.5, 0.7 and -0.8 to ±1, -0.5 staying put and 0 staying 0.
        Run($"axis Horizontal {axis}", $"axis Vertical {axis}", "frames 60");
        Assert.Equal(snapped, PlayerAnimator.GetFloat("Horizontal"), 2);
        Assert.Equal(snapped, PlayerAnimator.GetFloat("Vertical"), 2);
    }

    [Fact]
    public void SprintIsFasterAndPausesStaminaRegeneration()
    {
        // Holding LeftControl raises the animator value to 2 and carries the player about 21 units
        // in 150 frames, against about 2 units in 50 frames walking. Stamina holds at 50 while
        // sprinting and rises only after the release.
        Run("set Player PlayerManager currentStamina 50", "hold LeftControl", "axis Vertical 1", "frames 150");
        Assert.Equal(2, PlayerAnimator.GetFloat("Vertical"), 2);
        Assert.InRange(GameObject.Find("Player").transform.position.z, 20.5f, 21.1f);
        Assert.Equal(50, Player.currentStamina);
        Run("release LeftControl", "frames 130");
        Assert.True(Player.currentStamina > 50);
    }

    [Fact]
    public void RollLocksControlUntilTheEmptyState()
    {
        // A roll costs 10 stamina (100 to 90) and locks both moving and turning. Forward input for
        // 10 frames leaves z at 0 until the Empty state restores control.
        Run("press Space");
        PlayerLocomotion locomotion = Get<PlayerLocomotion>("Player");
        InputManager input = Get<InputManager>("Player");
        Assert.Equal("Roll", PlayerAnimator.currentState);
        Assert.True(locomotion.isRolling);
        Assert.False(input.canMove || input.canRotate);
        Assert.Equal(90, Player.currentStamina);
        Assert.StartsWith("Roll", Get<AudioSource>("Player").clip.name);
        Run("axis Vertical 1", "frames 10");
        Assert.Equal(0, GameObject.Find("Player").transform.position.z, 3);
        Run("enter Player Empty");
        Assert.True(input.canMove && input.canRotate);
        Assert.False(locomotion.isRolling || locomotion.isAttacking);
    }

    [Fact]
    public void AttacksPlayTheirStateAndSpendStamina()
    {
        // A light attack costs 15 (100 to 85). A heavy press during it is ignored, and after Empty
        // the heavy attack costs another 15, down to 70.
        Run("press Mouse0");
        CharacterManager character = Get<CharacterManager>("Player");
        Assert.Equal("Light_Attack_01", character.lastLightAttackAnimationPerformed);
        Assert.Equal("Light_Attack_01", PlayerAnimator.currentState);
        Assert.True(Get<PlayerLocomotion>("Player").isAttacking);
        Assert.Equal(85, Player.currentStamina);
        Run("press Mouse1");
        Assert.Null(character.lastHeavyAttackAnimationPerformed);
        Run("enter Player Empty", "press Mouse1");
        Assert.Equal("Heavy_Attack_01", character.lastHeavyAttackAnimationPerformed);
        Assert.Equal(70, Player.currentStamina);
    }

    [Fact]
    public void NoAttackWithoutAWeaponOrWhileRolling()
    {
        // The empty command between the flag and the press lets the flag take effect. The light
        // attack does not start with the sword unequipped, nor during a roll.
        Run("set Player PlayerManager deequipSword true", "", "press Mouse0");
        Assert.Null(Get<CharacterManager>("Player").lastLightAttackAnimationPerformed);
        Run("set Player PlayerManager equipSword true", "", "press Space", "press Mouse0");
        Assert.Null(Get<CharacterManager>("Player").lastLightAttackAnimationPerformed);
    }

    [Fact]
    public void PotionHealsOverTimeUpToMax()
    {
        // One drink takes the potion count from 10 to 9 and plays Drink and Heal. Health climbs
        // gradually, to 40–50 after 50 frames, and two more drinks stop at 130.
        Run("set Player CharacterManager currentHealth 20", "press R");
        Assert.Equal(9, Player.potionCount);
        Assert.Equal("Drink", PlayerAnimator.currentState);
        Assert.Equal("Heal", Get<AudioSource>("Player").lastOneShot.name);
        Run("frames 50");
        Assert.Equal("9", Get<TMPro.TMP_Text>("PotionCount").text);
        Assert.InRange(Get<CharacterManager>("Player").currentHealth, 40, 50);
        Run("press R", "press R", "frames 200");
        Assert.Equal(130, Get<CharacterManager>("Player").currentHealth);
        Run("event Player EnableChugJug");
        Assert.NotNull(GameObject.Find("Chugjug"));
        Run("event Player DisableChugJug");
        Assert.Null(GameObject.Find("Chugjug"));
    }

    [Fact]
    public void NoPotionLeftDoesNothing()
    {
        // With no potions, the count, health 20 and the animator state all stay as they were.
        Run("set Player PlayerManager potionCount 0", "set Player CharacterManager currentHealth 20", "press R", "frames 50");
        Assert.Equal(0, Player.potionCount);
        Assert.Equal(20, Get<CharacterManager>("Player").currentHealth);
        Assert.NotEqual("Drink", PlayerAnimator.currentState);
    }

    [Fact]
    public void CameraFollowsTurnsAndLocksOn()
    {
        Transform camera = GameObject.Find("PlayerCamera").transform;
        // Mouse X at 1 for 10 frames turns lookAngle to 20. The follow distance stays the length
        // of (0, 2, -4), about 4.47.
        Run("axis Mouse X 1", "frames 10", "axis Mouse X 0", "axis Vertical 1", "frames 20");
        Assert.Equal(20, Get<PlayerCamera>("PlayerCamera").lookAngle, 2);
        Vector3 offset = camera.position - GameObject.Find("Player").transform.position;
        Assert.Equal(new Vector3(0, 2, -4).magnitude, offset.magnitude, 2);
        // Q locks onto the boss and aims the camera within half a degree of its LockOnTransform. A
        // second Q clears both the lock and the target.
        Assert.Contains("looks at Boss", Run("axis Vertical 0", "press Q"));
        Assert.True(Player.lockedOn);
        Assert.Same(Boss, Player.currentTarget);
        Vector3 toTarget = (GameObject.Find("LockOnTransform").transform.position - camera.position).normalized;
        Assert.True(Vector3.Angle(camera.forward, toTarget) < 0.5f);
        Run("press Q");
        Assert.False(Player.lockedOn);
        Assert.Null(Player.currentTarget);
    }

    [Fact]
    public void StaminaIsFlooredAndRegeneratesAfterTheDelay()
    {
        // Stamina at -5 shows as 0. Regeneration waits about 100 frames, then adds only 2 to 8
        // points in 20 frames. A roll that is never ended by Empty holds stamina at 0 for 200
        // frames. After Empty, 600 frames refill it to 100.
        Run("set Player PlayerManager currentStamina -5", "");
        Assert.Equal(0, Get<UnityEngine.UI.Slider>("StaminaBar").value);
        Run("frames 99");
        Assert.Equal(0, Player.currentStamina);
        Run("frames 20");
        Assert.InRange(Player.currentStamina, 2, 8);
        Run("press Space", "frames 200");
        Assert.Equal(0, Player.currentStamina);
        Run("enter Player Empty", "frames 600");
        Assert.Equal(100, Player.currentStamina);
    }

    [Fact]
    public void WeaponEventsAndDebugMenu()
    {
        // ToggleWeaponLoading alternates: the first call loads the long sword and the second
        // removes it.
        Run("event Player ToggleWeaponLoading");
        Assert.NotNull(GameObject.Find("LongSword(Clone)"));
        Run("event Player ToggleWeaponLoading", "");
        Assert.Null(GameObject.Find("LongSword(Clone)"));
        // respawnCharacter restores health to 130 and stamina to 100. deequipSword plays Equip.
        // swapSword and swapNuke each need a LoadWeapon event before the new blade appears.
        Run("set Player CharacterManager currentHealth 10", "set Player PlayerManager currentStamina 3", "set Player PlayerManager respawnCharacter true", "");
        Assert.Equal(130, Get<CharacterManager>("Player").currentHealth);
        Assert.Equal(100, Player.currentStamina);
        Run("set Player PlayerManager deequipSword true", "");
        Assert.False(Player.weaponEquipped);
        Assert.Equal("Equip", PlayerAnimator.currentState);
        Run("set Player PlayerManager swapSword true", "", "event Player LoadWeapon");
        Assert.True(Player.weaponEquipped);
        Assert.NotNull(GameObject.Find("BloodThirster(Clone)"));
        Run("set Player PlayerManager swapNuke true", "", "event Player LoadWeapon");
        Assert.Equal("Swap", PlayerAnimator.currentState);
        Assert.Null(GameObject.Find("BloodThirster(Clone)"));
        Assert.NotNull(GameObject.Find("NukeThirster(Clone)"));
    }

    [Fact]
    public void HudBarsCountsAndOpening()
    {
        // HUD timeline from arena entry. The health bar is 260 wide at this point, and the
        // tutorial is shown by frame 995. 300 frames later the boss text and tutorial are hidden
        // and the stats shown. 700 frames after that, the upgrade labels are replaced by icons.
        Run("set Player CharacterManager currentHealth 100", "");
        Assert.Equal(100, Get<UnityEngine.UI.Slider>("HealthBar").value);
        Assert.Equal(260, Get<RectTransform>("HealthBar").sizeDelta.x);
        Assert.Equal("0", Get<TMPro.TMP_Text>("VbucksCount").text);
        Run("frames 995");
        Assert.Equal(1, Get<CanvasGroup>("TutorialText").alpha);
        Run("frames 300");
        Assert.Equal(0, Get<CanvasGroup>("BossLongText").alpha);
        Assert.Equal(0, Get<CanvasGroup>("TutorialText").alpha);
        Assert.Equal(new Vector3(-643, -15.9f, 0), GameObject.Find("BossShortText").transform.localPosition);
        Assert.Equal(1, Get<CanvasGroup>("CharacterStatsGroup").alpha, 3);
        Assert.Equal(1, Get<CanvasGroup>("UpgradeLabels").alpha, 3);
        Run("frames 700");
        Assert.Equal(0, Get<CanvasGroup>("UpgradeLabels").alpha);
        Assert.Equal(1, Get<CanvasGroup>("UpgradeIcons").alpha, 3);
    }
}

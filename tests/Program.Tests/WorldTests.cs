/*
 * Checks arena-wide behavior: the song cycle and player sound events, gravity on an airborne
 * player, and a weapon asset's damage applied to the melee collider.
 */
using UnityEngine;
using Xunit;

public class WorldTests : ArenaTest
{
    public WorldTests()
    {
        EnterArena();
    }

    [Fact]
    public void SongsPlayInOrderAndStartOver()
    {
        // Song1 gives way to Song2 after 151 frames and each later song after 101. Song3 is
        // followed by Song1 again.
        AudioSource songs = Get<WorldSoundFX>("World").worldSongSource;
        Assert.Equal("Song1", songs.clip.name);
        Run("frames 151");
        Assert.Equal("Song2", songs.clip.name);
        Run("frames 101");
        Assert.Equal("Song3", songs.clip.name);
        Run("frames 101");
        Assert.Equal("Song1", songs.clip.name);
        Assert.True(songs.isPlaying);
        Run("event Player PlayRandomSwordSound");
        Assert.StartsWith("SwordSwing", Get<AudioSource>("Player").lastOneShot.name);
        Run("event Player PlayRollSoundFX");
        Assert.Contains(Get<AudioSource>("Player").clip.name, new[] { "Roll1", "Roll2" });
    }

    [Fact]
    public void AirborneBodyFallsFastAndGroundedBodyIsPressedDown()
    {
        Assert.Contains("at (0.00, 50.00, 0.00)", Run("set Player Transform position 0,50,0"));
        // The first step still counts as grounded; the body leaves the floor at its physics step.
        Run("frames 2");
        // The expected fall speed is -400 × 9.81 × 0.02 = -78.48, checked to one decimal. Within
        // 12 more frames the player stands at the origin in Equip.
        Assert.Equal(-400 * 9.81f * 0.02f, Get<Rigidbody>("Player").velocity.y, 1);
        Assert.Contains("Player: Equip at (0.00, 0.00, 0.00)", Run("frames 12"));
        Transform player = GameObject.Find("Player").transform;
        // The grounded flag is read through the Field helper rather than as a member.
        Assert.True((bool)Field(Get<GravityAirborneToggle>("Player"), "isGrounded"));
        Run("frames 10");
        // Once grounded, 10 frames leave the player exactly on the floor and at rest.
        Assert.Equal(0, player.position.y);
        Assert.Equal(0, Get<Rigidbody>("Player").velocity.y);
    }

    [Fact]
    public void WeaponAssetDamageGoesOntoItsMeleeCollider()
    {
        // With the BloodThirsterItem damage applied, the long sword takes 40 from the boss (500 to
        // 460). An unknown asset name is answered with an error line.
        Run("event Player LoadWeapon", "event LongSword(Clone) SetWeaponDamage BloodThirsterItem", "event Player EnableDamageCollider", "touch LongSword(Clone) Boss");
        Assert.Equal(460, Get<CharacterManager>("Boss").currentHealth);
        Assert.StartsWith("wrong value: no asset Nothing", host.Execute("event LongSword(Clone) SetWeaponDamage Nothing"));
    }
}

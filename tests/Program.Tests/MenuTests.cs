/*
 * Checks the main, lose and win menus through their StartButton, and each case ends with the arena
 * and its surroundings loaded and the arena active. These facts do not enter the arena first, so
 * they begin from the menus. The last fact checks that the command host answers bad input and
 * keeps working.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : ArenaTest
{
    [Fact]
    public void StartButtonLoadsTheArenaFromTheMainMenu()
    {
        // The click disables the button at once and starts the wheel sound, and the scene change
        // shows after 3 frames.
        Run("click StartButton");
        Assert.False(Get<Button>("StartButton").enabled);
        Assert.Equal("WheelTurn", Get<AudioSource>("StartButton").clip.name);
        Assert.True(Get<AudioSource>("StartButton").isPlaying);
        Run("frames 3");
        Assert.Equal(new[] { "ArenaScene", "ArenaSurroundings" }, Scenes);
        Assert.Equal("ArenaScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoseMenuPlaysTheWheelAndRestarts()
    {
        // Scene index 1 is the lose menu here, and its StartButton plays the wheel on the second
        // audio source.
        SceneManager.LoadScene(1);
        Run("");
        Assert.Equal("WheelTurn", Get<MenuButton>("StartButton").audioSource2.clip.name);
        Assert.True(Get<MenuButton>("StartButton").audioSource2.isPlaying);
        Run("click StartButton", "frames 3");
        Assert.Equal(new[] { "ArenaScene", "ArenaSurroundings" }, Scenes);
    }

    [Fact]
    public void WinMenuPlaysWhineThenBattleBusAndFadesTheWhiteCover()
    {
        // Index 2 is the win menu. Whine plays first, and BattleBus follows on the second source
        // after 101 frames. The white cover then goes from 1 through 0.5 to 0 over the next 410
        // frames.
        SceneManager.LoadScene(2);
        Run("");
        MenuButton menu = Get<MenuButton>("StartButton");
        Assert.Equal("Whine", menu.audioSource.clip.name);
        Assert.False(menu.audioSource2.isPlaying);
        Run("frames 101");
        Assert.Equal("BattleBus", menu.audioSource2.clip.name);
        Assert.Equal(1, menu.whiteCover.alpha);
        Assert.Contains("showing: WhiteCover 0.5", Run("frames 200"));
        Run("frames 210");
        Assert.Equal(0, menu.whiteCover.alpha, 3);
        Run("click StartButton", "frames 3");
        Assert.Equal(new[] { "ArenaScene", "ArenaSurroundings" }, Scenes);
    }

    [Fact]
    public void HostAnswersAWrongCommandWithOneLineAndGoesOn()
    {
        // Each bad command gets a single error line, and the host still carries out the valid
        // commands that follow.
        Assert.StartsWith("unknown command: dance", host.Execute("dance"));
        Assert.StartsWith("wrong value: no object Nobody", host.Execute("click Nobody"));
        Assert.StartsWith("wrong value", host.Execute("frames many"));
        Run("click StartButton", "frames 3");
        Assert.Contains("ArenaScene (active)", host.Execute("show"));
    }
}

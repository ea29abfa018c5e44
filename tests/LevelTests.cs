/*
 * Opens levels through Game.Open and checks the built board, the refusal of a locked level and the
 * win that leads from Level1 to Level2.
 */
using System.IO;
using MadLevelManager;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void OpeningALevelBuildsItsBoard()
    {
        Game.Open("Level1");

        Assert.Equal("Right", Game.Tag(0, 0));
        Assert.Equal("Right", Game.Tag(0, 1));
        Assert.Null(Game.Tag(1, 0));
        Assert.Null(Game.Tag(1, 1));
    }

    [Fact]
    public void ALockedLevelGoesBackToMainMenu()
    {
        Game.Open("Level2");
        // The extra frame lets the locked level's return to MainMenu happen; Slide then holds no
        // board.
        Engine.Frame();

        Assert.Equal("MainMenu", MadLevel.currentLevelName);
        Assert.Null(Slide.instance.board);
    }

    [Fact]
    public void WinningLevel1OpensLevel2()
    {
        StringWriter log = Game.Open("Level1");
        Game.Tap(0, 1);
        // Saved before the win, the board is still cleared from the profile once Level2 opens.
        Slide.instance.Save();
        Engine.Run(1);

        Assert.Contains("Level Completed!", log.ToString());
        Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.x > 0);

        Engine.Run(3);

        Assert.Equal("Level2", MadLevel.currentLevelName);
        Assert.Equal("True", MadLevelProfile.GetLevelString("Level1", "completed"));
        Assert.False(MadLevelProfile.IsLocked("Level2"));
        Assert.Equal("", MadLevelProfile.GetLevelString("Level1", "leveldata"));
    }
}

/*
 * Follows the game across scenes: the GameControllerScript object kept between loads and the
 * profile it loads, resetting progress, the Player reaching begin, end and bottom, and
 * LevelControl moving through a level group. Each scene change is followed by Engine.Frame or
 * Engine.Run before the result is read.
 */
using System.IO;
using MadLevelManager;
using UnityEngine;
using Xunit;

public class FlowTests
{
    // A new start of the program: the kept profile object goes, and MainMenu opens.
    static void Restart()
    {
        // Clearing the static as well makes the next MainMenu load set up a fresh profile object,
        // as on a cold start.
        UnityEngine.Object.Destroy(GameControllerScript.profile.gameObject);
        GameControllerScript.profile = null;
        MadLevel.LoadLevelByName("MainMenu");
        Engine.Frame();
    }

    [Fact]
    public void StartKeepsOneProfileObjectThatLoadsTheProfile()
    {
        StringWriter log = Game.Open("Level1");
        // The saved profile loads on the restart with no error logged.
        GameControllerScript.profile.Save();
        Restart();
        Assert.DoesNotContain("Error", log.ToString());
        // A LevelData stored under the profile key makes the next load fail with an
        // InvalidCastException, which shows in the log still captured since Game.Open.
        MadLevelProfile.SetProfileString("profile", Serializer.SerializeObject(new LevelData(1, 1)));
        Restart();
        Assert.Contains("InvalidCastException", log.ToString());

        GameControllerScript first = GameControllerScript.profile;
        // Loading MainMenu again while the profile object exists adds no second GameController:
        // with the first inactive, Find returns null.
        MadLevel.LoadLevelByName("MainMenu");
        Engine.Run(0.1f);
        first.gameObject.SetActive(false);
        Assert.Null(GameObject.Find("GameController"));
        first.gameObject.SetActive(true);
        MadLevel.LoadLevelByName("Level1");
        Engine.Frame();
        Assert.Same(first, GameObject.Find("GameController").GetComponent<GameControllerScript>());
    }

    [Fact]
    public void ResetAndPlayForgetsProgress()
    {
        Game.Open("Level2", "Level2");
        Game.Tap(0, 0);
        Slide.instance.Save();
        // ResetAndPlay locks Level2 again, drops its saved board and starts at Level1.
        GameControllerScript.profile.ResetAndPlay();
        Engine.Frame();
        Assert.True(MadLevelProfile.IsLocked("Level2"));
        Assert.Equal("", MadLevelProfile.GetLevelString("Level2", "leveldata"));
        Assert.Equal("Level1", MadLevel.currentLevelName);
    }

    [Fact]
    public void CharacterRunsFromLeftblockAndStopsAtBeginOnce()
    {
        Game.Open("Level5", "Level5");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Engine.Run(1);
        // After a second the player has passed -2 * BLOCKSIZE and stands still.
        Assert.True(player.transform.position.x > -2 * Constants.BLOCKSIZE);
        Assert.Equal(0, player.GetComponent<Rigidbody2D>().velocity.x);

        // begin is gone, so the run goes on to end: Level6 opens up, and group 1 ends in MainMenu.
        player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = GameObject.Find("leftblock") });
        Engine.Run(3);
        Assert.Equal("MainMenu", MadLevel.currentLevelName);
        Assert.False(MadLevelProfile.IsLocked("Level6"));

        Game.Open("Level1");
        // Setting levelCompleted directly is enough to start the player running right.
        Slide.instance.levelCompleted = true;
        Engine.Run(1);
        Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void CharacterTriggersEndAndBottom()
    {
        Game.Open("Level9", "Level9");
        GameObject.FindGameObjectWithTag("Player").SendMessage("OnTriggerEnter2D", GameObject.Find("end").GetComponent<Collider2D>());
        Engine.Frame();
        Assert.Equal("MainMenu", MadLevel.currentLevelName);
        Assert.Equal("True", MadLevelProfile.GetLevelString("Level9", "completed"));

        Game.Open("Level1");
        Game.Tap(0, 0);
        Slide.instance.Save();
        // Touching bottom reloads the level: the saved tap is dropped and moves is 0.
        GameObject.FindGameObjectWithTag("Player").SendMessage("OnTriggerEnter2D", GameObject.Find("bottom").GetComponent<Collider2D>());
        Engine.Frame();
        Assert.Equal("Right", Game.Tag(0, 0));
        Assert.Equal(0, Slide.instance.levelData.moves);
    }

    [Fact]
    public void NavigationStaysInTheGroup()
    {
        // Level2 and Level3 are unlocked, so NextLevel and PreviousLevel move between them.
        Game.Open("Level2", "Level2", "Level3");
        LevelControl.NextLevel();
        Engine.Frame();
        Assert.Equal("Level3", MadLevel.currentLevelName);
        LevelControl.PreviousLevel();
        Engine.Frame();
        Assert.Equal("Level2", MadLevel.currentLevelName);
        Slide before = Slide.instance;
        LevelControl.ReloadLevel();
        Engine.Frame();
        Assert.NotSame(before, Slide.instance);

        Game.Open("Level5", "Level5");
        // From Level5, the last of its group, NextLevel goes to MainMenu.
        LevelControl.NextLevel();
        Engine.Frame();
        Assert.Equal("MainMenu", MadLevel.currentLevelName);

        Game.Open("Level1");
        // PreviousLevel from Level1 also goes to MainMenu.
        LevelControl.PreviousLevel();
        Engine.Frame();
        Assert.Equal("MainMenu", MadLevel.currentLevelName);
    }
}

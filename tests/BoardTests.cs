/*
 * Drives levels through the Game helper and checks the board held by Slide.instance after taps,
 * direct calls on Slide and time advanced with Engine.Run or Engine.Frame. Each test opens its
 * level with Game.Open, which resets the profile first, so saved boards from earlier tests are not
 * resumed.
 */
using MadLevelManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BoardTests
{
    [Fact]
    public void TutorialOpensOnTheFirstVisitOnly()
    {
        // Panels 5 and 6 of the TutorialCanvas are the only active children when Level1 opens.
        Game.Open("Level1");
        Assert.Equal(new[] { 5, 6 }, Game.OpenPanels());

        Game.Tap(0, 0);
        Slide.instance.Restart();
        Engine.Run(1);
        Assert.Empty(Game.OpenPanels());

        // Game.Open reset the profile, so this counts as a first visit again and the same panels
        // show.
        Game.Open("Level1");
        Assert.Equal(new[] { 5, 6 }, Game.OpenPanels());
    }

    [Fact]
    public void TapsMoveBlocksByTheirTags()
    {
        Game.Open("Level2", "Level2");
        Game.Tap(0, 0);
        Engine.Run(1);
        Game.Tap(2, 1);
        Engine.Run(1);
        Assert.Equal("Right", Game.Tag(1, 0));
        Assert.Equal("Left", Game.Tag(1, 1));

        // The edge blocks it: nothing moves, and the tap still counts.
        Game.Tap(2, 0);
        Assert.Equal("Right", Game.Tag(2, 0));
        // Three taps were made, the blocked one included, so moves reads 3.
        Assert.Equal(3, Slide.instance.levelData.moves);

        Game.Open("Level3", "Level3");
        Game.Tap(0, 1);
        Assert.Equal("RightSuper", Game.Tag(1, 1));
        Assert.Equal("Right", Game.Tag(2, 1));

        Game.Open("Level5", "Level5");
        Game.Tap(0, 1);
        Assert.Equal("RightJump", Game.Tag(1, 2));
    }

    [Fact]
    public void TapsWaitForMovesAndIgnoreTheUI()
    {
        Game.Open("Level1");
        EventSystem.pointerOverUI = true;
        Game.Tap(0, 1);
        EventSystem.pointerOverUI = false;
        Assert.Equal(0, Slide.instance.levelData.moves);

        // The second tap comes before any time has passed, so it is dropped: moves stays 1 and (0,
        // 0) keeps its block.
        Game.Tap(0, 1);
        Game.Tap(0, 0);
        Assert.Equal(1, Slide.instance.levelData.moves);
        Assert.Equal("Right", Game.Tag(0, 0));
    }

    [Fact]
    public void BlocksFallCarryAndSettle()
    {
        Game.Open("Level1");
        Game.Tap(0, 1);
        Engine.Run(1);
        Assert.Equal("Right", Game.Tag(1, 0));

        // Tapping (0, 0) also empties (0, 1), and (1, 1) holds a Right block before any frame
        // runs.
        Game.Open("Level1");
        Game.Tap(0, 0);
        Assert.Equal("Right", Game.Tag(1, 1));
        Assert.Null(Game.Tag(0, 1));

        // A floating Left at (1, 1) stops the carried block, which then settles in its column.
        LevelData data = new LevelData(2, 2);
        data.board[0, 0] = new Block(0, 0) { tag = "Right" };
        data.board[0, 1] = new Block(0, 1) { tag = "Right" };
        data.board[1, 1] = new Block(1, 1) { tag = "Left" };
        // The hand-built board is stored as Level1's saved level data, so the reload resumes it
        // instead of the layout.
        MadLevelProfile.SetLevelString("Level1", "leveldata", Serializer.SerializeObject(data));
        LevelControl.ReloadLevel();
        Engine.Frame();
        Game.Tap(0, 0);
        Engine.Run(1);
        Assert.Equal("Right", Game.Tag(0, 0));
        Assert.Null(Game.Tag(0, 1));
    }

    [Fact]
    public void BombExplodesWithTheBlocksJoinedToIt()
    {
        Game.Open("Level7", "Level7");
        Game.Tap(2, 0);
        MonoBlock bomb = Slide.instance.board[0, 0];
        Engine.Run(1);
        // After one second the bomb's counter shows 6.
        Assert.Equal("6", bomb.GetComponentInChildren<TextMesh>().text);

        // Saving first shows that the explosion clears the saved level data.
        Slide.instance.Save();
        Engine.Run(6.5f);
        Assert.Null(Game.Tag(0, 0));
        Assert.Null(Game.Tag(1, 0));
        Assert.Equal("Right", Game.Tag(3, 0));
        Assert.NotNull(GameObject.Find("ShatterBomb(Clone)"));
        Assert.NotNull(GameObject.Find("ShatterLeftSuper(Clone)"));
        Assert.Equal("", MadLevelProfile.GetLevelString("Level7", "leveldata"));
    }

    [Fact]
    public void NoBlockThatCanMoveShowsTryAgain()
    {
        Game.Open("Level1");
        Game.Tap(0, 0);
        Engine.Run(1);
        Assert.True(Slide.instance.msgTryAgain.activeSelf);
    }

    [Fact]
    public void RestartReloadsOnlyAfterAMove()
    {
        Game.Open("Level1");
        Slide first = Slide.instance;
        // Restart with no move made leaves the same Slide in place.
        first.Restart();
        Engine.Run(1);
        Assert.Same(first, Slide.instance);

        Game.Tap(0, 0);
        // The tapped board is saved, yet the reload shows the layout's board with 0 moves, so
        // Restart does not resume it.
        first.Save();
        first.Restart();
        Engine.Run(1);
        Assert.False(first.msgTryAgain.activeSelf);
        Assert.NotSame(first, Slide.instance);
        Assert.Equal("Right", Game.Tag(0, 0));
        Assert.Equal(0, Slide.instance.levelData.moves);
    }

    [Fact]
    public void SavedBoardIsResumed()
    {
        Game.Open("Level1");
        Game.Tap(0, 0);
        Slide.instance.Save();
        // The reload resumes the saved board, though no time ran after the tap.
        LevelControl.ReloadLevel();
        Engine.Frame();
        Assert.Null(Game.Tag(0, 0));
        Assert.Equal("Right", Game.Tag(1, 1));
        Assert.Equal(1, Slide.instance.levelData.moves);
    }

    [Fact]
    public void BoardCallsDeleteDestroyAndSettle()
    {
        Game.Open("Level1");
        // deleteRow(0) clears (0, 0) at once; decreaseColumns then brings the block at (0, 1) down
        // within a second.
        Slide.instance.deleteRow(0);
        Assert.Null(Game.Tag(0, 0));
        Slide.instance.decreaseColumns();
        Engine.Run(1);
        Assert.Equal("Right", Game.Tag(0, 0));
        Assert.Null(Game.Tag(0, 1));

        Game.Open("Level1");
        Slide.instance.DestroyBoardObjects();
        // Destroyed objects only go at the end of a frame, so one runs before the Find.
        Engine.Frame();
        Assert.Null(Game.Tag(0, 0));
        Assert.Null(GameObject.Find("RightBlock(Clone)"));
    }
}

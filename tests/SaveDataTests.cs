/*
 * Checks Serializer's round trip of LevelData, the exceptions it throws on input that is not a
 * LevelData save, and that MadLevelProfile values outlive a switch to a new MadLevelFileBackend.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MadLevelManager;
using Xunit;

public class SaveDataTests
{
    [Serializable]
    public class Foreign
    {
    }

    [Fact]
    public void LevelDataComesBackWhole()
    {
        LevelData data = new LevelData(2, 2) { moves = 5 };
        data.board[1, 0] = new Block(1, 0) { tag = "Bomb" };
        data.movesHistory.Add(3);
        data.buttonsClicked = new List<int> { 4 };

        // The null cell (0, 0), the Block's own coordinates and both lists survive the round trip.
        LevelData back = Serializer.DeserializeObject<LevelData>(Serializer.SerializeObject(data));

        Assert.Equal(5, back.moves);
        Assert.Equal("Bomb", back.board[1, 0].tag);
        Assert.Equal(1, back.board[1, 0].x);
        Assert.Null(back.board[0, 0]);
        Assert.Equal(new[] { 3 }, back.movesHistory);
        Assert.Equal(new[] { 4 }, back.buttonsClicked);
    }

    [Fact]
    public void RefusesWhatIsNotASave()
    {
        // An unrelated serializable class is refused with SerializationException, malformed text
        // throws FormatException, and a LevelData read as a Block fails the cast.
        Assert.Throws<SerializationException>(() => Serializer.DeserializeObject<object>(Serializer.SerializeObject(new Foreign())));
        Assert.Throws<FormatException>(() => Serializer.DeserializeObject<LevelData>("not base64!"));
        Assert.Throws<InvalidCastException>(() => Serializer.DeserializeObject<Block>(Serializer.SerializeObject(new LevelData(1, 1))));
    }

    [Fact]
    public void ProfileSurvivesARestart()
    {
        MadLevelProfile.Reset();
        MadLevelProfile.SetLevelString("Level3", "leveldata", "board");
        MadLevelProfile.SetLocked("Level4", false);
        MadLevelProfile.SetProfileString("profile", "stored");

        // A fresh file backend reads back what was set before, while Level5, never unlocked, stays
        // locked.
        MadLevelProfile.backend = new MadLevelFileBackend();

        Assert.Equal("board", MadLevelProfile.GetLevelString("Level3", "leveldata"));
        Assert.False(MadLevelProfile.IsLocked("Level4"));
        Assert.True(MadLevelProfile.IsLocked("Level5"));
        Assert.Equal("stored", MadLevelProfile.GetProfileString("profile"));
    }
}

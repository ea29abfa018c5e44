using System;
using System.IO;
using System.Linq;
using MadLevelManager;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the start's own scene layouts, as the player does.
/// </summary>
static class Game
{
    static Game()
    {
        Layouts.Register();
    }

    /// <summary>
    /// Forgets all progress, unlocks the given levels, goes to MainMenu and opens the level from
    /// there. Returns what the game logs from then on.
    /// </summary>
    public static StringWriter Open(string level, params string[] unlocked)
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        MadLevelProfile.Reset();
        foreach (string name in unlocked)
        {
            MadLevelProfile.SetLocked(name, false);
        }
        MadLevel.LoadLevelByName("MainMenu");
        Engine.Frame();
        GameObject.Find("LevelControl").GetComponent<LevelControl>().LoadLevelByName(level);
        Engine.Frame();
        return log;
    }

    public static void Tap(int x, int y)
    {
        Slide.instance.board[x, y].GetComponent<TapGesture>().Tap();
    }

    public static string Tag(int x, int y)
    {
        return Slide.instance.board[x, y]?.block.tag;
    }

    public static int[] OpenPanels()
    {
        Transform canvas = GameObject.Find("TutorialCanvas").transform;
        return Enumerable.Range(0, 7).Where(i => canvas.GetChild(i).gameObject.activeSelf).ToArray();
    }
}

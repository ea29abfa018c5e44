// The start: does Unity's part and no more. It opens MainMenu, then reads one command a line, runs
// what the UI button or touch would, lets one second of game time pass and prints the view.
using System;
using System.Globalization;
using System.Linq;
using MadLevelManager;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Layouts.Register();
        MadLevel.LoadLevelByName("MainMenu");
        // The MainMenu load only queues the scene; this one frame carries it out at its end, so
        // Show prints MainMenu and not an empty scene name.
        Engine.Frame();
        Show();
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            // With empty entries removed, a blank line gives no words, and words[0] then throws
            // IndexOutOfRangeException, which the catch below reports as an unknown command.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Every command but wait advances one second, which Engine.Run turns into 50 frames of
            // 0.02 seconds.
            float seconds = 1;
            try
            {
                switch (words[0])
                {
                    case "play":
                        GameObject.Find("LevelControl").GetComponent<LevelControl>().LoadLevelByName(words[1]);
                        break;
                    case "tap":
                        int x = int.Parse(words[1]);
                        int y = int.Parse(words[2]);
                        // InLevel is checked first so Slide.instance is not read outside a level,
                        // and the bounds check comes before the board is indexed.
                        if (!InLevel() || !Slide.instance.isPositionOnBoard(x, y) || Slide.instance.board[x, y] == null)
                        {
                            Console.WriteLine("There is no block at " + x + " " + y);
                            // A refused tap goes to the next line, so no time passes and no view
                            // is printed.
                            continue;
                        }
                        Slide.instance.board[x, y].GetComponent<TapGesture>().Tap();
                        break;
                    case "wait":
                        // InvariantCulture makes "wait 0.5" mean half a second on any locale,
                        // which runs 25 frames.
                        seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                        break;
                    case "restart":
                        Slide.instance.Restart();
                        break;
                    case "save":
                        Slide.instance.Save();
                        break;
                    case "next":
                        LevelControl.NextLevel();
                        break;
                    case "prev":
                        LevelControl.PreviousLevel();
                        break;
                    case "reload":
                        LevelControl.ReloadLevel();
                        break;
                    case "menu":
                        GameObject.Find("LevelControl").GetComponent<LevelControl>().LoadLevelByName("MainMenu");
                        break;
                    case "reset":
                        GameControllerScript.profile.ResetAndPlay();
                        break;
                    default:
                        // An unknown word is thrown as FormatException so that it takes the same
                        // unknown-command path as a bad number.
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Only format and index errors land here, so play or tap without enough arguments
                // is reported too; any other exception leaves Main.
                Console.WriteLine("Unknown command: " + line);
                continue;
            }
            Engine.Run(seconds);
            Show();
        }
    }

    static bool InLevel()
    {
        // Looks for an active object named Slide in the current scene before reading the static
        // Slide.instance and its board.
        return GameObject.Find("Slide") != null && Slide.instance.board != null;
    }

    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        if (!InLevel())
        {
            return;
        }
        Slide slide = Slide.instance;
        // Rows are printed from the top, so the highest y comes first and y = 0 is the last line.
        for (int y = slide.levelData.boardHeight - 1; y >= 0; y--)
        {
            Console.WriteLine(string.Concat(Enumerable.Range(0, slide.levelData.boardWidth).Select(x => Code(slide.board[x, y]))));
        }
        Transform canvas = GameObject.Find("TutorialCanvas").transform;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Console.WriteLine("moves " + slide.levelData.moves + (slide.msgTryAgain.activeSelf ? ", try again" : ""));
        // Lists the indices, 0 to 6, of the active panels among the seven children that Layouts
        // puts under TutorialCanvas.
        Console.WriteLine("tutorial panels open: " + string.Join(" ", Enumerable.Range(0, 7).Where(i => canvas.GetChild(i).gameObject.activeSelf)));
        Console.WriteLine("character at x " + player.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture)
            + (player.GetComponent<Rigidbody2D>().velocity.x > 0 ? ", running" : ", standing"));
    }

    // A short code per tag: its capital letters, so Left is "L" and RightSuper "RS".
    static string Code(MonoBlock block)
    {
        // PadRight gives a one-letter code a trailing space, so each cell is two characters wide
        // like the empty cell; a longer code is not cut.
        return block == null ? ". " : new string(block.block.tag.Where(char.IsUpper).ToArray()).PadRight(2);
    }
}

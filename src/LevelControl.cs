/*
 * Static helpers for scene navigation and for clearing a level's saved board string. Moving to the
 * next or previous level falls back to the MainMenu scene when there is nowhere further to go.
 */
using UnityEngine;
using MadLevelManager;

public class LevelControl : MonoBehaviour
{
    public static void ReloadLevel()
    {
        MadLevel.ReloadCurrent();
    }
    public void LoadLevelByName(string name)
    {
        MadLevel.LoadLevelByName(name);
    }

    public static void NextLevel()
    {
        if (MadLevel.HasNextInGroup())
        {
            MadLevel.LoadNext(MadLevel.Type.Level);
        }
        else
        {
            MadLevel.LoadLevelByName("MainMenu");
        }
    }

    public static void PreviousLevel()
    {
        if (MadLevel.HasPrevious(MadLevel.Type.Level))
        {
            MadLevel.LoadPrevious(MadLevel.Type.Level);
        }
        else
        {
            MadLevel.LoadLevelByName("MainMenu");
        }
    }

    public static void ClearLevelData(string levelName)
    {
        // An empty string means no saved state; Slide treats an empty leveldata string as a fresh
        // start.
        MadLevelProfile.SetLevelString(levelName, "leveldata", string.Empty);
    }


}

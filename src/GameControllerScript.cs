/*
 * Keeps one profile controller alive across scene loads. It wraps the level manager's profile to
 * reset progress, start the first level, and store or read a serialized ProfileData under the
 * profile key.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;

[Serializable]
class ProfileData
{
}

public class GameControllerScript : MonoBehaviour
{
    public static GameControllerScript profile;

    void Awake()
    {
        // The first instance survives scene changes and loads the profile, and any later copy
        // destroys itself so only one remains.
        if (profile == null)
        {
            DontDestroyOnLoad(gameObject);
            profile = this;
            Load();
        }
        else if (profile != this)
        {
            Destroy(gameObject);
        }
    }

    public void ResetAndPlay()
    {
        MadLevelManager.MadLevelProfile.Reset();
        StartGame();
    }

    void StartGame()
    {
        MadLevelManager.MadLevel.LoadLevelByName("Level1");
    }

    public void Save()
    {
        ProfileData profileData = new ProfileData();

        MadLevelManager.MadLevelProfile.SetProfileString("profile", Serializer.SerializeObject(profileData));
    }

    public void Load()
    {
        string profileString = MadLevelManager.MadLevelProfile.GetProfileString("profile");

        if (profileString.Length > 0)
        {
            Serializer.DeserializeObject<ProfileData>(profileString);
        }
    }
}

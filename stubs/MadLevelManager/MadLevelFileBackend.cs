// The profile backend that the MadLevelProfile replacement creates: one file per profile under
// Application.persistentDataPath, written at once on every save.
using System.IO;
using UnityEngine;

namespace MadLevelManager
{
    public class MadLevelFileBackend : IMadLevelProfileBackend
    {
        string folder;

        public void Start()
        {
            folder = Application.persistentDataPath;
        }

        string PathOf(string profileName)
        {
            return Path.Combine(folder, profileName + ".profile");
        }

        public string LoadProfile(string profileName)
        {
            return File.Exists(PathOf(profileName)) ? File.ReadAllText(PathOf(profileName)) : "";
        }

        public void SaveProfile(string profileName, string value)
        {
            File.WriteAllText(PathOf(profileName), value);
        }

        public void Flush()
        {
        }

        public bool CanWorkInEditMode()
        {
            return true;
        }
    }
}

// Replacement for Mad Level Manager's MadLevelProfile: values per level and key, and per profile
// and key, kept as one plain string (JSON) per profile name and stored through a backend.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MadLevelManager
{
    public static class MadLevelProfile
    {
        const string profileName = "default";
        static IMadLevelProfileBackend currentBackend;
        static Dictionary<string, string> values;

        /// <summary>
        /// Setting it loads the profile from that backend. The default is the file backend.
        /// </summary>
        public static IMadLevelProfileBackend backend
        {
            get
            {
                if (currentBackend == null)
                {
                    backend = new MadLevelFileBackend();
                }
                return currentBackend;
            }
            set
            {
                currentBackend = value;
                currentBackend.Start();
                string stored = currentBackend.LoadProfile(profileName);
                values = stored == "" ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(stored);
            }
        }

        // The first use loads the profile from the default backend.
        static Dictionary<string, string> Values
        {
            get { return backend != null ? values : null; }
        }

        static void Save()
        {
            currentBackend.SaveProfile(profileName, JsonSerializer.Serialize(values));
        }

        static string Get(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>
        /// Unset, a level is as locked as the configuration starts it.
        /// </summary>
        public static bool IsLocked(string levelName)
        {
            string locked = GetLevelString(levelName, "locked");
            return locked == "" ? MadLevel.configuration.Any(entry => entry.name == levelName && entry.locked) : locked == "True";
        }

        public static void SetLocked(string levelName, bool locked)
        {
            SetLevelString(levelName, "locked", locked.ToString());
        }

        public static void SetCompleted(string levelName, bool completed)
        {
            SetLevelString(levelName, "completed", completed.ToString());
        }

        public static string GetLevelString(string levelName, string key)
        {
            return Get("level/" + levelName + "/" + key);
        }

        public static void SetLevelString(string levelName, string key, string value)
        {
            Set("level/" + levelName + "/" + key, value);
        }

        public static string GetProfileString(string key)
        {
            return Get("profile/" + key);
        }

        public static void SetProfileString(string key, string value)
        {
            Set("profile/" + key, value);
        }

        /// <summary>
        /// Forgets every stored value.
        /// </summary>
        public static void Reset()
        {
            Values.Clear();
            Save();
        }
    }
}

using UnityEngine;

namespace MadLevelManager
{
    /// <summary>
    /// A profile is loaded and saved as one string per profile name. The backend decides where it
    /// is stored and when scheduled saves are written. Flush forces a write.
    /// </summary>
    public interface IMadLevelProfileBackend
    {
        /// <summary>
        /// Called when backend activated.
        /// </summary>
        void Start();

        /// <summary>
        /// Load profile and return string.
        /// </summary>
        string LoadProfile(string profileName);

        /// <summary>
        /// Save profile to backend. Backend should handle scheduled saves.
        /// </summary>
        void SaveProfile(string profileName, string value);

        /// <summary>
        /// Used for explicit save. For instance on player closes the game.
        /// </summary>
        void Flush();

        /// <summary>
        /// Can function outside of the play mode?
        /// </summary>
        bool CanWorkInEditMode();
    }
}

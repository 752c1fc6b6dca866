// Stand-in for the Soomla core (namespace Soomla): logging and rewards, written from the game's calls.
using UnityEngine;

namespace Soomla
{
    public static class SoomlaUtils
    {
        public static void LogDebug(string tag, string message)
        {
            Debug.Log("SOOMLA " + tag + ": " + message);
        }

        public static void LogError(string tag, string message)
        {
            Debug.LogError("SOOMLA " + tag + ": " + message);
        }
    }

    /// <summary>
    /// A reward is given at most once; whether it was given is kept in PlayerPrefs.
    /// </summary>
    public abstract class Reward
    {
        public string ID;
        public string Name;

        protected Reward(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public bool Owned
        {
            get { return PlayerPrefs.GetInt("soomla.reward." + ID, 0) > 0; }
            private set
            {
                PlayerPrefs.SetInt("soomla.reward." + ID, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool Give()
        {
            if (Owned)
            {
                return false;
            }
            if (!giveInner())
            {
                return false;
            }
            Owned = true;
            return true;
        }

        protected abstract bool giveInner();
    }
}

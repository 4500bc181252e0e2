// Stand-in for Google Play Games: the client configuration the game builds, PlayGamesPlatform's
// InitializeInstance/Activate/DebugLogEnabled, and IncrementAchievement, which logs the steps and
// answers true. Signing in goes through Social, which belongs to the engine stand-in. No network.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new PlayGamesPlatform();
                return s_instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                UnityEngine.Debug.Log("PlayGamesPlatform activated");
            return Instance;
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            bool success = !string.IsNullOrEmpty(achievementId);
            if (success && DebugLogEnabled)
                UnityEngine.Debug.Log("Achievement " + achievementId + " incremented by " + steps);

            if (callback != null)
                callback(success);
        }
    }
}

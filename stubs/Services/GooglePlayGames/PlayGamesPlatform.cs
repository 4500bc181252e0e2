// Stand-in for Google Play Games: the client configuration the game builds, PlayGamesPlatform's
// InitializeInstance/Activate/DebugLogEnabled, and IncrementAchievement, which records the steps and
// answers true. Signing in goes through Social, which belongs to the engine stand-in. No network.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_instance;
        static PlayGamesClientConfiguration s_configuration;

        readonly Dictionary<string, int> m_achievementSteps = new Dictionary<string, int>();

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

        /// <summary>The configuration given to InitializeInstance, or null.</summary>
        public static PlayGamesClientConfiguration Configuration
        {
            get { return s_configuration; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            s_configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                UnityEngine.Debug.Log("PlayGamesPlatform activated");
            return Instance;
        }

        /// <summary>The steps recorded so far for each achievement id.</summary>
        public IReadOnlyDictionary<string, int> AchievementSteps
        {
            get { return m_achievementSteps; }
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            bool success = !string.IsNullOrEmpty(achievementId);
            if (success)
            {
                int current;
                m_achievementSteps.TryGetValue(achievementId, out current);
                m_achievementSteps[achievementId] = current + steps;
                if (DebugLogEnabled)
                    UnityEngine.Debug.Log("Achievement " + achievementId + " incremented by " + steps);
            }

            if (callback != null)
                callback(success);
        }
    }
}

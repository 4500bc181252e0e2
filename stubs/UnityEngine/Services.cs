// Stand-in for the Unity engine: WWW (file:// only; there is no network), Social with a local player,
// and the Android Java bridge (answers the share intent the game builds; nothing is started).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        byte[] m_bytes;
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file://", StringComparison.Ordinal)) throw new IOException("no network");
                m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
                m_bytes = new byte[0];
            }
        }


        /// <summary>The downloaded image; what is not an image gives a small blank texture, as Unity gives its "?" one.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(m_bytes);
                t.name = Path.GetFileNameWithoutExtension(url);
                return t;
            }
        }

        public void Dispose() { }
    }

    public static class Social
    {
        static LocalUser s_user = new LocalUser();

        /// <summary>Stand-in only: what the game reported, for tests.</summary>
        public static readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>();
        public static int shownAchievementsUI, shownLeaderboardUI;

        public static ILocalUser localUser { get { return s_user; } }

        /// <summary>A new start of the program: signed out, nothing reported.</summary>
        internal static void Reset()
        {
            s_user = new LocalUser();
            reportedScores.Clear();
            shownAchievementsUI = shownLeaderboardUI = 0;
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(s_user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!reportedScores.TryGetValue(board, out best) || score > best) reportedScores[board] = score;
            if (callback != null) callback(s_user.authenticated);
        }

        public static void ShowAchievementsUI() { shownAchievementsUI++; Debug.Log("Social: achievements shown"); }
        public static void ShowLeaderboardUI() { shownLeaderboardUI++; Debug.Log("Social: leaderboard shown"); }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? "Player" : ""; } }
            public string id { get { return authenticated ? "local-player" : "0"; } }
            public bool underage { get { return false; } }
            public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public string className { get; private set; }
        public object[] args { get; private set; }
        public readonly List<object[]> calls = new List<object[]>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

        public T Call<T>(string method, params object[] a)
        {
            calls.Add(Prepend(method, a));
            // No Java runs here, whereas Unity calls into Java. Only java.io.File's exists is
            // answered, from the local file system, using the path given to the constructor. A
            // call that asks for an AndroidJavaObject gets this same object back, and every other
            // call gets the type's default value.
            if (className == "java.io.File" && method == "exists") return (T)(object)File.Exists((string)args[0]);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)this;
            return default(T);
        }

        public void Call(string method, params object[] a)
        {
            calls.Add(Prepend(method, a));
            if (method == "startActivity") Debug.Log("Android: startActivity " + ((AndroidJavaObject)a[0]).className);
        }

        public T GetStatic<T>(string field)
        {
            if (typeof(T) == typeof(string)) return (T)(object)field;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(field);
            return default(T);
        }

        public T CallStatic<T>(string method, params object[] a)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + method, a);
            return default(T);
        }

        static object[] Prepend(string m, object[] a) { object[] r = new object[a.Length + 1]; r[0] = m; a.CopyTo(r, 1); return r; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }
}

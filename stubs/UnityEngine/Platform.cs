// Stand-in for the Unity engine: Debug, Application, Screen, PlayerPrefs (kept in a file under
// Application.persistentDataPath), Input (state the host sets) and the platform enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Spanish, Unknown }

    public enum KeyCode { None, Escape, Home, Menu }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        internal static bool s_quitRequested;
        static string s_lastUrl;

        /// <summary>The game is built for phones; the stand-in answers Android.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// These are fixed values. Unity reports the device language and the build's version and
        /// product name.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string version { get { return "1.0.0"; } }
        public static string productName { get { return "BigBear"; } }

        /// <summary>GAME_DATA_PATH, else ~/.local/share/&lt;product&gt;.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The URL is only stored and logged. Unity opens it with the system browser or the app
        /// that handles it.
        /// </summary>
        public static void OpenURL(string url) { s_lastUrl = url; Debug.Log("OpenURL " + url); }

        /// <summary>Stand-in only: true once Quit was called; the host then stops.</summary>
        public static bool quitRequested { get { return s_quitRequested; } }

        public static void Quit()
        {
            if (s_quitRequested) return;
            s_quitRequested = true;
            PlayerLoop.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 640 × 1136. Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_file;

        internal static void Load()
        {
            s_file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            s_values = File.Exists(s_file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_file))
                : new Dictionary<string, string>();
        }

        static Dictionary<string, string> Values { get { if (s_values == null) Load(); return s_values; } }

        /// <summary>
        /// The file is written on every set. Unity keeps changes in memory until Save is called or
        /// the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        static string Get(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v = Get(key, 's'); return v ?? defaultValue; }

        public static void Save()
        {
            if (s_values == null) return;
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_values));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Reads the input state the host (or a test) sets before each frame, in screen pixels from the bottom left.</summary>
    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static List<Touch> s_pendingTouches = new List<Touch>();
        static bool s_held, s_lastHeld, s_down;
        static Vector3 s_mousePosition;
        static List<KeyCode> s_pendingKeys = new List<KeyCode>();
        static List<KeyCode> s_keys = new List<KeyCode>();

        /// <summary>Stand-in only: the first finger's state for the next frame (mouse button 0 follows it).</summary>
        public static void SetPointer(bool pressed, Vector2 position, TouchPhase phase)
        {
            s_held = pressed;
            s_mousePosition = position;
            s_pendingTouches.Clear();
            s_pendingTouches.Add(new Touch { position = position, phase = phase });
        }

        /// <summary>Stand-in only: a key pressed in the next frame (the Android back key is Escape).</summary>
        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            s_down = s_held && !s_lastHeld;
            s_lastHeld = s_held;
            s_touches = s_pendingTouches.ToArray();
            s_pendingTouches.Clear();
            s_keys = new List<KeyCode>(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_touches = new Touch[0];
            s_pendingTouches.Clear();
            s_held = s_lastHeld = s_down = false;
            s_pendingKeys.Clear();
            s_keys.Clear();
        }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        /// <summary>
        /// Only button 0 can read as pressed. Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
    }
}

// Stand-in for the Unity engine: Resources, read from the Resources folder beside the built game.
// A prefab is <path>.json where the game needs its structure (name, component type names, children, local
// position, a complete flag); any other prefab path gives an empty GameObject named after the path (active, as
// prefabs are; being outside the scene it never wakes, its copies do).
// Text assets are <path>.json/.txt/.bytes. Art and sound that do not exist are blank placeholders named after
// their path; an empty name (a path ending in '/') is no asset at all.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_bytes;
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset() { s_cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached) return cached;
            Object o = LoadNew(path, type);
            if (o != null) s_cache[key] = o;
            return o;
        }

        static Object LoadNew(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (name.Length == 0) return null;
            string file = Path.Combine(Root, path);
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                if (File.Exists(file + ".json"))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                        return ReadPrefab(doc.RootElement, null);
                }
                GameObject empty = new GameObject(name, false);
                AnimatorData.AttachIfListed(empty);
                return empty;
            }
            if (type == typeof(Texture2D) && File.Exists(file + ".png"))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                tex.name = name;
                return tex;
            }
            return Blank(type, name);
        }

        static GameObject ReadPrefab(JsonElement e, Transform parent)
        {
            JsonElement v;
            GameObject go = new GameObject(e.GetProperty("name").GetString(), false);
            if (e.TryGetProperty("active", out v)) go.m_activeSelf = v.GetBoolean();
            if (e.TryGetProperty("complete", out v)) go.complete = v.GetBoolean();
            if (e.TryGetProperty("position", out v))
                go.transform.m_localPosition = new Vector3(v[0].GetSingle(), v[1].GetSingle(), v.GetArrayLength() > 2 ? v[2].GetSingle() : 0);
            if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
            AnimatorData.AttachIfListed(go);
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type t = TypeByName(c.GetString());
                    if (t == null) throw new InvalidOperationException("prefab component type not found: " + c.GetString());
                    if (go.FindComponent(t) == null) go.AddComponent(t);
                }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) ReadPrefab(c, go.transform);
            return go;
        }

        /// <summary>A type by its name among the loaded assemblies (the game's classes and the engine's).</summary>
        internal static Type TypeByName(string name)
        {
            Type found = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t == null)
                    t = Type.GetType("UnityEngine." + name + ", " + asm.FullName, false);
                if (t != null && (found == null || asm != typeof(Object).Assembly)) found = t;
            }
            return found;
        }

        /// <summary>A blank asset named after its path or field.</summary>
        internal static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(128, 128);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Font)) o = new Font();
            else if (type == typeof(Material)) o = new Material();
            else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController(AnimatorData.Find(name));
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(type)) o = (Object)Activator.CreateInstance(type);
            else return null;
            o.name = name;
            if (o is Sprite) ((Sprite)o).texture.name = name;
            return o;
        }

        public static void UnloadUnusedAssets() { }
    }
}

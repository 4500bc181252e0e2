// Stand-in for the Unity engine: Animator. Controllers are the project's clip data, Resources/AnimationClips.json:
// keyed by the name of the GameObject that carries the Animator, an ordered list of clips (name, length in seconds,
// events as time + "Class.Method" with an optional argument) and a flag for unscaled time. Play/CrossFade set the
// state at once; it advances by dt × speed; at an event's time the Animator calls that method on that component of
// its own GameObject, adding the component first where it lacks it. "GameObject.SetActive" is a clip animating an
// active flag: of the object itself, or of the one at the event's "path" (a child path, or ".." for the parent). An Animator whose object has no controller listed has an
// empty one; a state no controller lists lasts 1 s with no events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal class ControllerData
    {
        public string key;
        public bool unscaled;
        public List<ClipData> clips = new List<ClipData>();
    }

    internal class ClipData
    {
        public string name;
        public float length;
        public List<EventData> events = new List<EventData>();
    }

    internal class EventData
    {
        public float time;
        public string call;
        public string arg;
        public string path;
    }

    internal static class AnimatorData
    {
        static Dictionary<string, ControllerData> s_data;

        static Dictionary<string, ControllerData> Data
        {
            get
            {
                if (s_data == null) s_data = Read(Path.Combine(AppContext.BaseDirectory, "Resources", "AnimationClips.json"));
                return s_data;
            }
        }

        static Dictionary<string, ControllerData> Read(string file)
        {
            var data = new Dictionary<string, ControllerData>();
            if (!File.Exists(file)) return data;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    ControllerData c = new ControllerData { key = p.Name };
                    JsonElement v;
                    if (p.Value.TryGetProperty("unscaled", out v)) c.unscaled = v.GetBoolean();
                    foreach (JsonElement clip in p.Value.GetProperty("clips").EnumerateArray())
                    {
                        ClipData cd = new ClipData { name = clip.GetProperty("name").GetString(), length = clip.GetProperty("length").GetSingle() };
                        if (clip.TryGetProperty("events", out v))
                            foreach (JsonElement e in v.EnumerateArray())
                            {
                                JsonElement arg, path;
                                cd.events.Add(new EventData
                                {
                                    time = e.GetProperty("time").GetSingle(),
                                    call = e.GetProperty("call").GetString(),
                                    arg = !e.TryGetProperty("arg", out arg) ? null : arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText(),
                                    path = e.TryGetProperty("path", out path) ? path.GetString() : null,
                                });
                            }
                        c.clips.Add(cd);
                    }
                    data[p.Name] = c;
                }
            }
            return data;
        }

        internal static ControllerData Find(string name)
        {
            ControllerData c;
            return name != null && Data.TryGetValue(name, out c) ? c : null;
        }

        /// <summary>An object whose name has a controller carries an Animator from its creation.</summary>
        internal static bool AttachIfListed(GameObject go)
        {
            if (Find(go.name) == null || go.FindComponent(typeof(Animator)) != null) return false;
            go.AddComponent(typeof(Animator));
            return true;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal ControllerData m_data;
        AnimationClip[] m_clips;

        internal RuntimeAnimatorController(ControllerData data)
        {
            m_data = data ?? new ControllerData();
            name = m_data.key;
            m_clips = m_data.clips.ConvertAll(c => new AnimationClip { name = c.name, length = c.length }).ToArray();
        }

        public AnimationClip[] animationClips { get { return m_clips; } }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// loop is always false in this stub, while Unity reports whether the current state's clip
        /// loops, so a looping clip reads here as non-looping.
        /// </summary>
        public bool loop { get { return false; } }

        public bool IsName(string name)
        {
            if (m_name == null) return false;
            return name == m_name || name.EndsWith("." + m_name, StringComparison.Ordinal);
        }
    }

    public class Animator : Behaviour
    {
        internal static List<Animator> s_animators = new List<Animator>();

        RuntimeAnimatorController m_controller = new RuntimeAnimatorController(null);
        string m_state;
        ClipData m_clip;
        float m_time;
        public float speed = 1;

        public Animator() { s_animators.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value ?? new RuntimeAnimatorController(null); }
        }

        internal void SetController(ControllerData data)
        {
            if (data != null) m_controller = new RuntimeAnimatorController(data);
        }

        bool Unscaled { get { return m_controller.m_data.unscaled; } }

        /// <summary>Stand-in only: the current state's name (null before anything plays).</summary>
        public string currentState { get { return m_state; } }

        internal void OnBecameActive()
        {
            if (m_controller.m_data.clips.Count > 0) Play(m_controller.m_data.clips[0].name);
        }

        public void Play(string stateName) { Play(stateName, 0, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }

        /// <summary>
        /// The layer argument is ignored here and in GetCurrentAnimatorStateInfo: one state serves
        /// every layer, while Unity keeps a separate state per layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_clip = null;
            m_clip = m_controller.m_data.clips.Find(c => c.name == stateName);
            m_time = Math.Max(0, normalizedTime) * Length;
        }

        /// <summary>
        /// Switches at once with transitionDuration ignored, whereas Unity blends into the new
        /// state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }

        public void Rebind() { OnBecameActive(); }

        float Length { get { return m_clip != null ? m_clip.length : 1f; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float len = Length;
            return new AnimatorStateInfo { m_name = m_state, length = len, normalizedTime = len > 0 ? m_time / len : 1 };
        }

        internal static void UpdateAll(float unscaledDt)
        {
            foreach (Animator a in s_animators.ToArray())
                if (a.isActiveAndEnabled && a.m_state != null) a.Advance(a.Unscaled ? unscaledDt : Time.deltaTime);
        }

        void Advance(float dt)
        {
            float prev = m_time;
            m_time += dt * speed;
            if (m_clip == null) return;
            ClipData clip = m_clip;
            string state = m_state;
            foreach (EventData e in clip.events)
            {
                bool due = (prev == 0 ? e.time >= 0 : e.time > prev) && e.time <= m_time;
                if (!due) continue;
                Fire(e);
                if (m_state != state || m_clip != clip || m_destroyed || !gameObject.activeInHierarchy) return;
            }
        }

        void Fire(EventData e)
        {
            int dot = e.call.LastIndexOf('.');
            string cls = e.call.Substring(0, dot), method = e.call.Substring(dot + 1);
            if (cls == "GameObject" && method == "SetActive")
            {
                Transform animated = transform;
                if (e.path == "..") animated = transform.parent;
                else if (e.path != null) animated = transform.Lookup(e.path, false, false);
                if (animated != null) animated.gameObject.SetActive(e.arg == "true");
                return;
            }
            Component target = null;
            foreach (Component c in gameObject.m_components)
                if (c.GetType().Name == cls && !c.m_destroyed) { target = c; break; }
            if (target == null)
            {
                Type t = Resources.TypeByName(cls);
                if (t == null) { Debug.LogError("animation event class not found: " + e.call); return; }
                target = gameObject.AddComponent(t);
            }
            MethodInfo m = Messages.Find(target.GetType(), method, e.arg == null ? 0 : 1);
            if (m == null) { Debug.LogError("animation event method not found: " + e.call); return; }
            object[] args = e.arg == null ? null : new object[] { Messages.Convert(e.arg, m.GetParameters()[0]) };
            Messages.Invoke(target, m, args);
        }
    }
}

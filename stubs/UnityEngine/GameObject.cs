// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and the scene they live in.
// There is no scene file: lookups create what the code asks for (see Transform.Find), and GetComponent adds a
// concrete component that is missing. An object marked `complete` gets no new children from lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_sceneRoot;
        internal bool m_wasActive;
        internal Transform m_transform;

        /// <summary>Stand-in only: lookups on this object find only the children that are there and create none.</summary>
        public bool complete;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false)
        {
            Scene.AddRoot(this);
            AnimatorData.AttachIfListed(this);
            Scene.RefreshActivation(this, false);
        }
        internal GameObject(string name, bool unused)
        {
            base.name = name;
            // Every object gets a RectTransform, which derives from Transform, so a cast or check
            // for RectTransform succeeds on any object here; in Unity only objects built as UI
            // carry one.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        /// <summary>A new active object under parent, as a lookup or an inspector field would find it in the scene.</summary>
        internal static GameObject CreateChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name, false);
            AnimatorData.AttachIfListed(go);
            go.transform.AttachTo(parent);
            return go;
        }

        public override string name
        {
            get { return base.name; }
            // Renaming an object to a name listed in the clip data gives it an Animator and, if
            // the object is active, starts its first clip; in Unity a rename never adds
            // components.
            set { base.name = value; if (FindComponent(typeof(Animator)) == null && AnimatorData.AttachIfListed(this) && activeInHierarchy) ((Animator)FindComponent(typeof(Animator))).OnBecameActive(); }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return p == null ? m_sceneRoot : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Scene.RefreshActivation(this, was);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !typeof(Transform).IsAssignableFrom(type);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            // A new Animator takes the controller listed under the object's name, whereas an
            // Animator added in Unity has none; null serialized fields are also filled with
            // placeholders before the component wakes, where in Unity they stay null.
            if (c is Animator) ((Animator)c).SetController(AnimatorData.Find(name));
            Placeholders.Fill(c);
            if (activeInHierarchy) Scene.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && CanAdd(type)) c = AddFoundComponent(type);
            return c;
        }

        /// <summary>A component a lookup finds missing was in the scene all along: on an object that has been
        /// active it has already woken (Awake), as Unity's would have.</summary>
        Component AddFoundComponent(Type type)
        {
            Component c = AddComponent(type);
            if (m_wasActive && !activeInHierarchy) Scene.Awaken(c);
            return c;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components) if (c is T && !c.m_destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            bool all = !activeInHierarchy;
            Component found = SearchChildren(this, type, all);
            // A component found nowhere is added to this object itself, not to a child; Unity
            // returns null instead.
            if (found == null && CanAdd(type)) found = AddFoundComponent(type);
            return found;
        }

        static Component SearchChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            Component c = go.FindComponent(type);
            if (c != null) return c;
            foreach (Transform t in go.m_transform.m_children)
            {
                c = SearchChildren(t.gameObject, type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive || !activeInHierarchy, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components) if (c is T && !c.m_destroyed) list.Add((T)(object)c);
            foreach (Transform t in go.m_transform.m_children) Collect(t.gameObject, includeInactive, list);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object (what a wired button does).
        /// A string argument is converted to the method's parameter type.</summary>
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName, value == null ? 0 : 1);
                if (m == null && value == null) m = Messages.Find(c.GetType(), methodName, 1);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new object[] { Messages.Convert(value, ps[0]) };
                Messages.Invoke(c, m, args);
            }
            // With no receiver this only logs a plain message, while Unity's default
            // RequireReceiver option logs an error.
            if (!found) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string path)
        {
            string[] segs = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            GameObject first = null;
            foreach (GameObject go in Scene.AllActive())
                if (go.name == segs[0]) { first = go; break; }
            // When no active object bears the first name, a new root object of that name is made,
            // and Lookup may create each later segment; Unity's Find returns null for a path it
            // cannot match.
            if (first == null) first = new GameObject(segs[0]);
            Transform t = first.transform;
            for (int i = 1; i < segs.Length && t != null; i++)
                t = t.Lookup(segs[i], true, true);
            return t == null ? null : t.gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.m_transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!m_gameObject.activeInHierarchy) return;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !mb.m_awoken) return;
                if (value) Messages.Send(mb, "OnEnable");
                else Messages.Send(mb, "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>The loaded scene: root objects and activation (Awake/OnEnable/OnDisable) bookkeeping.</summary>
    internal static class Scene
    {
        internal static List<GameObject> s_roots = new List<GameObject>();
        internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();

        internal static void AddRoot(GameObject go)
        {
            if (go.m_sceneRoot) return;
            go.m_sceneRoot = true;
            s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (!go.m_sceneRoot) return;
            go.m_sceneRoot = false;
            s_roots.Remove(go);
        }

        /// <summary>Every object active in the hierarchy, breadth first from the roots.</summary>
        internal static IEnumerable<GameObject> AllActive()
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            foreach (GameObject r in s_roots.ToArray()) if (r.activeInHierarchy) queue.Enqueue(r);
            while (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                yield return go;
                foreach (Transform t in go.m_transform.m_children.ToArray())
                    if (t.gameObject.activeInHierarchy) queue.Enqueue(t.gameObject);
            }
        }

        internal static void RefreshActivation(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            go.m_wasActive = true;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (Transform t in go.m_transform.m_children.ToArray())
                if (t.gameObject.m_activeSelf && go.activeInHierarchy) Activate(t.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is Animator) ((Animator)c).OnBecameActive();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            Awaken(mb);
            if (mb.m_enabled && mb.gameObject.activeInHierarchy && !mb.m_destroyed) Messages.Send(mb, "OnEnable");
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_awoken) return;
            mb.m_awoken = true;
            s_behaviours.Add(mb);
            Messages.Send(mb, "Awake");
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.m_awoken || mb.m_destroyed) continue;
                PlayerLoop.StopCoroutines(mb);
                if (mb.m_enabled) Messages.Send(mb, "OnDisable");
            }
            foreach (Transform t in go.m_transform.m_children.ToArray())
                if (t.gameObject.m_activeSelf) Deactivate(t.gameObject);
        }
    }

    /// <summary>Unity's messages (Awake, Update, OnTriggerEnter2D ...) found by reflection, private ones too.</summary>
    internal static class Messages
    {
        static Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();
        const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            string key = type.FullName + ":" + name + ":" + paramCount;
            MethodInfo m;
            if (s_cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(kFlags | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
            s_cache[key] = m;
            return m;
        }

        internal static bool Send(Component target, string name, params object[] args)
        {
            int n = args == null ? 0 : args.Length;
            MethodInfo m = Find(target.GetType(), name, n);
            if (m == null) return false;
            Invoke(target, m, n == 0 ? null : args);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception in a script and goes on with the next one.
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object Convert(object value, ParameterInfo p)
        {
            Type t = p.ParameterType;
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (value is string)
            {
                string s = (string)value;
                if (t.IsEnum) return Enum.Parse(t, s);
                if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Inspector fields: a null public or [SerializeField] field of an engine object type gets a blank placeholder
    /// named after the field when its component is added: a GameObject field gets a prefab outside the scene, a component
    /// field a child object with that component, an asset field a blank asset; arrays get 40, lists start empty.</summary>
    internal static class Placeholders
    {
        const int kArrayCount = 40;
        static int s_depth;

        internal static void Fill(Component c)
        {
            if (s_depth > 3) return;
            s_depth++;
            try
            {
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Cloner.Serialized(f) || f.GetValue(c) != null) continue;
                        object v = Make(f.FieldType, f.Name, c);
                        if (v != null) f.SetValue(c, v);
                    }
                }
            }
            finally { s_depth--; }
        }

        static object Make(Type type, string name, Component owner)
        {
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                if (e.IsValueType && e.Assembly == typeof(Object).Assembly) return Array.CreateInstance(e, kArrayCount);
                if (!IsEngineObject(e)) return null;
                Array a = Array.CreateInstance(e, kArrayCount);
                for (int i = 0; i < kArrayCount; i++) a.SetValue(One(e, name + i, owner), i);
                return a;
            }
            // an unassigned list in the inspector is an empty list (the game fills its own lists)
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsEngineObject(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
            return IsEngineObject(type) ? One(type, name, owner) : null;
        }

        static bool IsEngineObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        static object One(Type type, string name, Component owner)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                // an active prefab (it is not in the scene): its copies wake as Unity's do
                GameObject prefab = new GameObject(name, false);
                AnimatorData.AttachIfListed(prefab);
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                GameObject child = GameObject.CreateChild(name, owner.transform);
                if (type == typeof(Transform) || type == typeof(RectTransform)) return child.transform;
                return child.AddComponent(type);
            }
            if (type.IsAbstract) return null;
            Object asset = Resources.Blank(type, name);
            return asset;
        }
    }
}

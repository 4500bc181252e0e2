// Stand-in for the Unity engine: Object (names, Unity's "destroyed equals null", Instantiate, Destroy,
// FindObjectOfType) and the attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// The body is empty, so nothing happens here. Unity marks the object so that it survives
        /// the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Scene.AllActive())
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        /// <summary>Shallow copy of an asset (materials, textures, sprites).</summary>
        internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); return o; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    /// <summary>Copies GameObject trees as Instantiate does: serialized fields copied, references inside the tree remapped.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject) return CloneTree((GameObject)original, parent);
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject root = CloneTree(c.gameObject, parent, c);
                return s_lastMap[c];
            }
            return original.CloneAsset();
        }

        static Dictionary<Object, Object> s_lastMap;

        static GameObject CloneTree(GameObject src, Transform parent, Component wanted = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            s_lastMap = map;
            if (parent != null)
                root.transform.AttachTo(parent);
            else
                Scene.AddRoot(root);
            Scene.RefreshActivation(root, false);
            return root;
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_activeSelf = src.m_activeSelf;
            dst.complete = src.complete;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            ((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = dst;
                dst.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_children.ToArray())
            {
                if (child.m_destroyed) continue;
                GameObject cc = CopyObjects(child.gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Here a game type's field is copied by reference even when Unity would not
                    // serialize it, such as a dictionary or a plain class without [Serializable].
                    // Unity leaves such a field in the clone as the constructor set it, and
                    // deep-copies serializable class instances.
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
        }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array && typeof(Object).IsAssignableFrom(value.GetType().GetElementType()))
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is Array) return ((Array)value).Clone();
            if (value is IList && value.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in (IList)value) l.Add(Remap(o, map));
                return l;
            }
            return value;
        }
    }
}

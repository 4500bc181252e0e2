// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, "a/b" paths, positions, rotation, scale).
// Find/FindChild create each missing object on the path (active); a complete object gets no new children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and a child list for each object and works out world position, rotation
    /// and scale by walking up the parents; SetParent first reads the world values, then AttachTo
    /// moves the object between child lists or scene roots, then it rewrites the local values so
    /// the world ones stay.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            AttachTo(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        /// <summary>Moves this object under p (or to the scene root) keeping local values, and runs activation changes.</summary>
        internal void AttachTo(Transform p)
        {
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Scene.RemoveRoot(go);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            else Scene.AddRoot(go);
            Scene.RefreshActivation(go, was);
        }

        /// <summary>
        /// A name missing on the path is created here as a new active child, unlike Unity, whose
        /// Find gives null; below a complete object this stub gives null too.
        /// </summary>
        public Transform Find(string path) { return Lookup(path, true, false); }
        public Transform FindChild(string path) { return Lookup(path, true, false); }

        internal Transform Lookup(string path, bool create, bool activeOnly)
        {
            Transform cur = this;
            foreach (string seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.m_children)
                    if (c.name == seg && !c.m_destroyed && (!activeOnly || c.gameObject.m_activeSelf)) { next = c; break; }
                if (next == null)
                {
                    if (!create || cur.gameObject.complete) return null;
                    next = GameObject.CreateChild(seg, cur).transform;
                }
                cur = next;
            }
            return cur;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}

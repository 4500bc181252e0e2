// Stand-in for the Unity engine: the player loop. One call of PlayerLoop.Frame(dt) does a frame:
// Start before a behaviour's first Update, Update, coroutines, Invoke, Animators, 2D physics, LateUpdate,
// end-of-frame coroutines, then the objects destroyed during the frame go.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float rate; }
        class DestroyEntry { public Object target; public float time; }

        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static List<DestroyEntry> s_destroys = new List<DestroyEntry>();
        static bool s_inEndOfFrame;

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Frame(float dt)
        {
            Input.BeginFrame();
            Time.Advance(dt);
            foreach (MonoBehaviour mb in Scene.s_behaviours.ToArray())
            {
                if (mb.m_started || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                Messages.Send(mb, "Start");
            }
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Animator.UpdateAll(dt);
            // Physics steps once per frame, after Update, using the scaled frame time, and no
            // FixedUpdate message is sent. Unity runs fixed steps of fixedDeltaTime, each with
            // FixedUpdate, before Update.
            Physics2D.Step(Time.deltaTime);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        /// <summary>Sends a message to every active and enabled behaviour that has been started.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Scene.s_behaviours.ToArray())
                if (mb.m_started && mb.isActiveAndEnabled) Messages.Send(mb, message, args);
        }

        /// <summary>Empties the scene and every engine state, as a fresh start of the program does.</summary>
        public static void Reset()
        {
            // Behaviours get OnDestroy here without OnDisable first. Unity's scene unload calls
            // OnDisable on enabled behaviours before OnDestroy.
            foreach (GameObject root in Scene.s_roots.ToArray()) MarkDestroyed(root);
            foreach (MonoBehaviour mb in Scene.s_behaviours) mb.m_destroyed = true;
            Scene.s_roots.Clear();
            Scene.s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            Time.Reset();
            Input.Reset();
            Animator.s_animators.Clear();
            Physics2D.Reset();
            Resources.Reset();
            Camera.s_main = null;
            Social.Reset();
            PlayerPrefs.Load();
            Application.s_quitRequested = false;
        }

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // This is a plain log line; Unity logs the same case as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_root = routine;
            c.m_stack.Push(routine);
            Step(c);
            if (!c.m_done) s_coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner == owner && c.m_root == routine) c.m_done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines) if (ReferenceEquals(c.m_owner, owner)) c.m_done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; return; }
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) c.m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
                c.m_wait = y;
                c.m_frame = Time.frameCount;
                c.m_yieldedAtEnd = s_inEndOfFrame;
                if (y is WaitForSeconds) c.m_until = Time.time + ((WaitForSeconds)y).m_seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_wait;
            if (w is WaitForEndOfFrame) return endOfFrame && (!c.m_yieldedAtEnd || c.m_frame < Time.frameCount);
            if (endOfFrame || c.m_frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_until;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is WWW) return ((WWW)w).isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_inEndOfFrame = endOfFrame;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
            s_inEndOfFrame = false;
        }
        #endregion

        #region invoke
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.target, target) && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_invokes.Exists(e => ReferenceEquals(e.target, target) && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || Time.time < e.time) continue;
                if (e.target.m_destroyed) { s_invokes.Remove(e); continue; }
                if (e.rate >= 0) e.time += e.rate; else s_invokes.Remove(e);
                Messages.Send(e.target, e.method);
            }
        }
        #endregion

        #region destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroys.Add(new DestroyEntry { target = obj, time = Time.time + t });
        }

        static void RunDestroys()
        {
            foreach (DestroyEntry e in s_destroys.ToArray())
            {
                if (Time.time < e.time) continue;
                s_destroys.Remove(e);
                DestroyNow(e.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (go.activeInHierarchy) go.SetActive(false);
                Transform t = go.transform;
                if (t.m_parent != null) t.m_parent.m_children.Remove(t);
                else Scene.RemoveRoot(go);
                t.m_parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && mb.isActiveAndEnabled) Messages.Send(mb, "OnDisable");
                if (mb != null && mb.m_awoken) Messages.Send(mb, "OnDestroy");
                c.m_gameObject.m_components.Remove(c);
                Forget(c);
            }
            else obj.m_destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && !mb.m_destroyed) Messages.Send(mb, "OnDestroy");
                Forget(c);
            }
            go.m_destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Scene.s_behaviours.Remove(mb);
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
            if (c is Animator) Animator.s_animators.Remove((Animator)c);
        }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal bool m_yieldedAtEnd;
        internal float m_until;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        static float s_timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0 ? 0 : value; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // dt is not capped here. Unity limits deltaTime to Time.maximumDeltaTime, which is a
            // third of a second by default.
            deltaTime = dt * s_timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            s_timeScale = 1;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }

        static Time() { Reset(); }
    }
}

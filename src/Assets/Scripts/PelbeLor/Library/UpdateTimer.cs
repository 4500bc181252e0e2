/*
 * Timers that advance once per frame: Start registers a timer with one hidden driver object, made
 * on first use and kept across scene loads, whose Update ticks each registered timer with
 * Time.deltaTime. A tick clamps elapsed time to the duration and reports progress; on reaching the
 * end it stops and unregisters the timer before calling the finish callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelbeLor.Library
{
    /// <summary>
    /// 매 프레임 스스로 흐르는 타이머. 끝나면 onFinish 를 한 번 부르고, onFinish 안에서 다시 Start 할 수 있다
    /// </summary>
    public class UpdateTimer : IDisposable
    {
        float m_duration;
        float m_elapsed;
        bool m_isRunning;
        Action m_onFinish;
        Action<float, float> m_onUpdate;

        public void Start(float seconds, Action onFinish)
        {
            Start(seconds, onFinish, null);
        }

        public void Start(float seconds, Action onFinish, Action<float, float> onUpdate)
        {
            m_duration = seconds;
            m_elapsed = 0;
            m_onFinish = onFinish;
            m_onUpdate = onUpdate;
            m_isRunning = true;
            UpdateTimerDriver.Add(this);
        }

        public void Stop()
        {
            m_isRunning = false;
            UpdateTimerDriver.Remove(this);
        }

        /// <summary>
        /// 남은 시간을 처음부터 다시 센다
        /// </summary>
        public void SetTime(float seconds)
        {
            // This does not restart a stopped timer; only a running one picks up the new duration.
            m_duration = seconds;
            m_elapsed = 0;
        }

        public void Dispose()
        {
            Stop();
            m_onFinish = null;
            m_onUpdate = null;
        }

        internal void Tick(float dt)
        {
            if (!m_isRunning)
                return;

            // Elapsed never passes the duration, so progress never passes 1: duration 2, elapsed
            // 1.9 and dt 0.3 give 2. A zero duration reports progress 1.
            m_elapsed = Mathf.Min(m_elapsed + dt, m_duration);

            if (m_onUpdate != null)
                m_onUpdate(m_elapsed, m_duration > 0 ? m_elapsed / m_duration : 1f);

            // The running flag is checked again because onUpdate may have called Stop. Stop comes
            // before onFinish so that a Start inside onFinish leaves the timer running.
            if (m_isRunning && m_elapsed >= m_duration)
            {
                Stop();
                if (m_onFinish != null)
                    m_onFinish();
            }
        }
    }

    /// <summary>
    /// 돌고 있는 UpdateTimer 를 매 프레임 흘려 보낸다
    /// </summary>
    public class UpdateTimerDriver : MonoBehaviour
    {
        static UpdateTimerDriver m_driver;

        List<UpdateTimer> m_timers = new List<UpdateTimer>();

        internal static void Add(UpdateTimer timer)
        {
            if (m_driver == null)
            {
                m_driver = new GameObject("UpdateTimer").AddComponent<UpdateTimerDriver>();
                DontDestroyOnLoad(m_driver.gameObject);
            }
            if (!m_driver.m_timers.Contains(timer))
                m_driver.m_timers.Add(timer);
        }

        internal static void Remove(UpdateTimer timer)
        {
            if (m_driver != null)
                m_driver.m_timers.Remove(timer);
        }

        void Update()
        {
            // A copy is iterated because callbacks may call Start or Stop, which change m_timers
            // during the loop.
            foreach (UpdateTimer timer in m_timers.ToArray())
                timer.Tick(Time.deltaTime);
        }
    }
}

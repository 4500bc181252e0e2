/*
 * Calls a spawn callback a set number of times: once at construction, then once per interval
 * through a timer that re-arms itself after each call. After the last call it turns off combo
 * fever time in the game world. Dispose stops any pending timer.
 */
using System;
using PelbeLor.Library.Unity;
using PelbeLor.Library;

public class BuffFever : IDisposable, IBuff
{
    private int m_count;
    private UpdateTimer m_timer;
    private float m_interval;
    private Action m_spawnFunc;
    private bool m_isDisposed;

    public BuffFever(float interval, int count, Action spawnFunc)
    {
        m_isDisposed = false;
        m_interval = interval;
        m_count = count;
        m_timer = new UpdateTimer();

        m_spawnFunc = spawnFunc;
        // The first spawn runs inside the constructor, so a count of 3 spawns at 0, one interval,
        // and two intervals.
        spawn();
    }

    ~BuffFever()
    {
        m_timer = null;
    }

    public void Dispose()
    {
        if (m_isDisposed)
        {
            return;
        }
        if (m_timer != null)
        {
            m_timer.Stop();
        }
        m_timer = null;
        m_isDisposed = true;
    }

    public BuffType GetType()
    {
        return BuffType.kFever;
    }

    private void spawn()
    {
        m_count--;
        m_spawnFunc();

        if (0 != m_count)
        {
            m_timer.Start(m_interval, spawn);
        }
        else
        {
            TMonoSingleton<GameManager>.Instance.gameWorld.DisableComboFeverTime();
        }
    }

    public bool IsFinish()
    {
        // Becomes true at the same point the last spawn disables fever time.
        return 0 == m_count;
    }
}

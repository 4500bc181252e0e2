/*
 * Base for buffs that end after a set time. The constructor starts an UpdateTimer whose callback
 * sets the finish flag, and IsFinish exposes that flag. Dispose stops the timer once and releases
 * it.
 */
using System;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public abstract class TimeBasedBuff : IDisposable, IBuff
{
    // ====================================
    // callbacks
    // ====================================
    abstract public BuffType GetType();

    // ====================================
    // Property/Field/Instance
    // ====================================
    private UpdateTimer m_timer;
    private bool m_isFinish;
    private bool m_isDisposed;

    // ====================================
    // Constructure/Destructure
    // ====================================
    public TimeBasedBuff(float time)
    {
        m_isFinish = false;
        m_timer = new UpdateTimer();
        m_timer.Start(time, () => { m_isFinish = true; } );
        m_isDisposed = false;
    }

    ~TimeBasedBuff()
    {
        m_timer = null;
    }

    public void Dispose()
    {
        // The flag makes repeated Dispose calls do nothing; BuffManager may dispose a buff from
        // Update or from RemoveBuffAll.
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

    // ====================================
    // public method
    // ====================================
    public bool IsFinish()
    {
        return m_isFinish;
    }
    public void SetTime(float t)
    {
        // After Dispose m_timer is null, so SetTime needs a buff that has not been disposed.
        m_timer.SetTime(t);
    }
}

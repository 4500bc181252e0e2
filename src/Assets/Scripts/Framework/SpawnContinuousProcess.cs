/*
 * Runs the spawn action a set number of times, once at Start and then once per interval, by making
 * a new UpdateTimer after each spawn with spawn itself as the callback; when the count reaches
 * zero it calls the finish callback and drops the timer. With a count of 3, spawn runs now and
 * twice more by timer, then finishes.
 */
using System;

using PelbeLor.Library;

public class SpawnContinuousProcess : SpawnProcess
{
    int m_count;
    float m_interval;

    UpdateTimer m_timer;

    public SpawnContinuousProcess(System.Action spawnFunc, System.Action finishCallback, int count, float interval) 
        : base (spawnFunc, finishCallback)
    {
        m_count = count;
        m_interval = interval;
    }

	public override void Start () 
    {
        spawn();
	}
	
	public override void Stop () 
    {
	    if(m_timer != null)
        {
            m_timer.Stop();
        }
	}

    void spawn()
    {
        m_spawnFunc();

        m_count--;
        
        if(m_count == 0)
        {
            m_finishCallback();

            if(m_timer != null)
            {
                m_timer.Dispose();
            }

            m_timer = null;
        }        
        else
        {
            m_timer = new UpdateTimer();
            m_timer.Start(m_interval, spawn, null);
        }
    }
}

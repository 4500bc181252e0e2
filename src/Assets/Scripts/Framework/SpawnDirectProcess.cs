/*
 * Runs the spawn action count times in one synchronous loop, then calls the finish callback; Stop
 * is empty since nothing is left pending.
 */
using System;

public class SpawnDirectProcess : SpawnProcess
{
    int m_count;

    public SpawnDirectProcess(System.Action spawnFunc, System.Action finishCallback, int count)
        : base (spawnFunc, finishCallback)
    {
        m_count = count;
    }

    public override void Start()
    {
        for(int i=0; i < m_count; ++i)
        {
            m_spawnFunc();
        }

        m_finishCallback();
    }

    public override void Stop()
    {

    }
}

/*
 * Base for spawn processes: holds the per-spawn action and the finish callback that each subclass
 * calls from its own Start logic.
 */
using System;

public abstract class SpawnProcess 
{
    protected System.Action m_spawnFunc;
    protected System.Action m_finishCallback;

    public SpawnProcess(System.Action spawnFunc, System.Action finishCallback)
    {
        m_spawnFunc = spawnFunc;
        m_finishCallback = finishCallback;
    }

    public abstract void Start();
    public abstract void Stop();
}

/*
 * Singleton that holds the active buffs in one list. AddBuff appends to it. Each frame Update
 * disposes and drops buffs whose IsFinish is true, and RemoveBuffAll disposes and clears them all.
 * isBuffExist and GetCurrentActiveBuff read the list by BuffType, and finished buffs still count
 * until the next Update sweeps them.
 */
using System.Collections.Generic;
using PelbeLor.Library.Unity;

// ====================================
// class
// ====================================
public class BuffManager : PelbeLor.Library.Unity.TMonoSingleton<BuffManager> 
{
    // ====================================
    // Property/Field/Instance
    // ====================================
    private List<IBuff> m_buffList;

    // ====================================
    // Behaviour/Function
    // ====================================
    override public void Initialize()
    {
        // The list is null until Initialize runs, so Update, AddBuff and the queries all depend on
        // it having been called.
        m_buffList = new List<IBuff>();
    }

    override public void Destroy()
    {
    }

    // ====================================
    // function/Event
    // ====================================
    private void Update()
    {
        // Finished buffs are first copied into a separate list, because removing from m_buffList
        // while enumerating it would throw.
        List<IBuff> finishList = m_buffList.FindAll(x => x.IsFinish() == true);
        foreach(IBuff finish in finishList)
        {
            System.IDisposable disposable = finish as System.IDisposable;
            if( disposable != null )
            {
                disposable.Dispose();
            }
            m_buffList.Remove (finish);
        }
    }

    public void AddBuff(IBuff buff)
    {
        m_buffList.Add(buff);
    }
    public void RemoveBuffAll()
    {
        foreach(IBuff buff in m_buffList)
        {
            var dispose = buff as System.IDisposable;
            if( (dispose==null) )
            {
                continue;
            }
            dispose.Dispose();
        }

        // Clear comes after the loop, since clearing inside the foreach would invalidate its
        // enumerator.
        m_buffList.Clear();
    }
    public bool isBuffExist(BuffType type)
    {
        // Find returns null when no buff of that type is present, which gives false; duplicates of
        // one type still give a single true.
        return (null != m_buffList.Find( x => x.GetType() == type));        
    }

    public List<BuffType> GetCurrentActiveBuff()
    {
        List<BuffType> outList = new List<BuffType>();
        foreach(IBuff buff in m_buffList)
        {
            outList.Add (buff.GetType());
        }
        return outList;
    }
}

/*
 * Keeps one on/off flag per boost kind for a single run. Initialize must run first, and it sets
 * every kind, including any added later, to false. SetBoostUse picks a boost, and BoostUse spends
 * it.
 */
using System.Collections.Generic;
using PelbeLor.Library.Unity;

/// <summary>
/// 이번 판에 고른 부스트
/// </summary>
public class BoostManager : TMonoSingleton<BoostManager>
{
    Dictionary<BoostType, bool> m_boostUseDict;

    public override void Initialize()
    {
        m_boostUseDict = new Dictionary<BoostType, bool>();
        foreach (BoostType type in System.Enum.GetValues(typeof(BoostType)))
            m_boostUseDict.Add(type, false);
    }

    public void SetBoostUse(BoostType type, bool isUse)
    {
        m_boostUseDict[type] = isUse;
    }

    public bool GetBoostUse(BoostType type)
    {
        return m_boostUseDict[type];
    }

    /// <summary>
    /// 부스트를 써 버린다. 남아 있었으면 true
    /// </summary>
    public bool BoostUse(BoostType type)
    {
        // Spending clears the flag, so a second BoostUse of the same kind returns false until
        // SetBoostUse sets it again.
        if (!m_boostUseDict[type])
            return false;

        m_boostUseDict[type] = false;
        return true;
    }
}

using PelbeLor.Library.Unity;

/// <summary>
/// 미션 하나의 정보와 클리어 상태. 클리어 여부 저장은 MissionManager 가 한다.
/// </summary>
public class MissionInfo
{
    MissionData m_missionData;
    bool m_missionClear;

    public bool MissionClear
    {
        get { return m_missionClear; }
    }

    /// <summary>
    /// 미션 행을 읽고 클리어 상태를 초기화 (레벨업 때도 다시 불린다)
    /// </summary>
    public void Init(int missionId)
    {
        m_missionData = TMonoSingleton<DataManager>.Instance.missionDataStorage.GetMissionData(missionId);
        m_missionClear = false;
    }

    public void MissionSkip()
    {
        m_missionClear = true;
    }

    public int GetMissionCost()
    {
        return m_missionData.skipCost;
    }

    public string GetMissionText()
    {
        return m_missionData.text;
    }

    public MissionType GetMissionType()
    {
        return m_missionData.missionType;
    }

    public bool GetMissionClear()
    {
        return m_missionClear;
    }

    /// <summary>
    /// 이번 게임의 미션 카운트가 목표에 닿았으면 클리어로 바꾼다.
    /// 한 번 클리어한 미션은 계속 클리어. (MissionManager.CheckClearChange 는 이 값과 이전 값을 비교한다)
    /// </summary>
    public bool ClearCheck()
    {
        if (TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[m_missionData.missionType] >= m_missionData.goal)
        {
            m_missionClear = true;
        }
        return m_missionClear;
    }
}

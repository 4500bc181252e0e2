using System.Collections.Generic;

/// <summary>
/// 미션 (MissionData.json). 키는 미션 레벨 L 에 대해 L*3-2 ~ L*3.
/// </summary>
public class MissionData
{
    public MissionType missionType;
    public int goal;                    // 한 게임의 MissionCountDict[missionType] 목표
    public int skipCost;                // 건너뛰기 코인
    public string text;                 // 문자열 키 (목표 수치가 들어간 완성된 문장)
}

public class MissionDataStorage : DataStorage<MissionData>
{
    public MissionDataStorage(Dictionary<int, MissionData> pack) : base(pack)
    {
    }

    public MissionData GetMissionData(int id)
    {
        return m_dataPack[id];
    }
}

using System.Collections.Generic;

/// <summary>
/// 스테이지 (StageData.json). 키는 스테이지 번호(1부터).
/// </summary>
public class StageData
{
    public int bossSpawnFishCount;      // 보스가 나오기까지 잡을 물고기 수
}

public class GameStageDataStorage
{
    Dictionary<int, StageData> m_stageDataPack;
    int m_lastStage;

    public GameStageDataStorage(Dictionary<int, StageData> pack)
    {
        m_stageDataPack = pack;
        foreach (int stage in pack.Keys)
        {
            if (stage > m_lastStage)
                m_lastStage = stage;
        }
    }

    /// <summary>
    /// 마지막 스테이지 이후는 마지막 스테이지 값을 쓴다.
    /// </summary>
    public StageData GetStageData(int stage)
    {
        StageData data;
        if (m_stageDataPack.TryGetValue(stage, out data))
            return data;
        return m_stageDataPack[stage > m_lastStage ? m_lastStage : 1];
    }
}

using System.Collections.Generic;

/// <summary>
/// 스테이지 (StageData.json). 키는 스테이지 번호(1부터).
/// </summary>
public class StageData
{
    public int bossSpawnFishCount;      // 보스가 나오기까지 잡을 물고기 수
}

public class GameStageDataStorage : DataStorage<StageData>
{
    public GameStageDataStorage(Dictionary<int, StageData> pack) : base(pack)
    {
    }

    /// <summary>
    /// 마지막 스테이지 이후는 마지막 스테이지 값을 쓴다.
    /// </summary>
    public StageData GetStageData(int stage)
    {
        return getDataOrLast(stage);
    }
}

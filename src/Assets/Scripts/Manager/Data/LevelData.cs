using System.Collections.Generic;

/// <summary>
/// 물고기 웨이브 난이도 (LevelData.json). 키는 레벨(= 스테이지 번호, 1부터).
/// </summary>
public class LevelData
{
    public float continousInterval;     // 웨이브 간격(초), 피버 시간 이하
    public int quantityMin;             // 웨이브당 물고기 수
    public int quantityMax;
    public float feverQuantity;         // 피버 물고기 배수
    public int continuousProb;          // 웨이브를 한 마리씩 내보낼 확률(%), 아니면 한꺼번에
    public float continuousSpawnInterval; // 한 마리씩 내보낼 때 간격(초)
    public int specialProb;             // 웨이브에 특수 물고기(피버, 더블, 시간, 슬로우)가 섞일 확률(%)
    public int bombProb;                // 폭탄이 섞일 확률(%)
    public int bottleProb;              // 병이 섞일 확률(%)
}

public class LevelDataStorage : DataStorage<LevelData>
{
    public LevelDataStorage(Dictionary<int, LevelData> pack) : base(pack)
    {
    }

    /// <summary>
    /// 마지막 레벨 이후는 마지막 레벨 값을 쓴다.
    /// </summary>
    public LevelData GetLevelData(int level)
    {
        return getDataOrLast(level);
    }
}

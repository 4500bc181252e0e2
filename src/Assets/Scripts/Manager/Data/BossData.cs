using System.Collections.Generic;

/// <summary>
/// 보스 전투 수치 (BossData.json). 키는 BossModelData 와 같은 보스 id.
/// </summary>
public class BossData
{
    public float bossHP;                // 공격력 1 기준 타격 수
    public float attackPower;           // 보스에게 맞으면 줄어드는 시간(초)
    public int[] punch;                 // 왼손, 오른손, 양손 공격 가중치 (BossHandState 순서)
    public float[] attackPeriod;        // 공격 전 대기 시간 후보
    public float appearTime;
    public float avoidTime;             // 한손 공격 피하기 제한 시간
    public float defenceTime;           // 양손 공격 막기 제한 시간
    public float attackMotionTime;
    public float winTime;

    // 클리어 보너스
    public float addScore;
    public float addTime;
    public float bonusScoreConstant;
    public float bossBestTime;          // 이 시간 안에 잡으면 별 3개
    public float bossBaseTime;          // 별 2개

    // 양손 공격 때 나오는 숫자 포인트와 빨간 포인트 수 (합 10 이하)
    public int pointCount;
    public int redPointCount;
}

public class BossDataStorage : DataStorage<BossData>
{
    public BossDataStorage(Dictionary<int, BossData> pack) : base(pack)
    {
    }

    public BossData GetBossData(int id)
    {
        return m_dataPack[id];
    }

    public int GetPointCount(int bossId)
    {
        return m_dataPack[bossId].pointCount;
    }

    public int GetRedPointCount(int bossId)
    {
        return m_dataPack[bossId].redPointCount;
    }
}

using System.Collections.Generic;

/// <summary>
/// 강화 단계별 수치 (UpgradeData.json). 키는 강화 레벨 1~20.
/// price 는 다음 레벨로 올리는 가격.
/// </summary>
public class UpgradeData
{
    public int price;
    public float scoreBonus;            // 점수 배율 (1 = 보너스 없음)
    public float staminaBonus;          // 플레이 시간(초), 기본 40 포함
    public float attackDamage;          // 보스 공격력 배율
}

public class UpgradeDataStorage : DataStorage<UpgradeData>
{
    public UpgradeDataStorage(Dictionary<int, UpgradeData> pack) : base(pack)
    {
    }

    public UpgradeData GetUpgradeData(int level)
    {
        return m_dataPack[level];
    }
}

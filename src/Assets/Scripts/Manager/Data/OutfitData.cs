using System.Collections.Generic;

/// <summary>
/// 곰 의상 (OutfitData.json). 키는 (int)OutfitType 0~8.
/// </summary>
public class OutfitData
{
    public string name;                 // 문자열 키
    public string description;          // 문자열 키
    public ItemEffectType effectType;
    public float effectValue;
    public string unlockCondition;      // "level" 이면 미션 레벨로 해금, 아니면 문자열 키
    public int unlockLevel;             // 미션 해금 레벨 (5 * (int)OutfitType), 미션 해금이 아니면 0 (기본 곰, 구매, 공유 보상)
    public float cashPrice;             // 달러
}

public class OutfitDataStorage : DataStorage<OutfitData>
{
    public OutfitDataStorage(Dictionary<int, OutfitData> pack) : base(pack)
    {
    }

    public Dictionary<int, OutfitData> OutfitDataPack
    {
        get { return m_dataPack; }
    }
}

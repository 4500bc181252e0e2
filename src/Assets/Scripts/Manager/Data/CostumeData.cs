using System.Collections.Generic;

/// <summary>
/// 착용 아이템 (CostumeData.json). 키 0~49, 0 은 아이템 없음.
/// </summary>
public class CostumeData
{
    public string itemFileName;         // item/<이름>, 끝 두 자리가 아이콘 번호
    public string description;          // 문자열 키 (아이템 이름)
    public ItemEffectType effectType;
    public float effectValue;
    public float cashPrice;             // 달러
}

public class CostumeDataStorage : DataStorage<CostumeData>
{
    public CostumeDataStorage(Dictionary<int, CostumeData> pack) : base(pack)
    {
    }

    public Dictionary<int, CostumeData> CostumeDataPack
    {
        get { return m_dataPack; }
    }
}

using System.Collections.Generic;

/// <summary>
/// 코인 상품 (PurchaseData.json). 키 1~6 = BigBear_coin_tier1~6.
/// </summary>
public class PurchaseData
{
    public string name;                 // 문자열 키
    public int value;                   // 지급 코인
}

public class PurchaseDataStorage : DataStorage<PurchaseData>
{
    public PurchaseDataStorage(Dictionary<int, PurchaseData> pack) : base(pack)
    {
    }

    public PurchaseData GetPurchaseData(int id)
    {
        return m_dataPack[id];
    }
}

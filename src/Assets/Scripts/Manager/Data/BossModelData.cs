using System.Collections.Generic;

/// <summary>
/// 보스 모양과 보상 (BossModelData.json). Model 1000 은 유저가 만든 보스.
/// </summary>
public class BossModelData
{
    public int Model;                   // 0~4 : 자식 "Boss00"~"Boss04", 1000 : 유저 보스
    public int FaceSpriteId;            // UIBossState.BossImg 인덱스
    public string Name;                 // 문자열 키
    public List<string> HatList;        // Boss/ 아래 스프라이트 이름, "" 는 없음
    public List<string> GlasseList;
    public List<string> AccList;
    public List<string> BossSpeechList; // 문자열 키
    public int CoinProb;                // 타격마다 코인이 나올 확률(%)
    public int CoinMin;
    public int CoinMax;
    public int Coin;                    // 클리어 코인
}

public class BossModelDataStorage : DataStorage<BossModelData>
{
    public BossModelDataStorage(Dictionary<int, BossModelData> pack) : base(pack)
    {
    }

    public Dictionary<int, BossModelData> BossModelDataPack
    {
        get { return m_dataPack; }
    }
}

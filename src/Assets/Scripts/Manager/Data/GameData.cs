using System.Collections.Generic;

/// <summary>
/// 게임 기본 수치 (GameData.json, 행 1 만 쓴다)
/// </summary>
public class GameData
{
    // 점수
    public int SalmonNomalScore;
    public int SalmonPerfectScore;
    public int SalmonComboScore;        // 한 번에 3마리 이상
    public int SalmonContinueScore;     // 연속 콤보마다

    // 물고기 효과 시간 (초)
    public float GoldsalmonFeverTime;
    public float TurtleSlowTime;
    public float CatfishAddDoubleScoreTime;
    public float UnagiAddPlayTime;
    public float BottleSubPlayTime;

    // 부스트
    public float timeUpValue;           // 시간 부스트로 늘어나는 초
    public float scoreUpValue;          // 점수 부스트의 점수 배율 증가
    public int scoreUpCoin;
    public int timeUpCoin;
    public int shieldCoin;

    // 이어하기
    public int continueCoin;
    public float extraTime;

    // 코인
    public int blindGiftCoin;           // 뽑기 가격
    public int dailyCoin;
    public int freeCoin;
}

public class GameDataStorage : DataStorage<GameData>
{
    public GameDataStorage(Dictionary<int, GameData> pack) : base(pack)
    {
    }

    public GameData GetGameData(int id)
    {
        return m_dataPack[id];
    }
}

/// <summary>
/// 미션 종류. 이름이 곧 "Mission/" 아래의 아이콘 이름
/// </summary>
public enum MissionType
{
    /// <summary>
    /// Members are numbered from 0 in order, so Hit is 0, which is also the value of an unset
    /// MissionType.
    /// </summary>
    Hit,
    Score,
    Coin,
    Combo,
    ContinueCoin,
    BossCombo,
    BossPartsAll,
    BossHat,
    BossSunglasses,
    BossBody,
    AbsolutePitFishRepeat,
    DoubleFeverCut,
    KeepCut,
    RageBottle,
    kFishCutEelFish,
    kGoldSalmon,
    kPerfect,
    kTotalFish,
    kTurtle,

    /// <summary>
    /// Each numbered group is five consecutive values, so Salmon00 + 2 as an integer is Salmon02.
    /// </summary>
    Salmon00,
    Salmon01,
    Salmon02,
    Salmon03,
    Salmon04,

    Boss00,
    Boss01,
    Boss02,
    Boss03,
    Boss04,

    Boss100,
    Boss101,
    Boss102,
    Boss103,
    Boss104,

    BossAvoidOneHand,
    BossAvoidTwoHand,
}

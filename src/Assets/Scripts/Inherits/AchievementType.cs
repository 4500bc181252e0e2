/// <summary>
/// 업적 종류. UserProperty.AchievementList 의 인덱스로 저장되므로 값을 바꾸지 않는다
/// </summary>
public enum AchievementType
{
    kTotalSalmon,
    kBomb,
    kCatFish,
    kBottle,
    kGoldSalmon,
    kUnagi,
    kTurtle,
    kFishCutEelFish,
    kConsecutivePerfect,
    HappyBomb,
    AngryBottle,
    BigCat,
}

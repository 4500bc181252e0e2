/// <summary>
/// 스폰 종류. Salmon.Id 0~4 가 kRed~kGreen
/// </summary>
public enum SpawnType
{
    /// <summary>
    /// Order matters: spawn code picks a salmon colour by casting the integers kRed through kGreen.
    /// </summary>
    kRed,
    kPurple,
    kBlue,
    kYellow,
    kGreen,
    kFever,
    kSlow,
    kDouble,
    kTime,
    kBomb,
    kBottle,
    kInvalid,
}

/// <summary>
/// Steps of a gacha draw, with kInvalid as the unset zero value.
/// </summary>
public enum GachaState
{
    kInvalid,
    kTap,
    kGetItem,
    kBingo,
}

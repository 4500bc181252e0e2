/// <summary>
/// Three boost kinds; BoostManager keeps one on/off flag for each.
/// </summary>
public enum BoostType
{
    kScore,
    kStamina,
    kShield,
}

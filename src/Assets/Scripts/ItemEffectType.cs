/// <summary>
/// 의상과 아이템의 효과. kAttackDamage ~ kScoreBonus 는 비율(%), 나머지는 초 단위
/// </summary>
public enum ItemEffectType
{
    kNone,
    kAttackDamage,
    kBossClearBonus,
    kBossGaugeValue,
    kCoinBonus,
    kScoreBonus,
    kStaminaTime,
    kFeverTime,
    kSlowTime,
    kDoubleTime,
    kBottleTime,
}

using PelbeLor.Library.Unity;

/// <summary>
/// 강화 레벨(UserManager × UpgradeData)과 입은 의상, 착용 아이템의 효과로 정해지는 능력치
/// </summary>
public class GameStatManager : TMonoSingleton<GameStatManager>
{
    public override void Initialize()
    {
    }

    /// <summary>
    /// 플레이 시간(초)
    /// </summary>
    public float StaminaBonus
    {
        get { return getUpgradeData(UserManager.Instance.StaminaLevel).staminaBonus + getEffectValue(ItemEffectType.kStaminaTime); }
    }

    /// <summary>
    /// 보스에게 한 번에 주는 피해
    /// </summary>
    public float AttackDamage
    {
        get { return getUpgradeData(UserManager.Instance.AttakDamageLevel).attackDamage * (1f + getEffectValue(ItemEffectType.kAttackDamage)); }
    }

    /// <summary>
    /// 점수 배율
    /// </summary>
    public float ScoreBonus
    {
        get { return getUpgradeData(UserManager.Instance.ScoreBonusLevel).scoreBonus * (1f + getEffectValue(ItemEffectType.kScoreBonus)); }
    }

    /// <summary>
    /// 보스에게 맞았을 때 덜 잃는 시간(초). 이 효과를 가진 강화나 의상은 없다
    /// </summary>
    public float BoosDamageBonus
    {
        get { return 0f; }
    }

    public float BossClearBonus { get { return getEffectValue(ItemEffectType.kBossClearBonus); } }
    public float BossGaugeBonus { get { return getEffectValue(ItemEffectType.kBossGaugeValue); } }
    public float CoinBonus { get { return getEffectValue(ItemEffectType.kCoinBonus); } }
    public float FeverTime { get { return getEffectValue(ItemEffectType.kFeverTime); } }
    public float SlowTime { get { return getEffectValue(ItemEffectType.kSlowTime); } }
    public float DoubleTime { get { return getEffectValue(ItemEffectType.kDoubleTime); } }
    public float BottleBonus { get { return getEffectValue(ItemEffectType.kBottleTime); } }

    UpgradeData getUpgradeData(int level)
    {
        return DataManager.Instance.UpgradeDataStorage.GetUpgradeData(level);
    }

    /// <summary>
    /// 입은 의상과 착용 아이템 중 해당 효과의 합
    /// </summary>
    float getEffectValue(ItemEffectType type)
    {
        float value = 0f;

        OutfitData outfit = DataManager.Instance.OutfitDataStorage.OutfitDataPack[(int)CostumeManager.Instance.CurrentOutfitType];
        if (outfit.effectType == type)
            value += outfit.effectValue;

        CostumeData costume = DataManager.Instance.costumeDataStorage.CostumeDataPack[UserManager.Instance.GetCurrentItemId];
        if (costume.effectType == type)
            value += costume.effectValue;

        return value;
    }
}

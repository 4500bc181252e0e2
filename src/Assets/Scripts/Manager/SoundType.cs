/// <summary>
/// BGM 을 먼저(kBgmRiver 가 마지막), 그 다음 SoundBox.FxClip 순서의 효과음
/// </summary>
public enum SoundType
{
    /// <summary>
    /// kInvalid is 0, the value an unset SoundType field holds.
    /// </summary>
    kInvalid,

    kBgmMain,
    kBgmInGame,
    kBgmAlert,
    kBgmBoss,
    kBgmRiver,

    /// <summary>
    /// The values from here on are consecutive, so inserting an entry in the middle shifts every
    /// later value by one.
    /// </summary>
    kFxBombBurning,
    kFxBombExplode,
    kFxBombToss,
    kFxBossAppear,
    kFxBossHit,
    kFxBossNumber,
    kFxBottleBreak,
    kFxBottleToss,
    kFxButton,
    kFxCoinFree,
    kFxCoinVariation,
    kFxFever,
    kFxFishCut,
    kFxFishCutPerfect,
    kFxFishCutSpecial,
    kFxFishToss,
    kFxFishTossSpecial,
    kFxGachaPick,
    kFxGachaShuffle,
    kFxGameover,
    kFxLevelUp,
    kFxList_focus,
    kFxPlayerDefeat,
    kFxPlayerDodge,
    kFxPlayerHit,
    kFxPlayerSwipe,
    kFxPlayerWin,
    kFxPopupAppear,
    kFxResult,
    kFxShield,
}

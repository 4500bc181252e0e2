/// <summary>
/// Named effect states; the last, kIce, has the value 9.
/// </summary>
public enum EffectState
{
    kHit,
    kCount,
    kDanger,
    kJudgement,
    kResult,
    kFever,
    kSlow,
    kDouble,
    kGameOver,
    kIce,
}

public enum BossState
{
    /// <summary>
    /// kInvalid is the resting state before Initialize and after Disable.
    /// </summary>
    kInvalid,
    kAppear,
    kIdle,
    kReady,
    kAttack,
    kAttackMiss,
    kWin,
    kLose,
}

/// <summary>
/// BossData.punch 의 열 순서 (왼손, 오른손, 양손)
/// </summary>
public enum BossHandState
{
    kLeft,
    kRight,
    kTwoHand,
    kInvalid,
}

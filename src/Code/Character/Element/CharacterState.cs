/// <summary>
/// Character states, plus DeadType, which names what ended the character.
/// </summary>
public enum CharacterState
{
    kInvalid,
    kIdle,
    kAttack,
    kHit,
    kAvoid,
    kLose,
    kWin,
    kDie,
    kGacha,
}

public enum DeadType
{
    kInvalid,
    kTimeOver,
    kBoss,
    kBomb,
}

/// <summary>
/// Character effect states; kSuprise is 0 and kFever is 2.
/// </summary>
public enum CharacterEffectState
{
    kSuprise,
    kShine,
    kFever,
}

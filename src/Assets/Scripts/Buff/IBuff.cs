/// <summary>
/// Names three buff kinds; a buff reports its kind and whether it has finished.
/// </summary>
public enum BuffType
{
    kDouble,
    kFever,
    kSlow,
}

public interface IBuff
{
    bool IsFinish();
    BuffType GetType();
}

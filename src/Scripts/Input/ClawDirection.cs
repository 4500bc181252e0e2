/// <summary>
/// Left or right claw, with kInvalid as the unset zero value.
/// </summary>
public enum ClawDirection
{
    kInvalid,
    kLeft,
    kRight,
}

/// <summary>
/// Message popup button sets; Invaild, value 0, is an unset field's default.
/// </summary>
public enum MessagePopUpType
{
    Invaild,
    Ok,
    OkAndCanCel,
}

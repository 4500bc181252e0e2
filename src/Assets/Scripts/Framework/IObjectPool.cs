/// <summary>
/// ObjectPool 이 재사용 가능 여부를 묻는다
/// </summary>
public interface IObjectPool
{
    /// <summary>
    /// Return true once this object may be handed out again.
    /// </summary>
    bool isReusable();
}

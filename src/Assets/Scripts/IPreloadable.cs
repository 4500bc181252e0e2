/// <summary>
/// 로딩 시 미리 준비하고 끝나면 callback 을 부른다
/// </summary>
public interface IPreloadable
{
    void Load(System.Action callback);
}

/// <summary>
/// 로딩 화면. 로더가 열고 닫는다
/// </summary>
public class UILoading : UIBase
{
}

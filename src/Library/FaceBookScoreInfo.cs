/// <summary>
/// 페이스북 친구 한 명의 점수
/// </summary>
public class FaceBookScoreInfo
{
    public string UserId;
    public string UserName;
    public int Score;
}

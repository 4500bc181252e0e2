/// <summary>
/// 페이스북 친구 한 명의 점수
/// </summary>
public class FaceBookScoreInfo
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public int Score { get; set; }
}

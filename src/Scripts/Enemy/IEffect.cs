/// <summary>
/// 발톱에 베였을 때의 처리
/// </summary>
public interface IEffect
{
    void DoEffect(UnityEngine.Collider2D collider);
}

public interface IEnemy
{
}

using UnityEngine;

/// <summary>
/// 보스 보너스 숫자 하나하나에 붙어 "BossPlus_disappear" 클립의 이벤트를 받는다
/// </summary>
public class AnimationEvent : MonoBehaviour
{
    /// <summary>
    /// 사라지는 애니메이션이 끝나면 숫자를 묶은 부모를 끈다
    /// </summary>
    public void EndAnimation()
    {
        transform.parent.gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// 보스 보너스 숫자 하나하나에 붙어 "BossPlus_disappear" 클립의 이벤트를 받는다
/// </summary>
public class AnimationEvent : MonoBehaviour
{
}

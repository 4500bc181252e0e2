using System.Collections;
using UnityEngine;

/// <summary>
/// 흐르는 강 배경("NewBackground")의 애니메이션: 슬로우 동안 멈추고, 보스를 이기면 잠깐 빨리 감는다
/// </summary>
public class BackGroundController : MonoBehaviour
{
    const float m_kFastForwardSpeed = 3f;

    Animator m_animator;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    public void PauseBackGroundAni()
    {
        m_animator.speed = 0f;
    }

    public void RemuseBackGroundAni()
    {
        m_animator.speed = 1f;
    }

    /// <summary>
    /// delay 초 뒤 duration 초 동안 빨리 감는다
    /// </summary>
    public void FastForward(float delay, float duration)
    {
        StartCoroutine(fastForward(delay, duration));
    }

    IEnumerator fastForward(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        m_animator.speed = m_kFastForwardSpeed;
        yield return new WaitForSeconds(duration);
        m_animator.speed = 1f;
    }
}

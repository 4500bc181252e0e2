using PelbeLor.Library;
using UnityEngine;

/// <summary>
/// 히트 텍스트 생성 관련 기본 함수 및 변수 정의
/// </summary>
public class TextEffectBase : MonoBehaviour,ITextEffect,IObjectPool
{
	//텍스트 애니메이선 스트링.
	private const string m_animationString = "fx_text_perpect";

	//누적 힛 시간.
	private float m_hitTime;
	//텍스트 이미지 뷰 변수.
	private Animator m_animator;

	//GetMethod.
	public Animator GetAnimator { get { return m_animator; } }
	//GetMethod.
	public string GetAnimationString { get { return m_animationString; } }
    
	//초기화.
	public virtual void InitbasicInfo()
	{
		m_animator = transform.FindChild(m_animationString).GetComponent<Animator>();
	}

	//초기화.
	public virtual void Initialize(Vector3 _pos, int _activeTextCount)
	{
		//누적 힛 시간 초기화.
		m_hitTime = 0;

		//이펙트 위치 초기화.
		transform.position = _pos;

        //오브젝트를 활성화 시킨다.
        gameObject.SetActive(true);

		//다시 이펙트가 실행되도록 애니메이션을 플레이한다.
		m_animator.Play(m_animationString);
	}

	//상속 함수.
	//이펙트 애니메이션이 끝났는지에 대한 상태 함수.
	public bool IsHit()
	{
		//애니메이션이 실행중인 Present TimeState를 받아온다.
		AnimatorStateInfo curAnimStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

		//만약 애니메이션의 현재 스테잇 인포에 이름이 string된 이름이 없거나 뒤에 추가로 붙어 비어 있으면
        if (!curAnimStateInfo.IsName(m_animationString) || curAnimStateInfo.length == 0f)
        {
            //다시 애니메이션을 플레이한다.
            m_animator.Play(m_animationString);
        }
        else
        {
            //시간을 더한다.
            m_hitTime += Time.deltaTime;

            //시간이 애니메이션 길이보다 크거나 같으면.
            if (m_hitTime >= curAnimStateInfo.length)
            {
                return true;
            }
        }

        return false;
	}

	//리유저블 확인 함수. 오직 풀에서만 쓰일 것이다.
	public bool isReusable()
	{
		return !gameObject.activeSelf;
	}

} //end of TextEffectBase

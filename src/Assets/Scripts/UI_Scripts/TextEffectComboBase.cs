using PelbeLor.Library.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 콤보 텍스트 생성 할 수 있는 추가 기능 정의
/// 오직 콤보 텍스트만을 만들어냄.
/// </summary>
public class TextEffectComboBase : TextEffectBase
{
	//숫자 스프라이트 배열
	public Sprite[] NumSet;
	//이미지 반 너비
	private float m_imgHlafWidth;
	//숫자 리스트.
	private List<GameObject> m_numList;

	public float ImgHlafWidth { get { return m_imgHlafWidth; } set { m_imgHlafWidth = value; } }
	public List<GameObject> GetNumList { get { return m_numList; } }

	public override void InitbasicInfo()
	{
		base.InitbasicInfo();

		m_numList = new List<GameObject>();
	}

	/// <summary>
	/// Counts decimal digits: 0 gives 1 and 123 gives 3. Division truncates toward zero, so -45
	/// gives 2 and the sign is not counted.
	/// </summary>
	public int GetDigit(int _number)
	{
		int digit = 1;
		int copyNum = _number; // 변경 될 수 있으니 복사해둠

		copyNum = copyNum / 10; // 10으로 나누어서 자릿수 구함

		// 10으로 나눈 몫이 0일때까지 반복
		while (copyNum != 0)
		{
			copyNum /= 10;
			digit++;
		}
		return digit;
	}

	public GameObject CreateNumber(int _num, int _digit, Vector3 scaleVec3)
	{
        GameObject number = new GameObject();
		GameObject realText = new GameObject();

		//넘버스프라이트렌더러
		SpriteRenderer NumTextRender = realText.AddComponent<SpriteRenderer>();
		NumTextRender.sprite = NumSet[_num];
        NumTextRender.sortingOrder = 50;
        //넘버애니메이터
        Animator numtextAnim = realText.AddComponent<Animator>();
		// Every digit shares this object's controller, so all digits play the same animation.
		numtextAnim.runtimeAnimatorController = GetAnimator.runtimeAnimatorController;

		//사이즈 조정해주는곳.
		
		//realText 는 animation 을 해주어야함.
		realText.transform.localScale = scaleVec3;
		//number = 이미지 사이즈 조정하는곳
		number.transform.localScale = scaleVec3;

        Vector3 numberPos = this.transform.position;
        //숫자 이미지 크기만큼 한자리를 더 옆으로 밀어준다.
        numberPos.x += m_imgHlafWidth + (_digit * NumSet[_digit].bounds.extents.x * 2F * scaleVec3.x);

        //여기서 실제 아이템 Text InGame에서 뿌려지는곳 포지션을 조정해줌.
        number.transform.position = numberPos;
		//실제 텍스트 자식으로 2차원넘버.
		realText.transform.SetParent(number.transform);

        return number;
	}

	//콤보에서 비활성화 시킬 수 있는게 필요했다...!
	public void Disable()
	{
        // m_numList exists only after InitbasicInfo has run.
        for(int i = m_numList.Count - 1; i >= 0; --i)
        {
            Destroy(m_numList[i].gameObject);
        }
		gameObject.SetActive(false);
	}
} //end of TextEffectComboBase

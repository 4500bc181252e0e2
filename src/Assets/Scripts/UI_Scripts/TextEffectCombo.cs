using PelbeLor.Library.Unity;
using UnityEngine;

public class TextEffectCombo : TextEffectComboBase
{
	//카메라 화면 크기- 전역임
	private Vector3 m_cameraSize;
	
	private void Awake()
	{
		//초기화.
		InitbasicInfo();
        //이미지 반 너비 측정.
        ImgHlafWidth = GetAnimator.transform.FindChild("combo00").GetComponent<SpriteRenderer>().bounds.extents.x * 0.8F;
        //카메라 화면 크기 저장
        m_cameraSize = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
    }

	private void Update()
	{
		//부모쪽 스프라이트 색을 바꿔주는데 모든 요소를 바꿔주어야한다.
		//숫자 스프라이트 렌더러 색을 this스프라이트 컬러 색으로 바꿔줌.
		for (int i = 0; i < GetNumList.Count; ++i)
		{
			if (GetNumList[i] != null)
			{
				GetNumList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = GetAnimator.transform.GetChild(0).GetComponent<SpriteRenderer>().color;
			}
		}

		//이펙트를 다 실행해서 비활성화 해야 하는 조건이 충족되면.
		if (IsHit())
		{
			// 리소스 삭제
			for (int i = 0; i < GetNumList.Count; ++i)
			{
				if (GetNumList[i] != null)
					Destroy(GetNumList[i].gameObject);
			} //end of i loop
			//숫자 리스트가 가지고 있는 인덱스 비우기.
			GetNumList.Clear();
			//이펙트를 비활성화시킨다.
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.RemoveActiveList(gameObject);
			gameObject.SetActive(false);

		}
	}

	//초기화.
	//추가로 콤보 이펙트에 필요한 숫자 이펙트를 표현.
	public void Initialize(Vector3 _pos, int _activeTextCount, int _number)
	{
		int digit = GetDigit(_number);
        //1자리당 이미지 너비
        float unitX = m_cameraSize.x / 10F ;
		//X값이 양수일때
		float newX;
		if (_pos.x > 0F)
		{
            newX = _pos.x + (digit * unitX);
        }
		//X값이 음수일때
		else
		{
			newX = _pos.x;
		}

		//위치적인 값을 설정해 주어야할 필요가 있음. (새로운 포스로.)
		if (newX > m_cameraSize.x / 2F - ImgHlafWidth)
		{
            newX = m_cameraSize.x - (digit * unitX) - (unitX * 5);
            _pos.x = newX;
        }
		else if (newX < -m_cameraSize.x / 2F + ImgHlafWidth)
		{
            newX = -m_cameraSize.x / 2F;
            _pos.x = newX;
        }

		Initialize(_pos, _activeTextCount);

		//숫자 이펙트 붙이기.
		for (int i = 0; i < digit; ++i)
		{
			int num = 0;
			if (i == 0)
			{
                //10으로 나눈 나머지 값이 숫자다.
                num = _number % 10;
			}
			else
			{
				num = (_number % (int)(Mathf.Pow(10F, (i + 1))) / (int)(Mathf.Pow(10F, i)));
			}

			int reverseIndex = (digit - i);
			GameObject numberObj = CreateNumber(num, reverseIndex, Vector3.one);
			numberObj.transform.SetParent(transform);
			GetNumList.Add(numberObj);

		} //end of i loop
		

	} //end of Initialize function
} //end of TextEffectCombo Class

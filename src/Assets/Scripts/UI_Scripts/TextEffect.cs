using UnityEngine;
using PelbeLor.Library.Unity;

//콤보, 퍼펙트 이펙트
public class TextEffect : TextEffectBase
{
	private void Awake()
	{
		//초기화.
		InitbasicInfo();
	}

	private void Update()
	{
		//이펙트를 다 실행해서 비활성화 해야 하는 조건이 충족되면.
		if (IsHit())
		{
			//이펙트를 비활성화시킨다.
			gameObject.SetActive(false);
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.RemoveActiveList(gameObject);
		}
	}
}

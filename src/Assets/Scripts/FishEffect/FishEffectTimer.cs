/*
 * Runs timed double, fever and slow effects. SetFishEffect either resets the time of an effect the
 * UI already shows, or starts its end method repeating through InvokeRepeating and adds the state
 * to the active list. Each end method runs again and again until the UI reports the time used up,
 * or until play is a boss battle or not in progress. It then cancels its own repeat, removes the
 * state and sends the rest of the list to the UI for layout. Initialize must run first, since it
 * creates the list and the name map.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using System.Collections.Generic;

public class FishEffectTimer : MonoBehaviour
{
	// 이펙트 활성화 목록
	private List<EffectState> m_activeEffectStateList;
	// 이펙트 함수이름들
	private Dictionary<EffectState, string> m_stateMethodName;
	// 피버 간격 텀 시간
	private float m_feverPopTime;

	// 활성화 목록 Getter
	public List<EffectState> GetActiveEffectStateList { get { return m_activeEffectStateList; } }

	// 효과 이벤트 초기화
	public void Initialize()
	{
		//활성화 목록 정리
		m_activeEffectStateList = new List<EffectState>();
		m_activeEffectStateList.Clear();
		//효과 이벤트 함수 이름(코루틴 취소용)
		m_stateMethodName = new Dictionary<EffectState, string>();
		// These strings must match the private method names exactly, because InvokeRepeating and
		// CancelInvoke find methods by name; with a typo the end method never runs.
		m_stateMethodName.Add(EffectState.kDouble, "endDouble");
		m_stateMethodName.Add(EffectState.kFever, "endFever");
		// Only these three states have entries, so SetFishEffect with any other state that is not
		// already active throws KeyNotFoundException at the lookup.
		m_stateMethodName.Add(EffectState.kSlow, "endSlow");
		// 피버 시간 0초로 초기화
		m_feverPopTime = 0;
	}

	// 리셋 및 게임종료시 효과창 정리
	public void ClearEffectList()
	{
		//활성화 목록에 있는 목록 끄기
		for(int i = 0; i < m_activeEffectStateList.Count; ++i)
			TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(m_activeEffectStateList[i], false, string.Empty);
		//활성화 목록리스트 정리
		m_activeEffectStateList.Clear();
	}

	// 특정효과 활성화 여부
	public bool IsSpecial(EffectState _state)
	{
		// Reads the UI's own active flag rather than m_activeEffectStateList, so it can differ
		// from the list while an end method is still running.
		return TMonoSingleton<UIManager>.Instance.uiEffect.IsEffectActive(_state);
	}
	
	// 각각의 특별 효과 세팅
	public void SetFishEffect(EffectState _state, float _time)
	{
		bool isActive = TMonoSingleton<UIManager>.Instance.uiEffect.IsEffectActive(_state);

		// An effect that is already active only gets its time reset; a second InvokeRepeating
		// would run the end method twice per repeat and add a duplicate list entry.
		if (isActive)
		{
			TMonoSingleton<UIManager>.Instance.uiEffect.SetFishEffectHitTime(_state, _time);
			TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(_state, true, string.Empty);
		}
		else
		{
			// The first call comes at once, and the repeat interval is this frame's deltaTime, so
			// the end method runs about once per frame.
			InvokeRepeating(m_stateMethodName[_state], 0f, Time.deltaTime);
			TMonoSingleton<UIManager>.Instance.uiEffect.SetFishEffectHitTime(_state, _time);
			TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(_state, true, string.Empty);
			m_activeEffectStateList.Add(_state);
		}

		// The UI is given the whole list after every change so it can lay out the active effect
		// icons.
		TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
        // This runs on both the new and the reset path, so extending a fever calls StopSpawn again
        // and extending a slow shows the ice effect again.
        switch (_state)
        {
            case EffectState.kFever:
                TMonoSingleton<GameManager>.Instance.gameWorld.character.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kFever, true);
                TMonoSingleton<GameManager>.Instance.StopSpawn();
                break;
            case EffectState.kSlow:
                TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kIce, true, string.Empty);
                break;
        }
	}

	// 슬로우 효과 종료
	private void endSlow()
	{
		EffectState state = EffectState.kSlow;

		// A boss battle or leaving play ends the slow at once: the repeat stops, the ice closes,
		// slow is turned off and the icon is hidden.
		if (TMonoSingleton<GameManager>.Instance.IsBossBattle() || !TMonoSingleton<GameManager>.Instance.IsGaming)
		{
			CancelInvoke("endSlow");
			m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.IceClose();
            TMonoSingleton<GameManager>.Instance.gameWorld.SetSlow(false);
            TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(state, false, string.Empty);
            TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
            TMonoSingleton<GameManager>.Instance.gameWorld.EndSlowAction();
            return;
		}

		// Passes this frame's time to the UI; a false result means the slow has run out and the
		// same cleanup runs, minus the EffectSetActive call.
		if (!TMonoSingleton<UIManager>.Instance.uiEffect.IsEndFishEffect(state, Time.deltaTime))
		{
			CancelInvoke("endSlow");
			m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.IceClose();
			TMonoSingleton<GameManager>.Instance.gameWorld.SetSlow(false);
            TMonoSingleton<GameManager>.Instance.gameWorld.EndSlowAction();
            TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
		}
	}

	// 피버 효과 종료
	private void endFever()
	{
		EffectState state = EffectState.kFever;
		
		// On this exit spawning stays stopped; only a normal end at the check below calls
		// RestartSpawn.
		if (TMonoSingleton<GameManager>.Instance.IsBossBattle() || !TMonoSingleton<GameManager>.Instance.IsGaming)
		{
			CancelInvoke("endFever");
			m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(state, false, string.Empty);
			TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
			TMonoSingleton<GameManager>.Instance.gameWorld.character.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kFever, false);
            TMonoSingleton<GameManager>.Instance.StopSpawn();
            return;
		}
		
		// 피버 팝 간격체크
		m_feverPopTime += Time.deltaTime;
		// The counter wraps every half second; for example 0.3 + 0.25 reaches 0.55 and is reset to
		// 0.
		if (m_feverPopTime >= 0.5f)
		{
			m_feverPopTime = 0;
		}

		// A false result means the fever time has run out, so the character fever effect is turned
		// off and enemy spawning resumes.
		if (!TMonoSingleton<UIManager>.Instance.uiEffect.IsEndFishEffect(state, Time.deltaTime))
		{
			CancelInvoke("endFever");
            m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
			TMonoSingleton<GameManager>.Instance.gameWorld.character.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kFever, false);
            TMonoSingleton<GameManager>.Instance.RestartSpawn();
        }
    }

	// 더블 효과 종료
	private void endDouble()
	{
		EffectState state = EffectState.kDouble;

		// Double only keeps the list and the icons in sync, so its early exit just hides the icon
		// and updates the layout.
		if (TMonoSingleton<GameManager>.Instance.IsBossBattle() || !TMonoSingleton<GameManager>.Instance.IsGaming)
		{
			CancelInvoke("endDouble");
			m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(state, false, string.Empty);
			TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
			return;
		}

		if (!TMonoSingleton<UIManager>.Instance.uiEffect.IsEndFishEffect(state, Time.deltaTime))
		{
			CancelInvoke("endDouble");
			m_activeEffectStateList.Remove(state);
			TMonoSingleton<UIManager>.Instance.uiEffect.SetEffectTransform(m_activeEffectStateList);
		}
	}
} //end of FishEffectTimer

/*
 * Plays the death animation that matches the boss hand that struck, and shows the lose result in
 * the UI. Once the clip's length has passed, it switches the animator to "DisAppear". Begin resets
 * the timer, hides all character effects and starts the clip. Update waits for the animator to
 * enter that state before counting time. No character state change is made here, so the character
 * remains in this state.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System.Collections.Generic;
public class CharacterDieProcessor : PelbeLor.Library.IStateProcessor
{
	private float	m_hitTime;
	private Character   m_parent;
	private Animator	m_animator;
	/// <summary>
	/// Two-handed and left-hand attacks share the left death motion.
	/// </summary>
	private Dictionary<BossHandState, string> m_dieMotionStringData;
	private string m_animationString;

	public CharacterDieProcessor(Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild("Character").GetComponent<Animator>();
		var motionStringLeft = "cha_die_left";
		var motionStringRight = "cha_die_right";
		m_dieMotionStringData = new Dictionary<BossHandState, string>();
		m_dieMotionStringData.Add(BossHandState.kTwoHand, motionStringLeft);
		m_dieMotionStringData.Add(BossHandState.kLeft, motionStringLeft);
		m_dieMotionStringData.Add(BossHandState.kRight, motionStringRight);
	}

	public void Begin()
	{
		this.m_hitTime = 0.0f;
		// The indexer throws KeyNotFoundException for a hand value outside the three keys.
		this.m_animationString = m_dieMotionStringData[TMonoSingleton<GameManager>.Instance.GetCurrentBoss ().CurrentHand];
		this.m_parent.GetCharacterEffect.DisableAllEffect();
		TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kResult, true, "_appear");
		TMonoSingleton<UIManager>.Instance.uiEffect.SetResult("lose");
		this.m_animator.Play(m_animationString);
	}
	
	public void Update(float dt)
	{
		AnimatorStateInfo animatorStateInfo = this.m_animator.GetCurrentAnimatorStateInfo(0);
		
		if (animatorStateInfo.IsName(this.m_animationString) != true)
		{
			this.m_animator.Play(m_animationString);
			return;
		}

		this.m_hitTime += dt;
		
		// After the death clip's length, the tracked state name is replaced, so later Updates
		// follow "DisAppear" instead.
		if (this.m_hitTime >= animatorStateInfo.length)
		{
			m_animationString = "DisAppear";
			this.m_animator.Play(m_animationString);
		}
	}
	
	public void End()
	{

	}

	public bool IsInterruptable ()
	{
		return true;
	}
}

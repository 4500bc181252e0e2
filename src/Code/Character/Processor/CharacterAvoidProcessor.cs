/*
 * Plays the dodge animation away from the boss's attacking hand and returns to idle once the clip
 * has run its length. Begin picks the clip, plays the dodge sound and hides all character effects.
 * Update counts time only after the animator has actually entered the requested state.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class CharacterAvoidProcessor : PelbeLor.Library.IStateProcessor
{
	private float	m_avoidTime;
	private Character   m_parent;
	private Animator	m_animator;
	private string m_animationString;

	public CharacterAvoidProcessor(Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild("Character").GetComponent<Animator>();
	}

	public void Begin()
	{
		this.m_avoidTime = 0.0f;
		switch (TMonoSingleton<GameManager>.Instance.GetCurrentBoss().CurrentHand) {
			// Left-hand and two-handed attacks use the right-side dodge, and a right-hand attack
			// uses the left-side one.
			case BossHandState.kLeft:
			case BossHandState.kTwoHand:
				this.m_animationString = "cha_avoid_right";
				break;
			case BossHandState.kRight:
				this.m_animationString = "cha_avoid_left";
				break;
		}
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxPlayerDodge, false);
		this.m_parent.GetCharacterEffect.DisableAllEffect();
		this.m_animator.Play(this.m_animationString);
	}
	
	public void Update(float dt)
	{
		AnimatorStateInfo animatorStateInfo = this.m_animator.GetCurrentAnimatorStateInfo(0);
		
		// Until the animator reports the requested state, the clip is requested again and no time
		// is counted, so the timer measures only the played clip.
		if (animatorStateInfo.IsName(this.m_animationString) != true)
		{
			this.m_animator.Play(this.m_animationString);
			return;
		}
		this.m_avoidTime += dt;

		if (this.m_avoidTime >= animatorStateInfo.length)
		{
			this.m_parent.StateController.ChangeState(CharacterState.kIdle, false);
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

/*
 * Plays the hit reaction for the boss hand that struck, calls the game world's
 * HitBossAttackIncreaseTime, and plays the hit sound. It returns to idle once the clip has run its
 * length. Update counts elapsed time only after the animator has entered the requested state.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class CharacterHitProcessor : PelbeLor.Library.IStateProcessor
{
	private float	m_hitTime;
	private Character   m_parent;
	private Animator	m_animator;
	private string m_animationString;

	public CharacterHitProcessor(Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild("Character").GetComponent<Animator>();
	}

	public void Begin()
	{
		this.m_hitTime = 0.0f;
		// Cleared first, so a hand value outside the three cases leaves an empty name rather than
		// the one from the previous hit.
		this.m_animationString = string.Empty;
		switch(TMonoSingleton<GameManager>.Instance.GetCurrentBoss().CurrentHand) {
			case BossHandState.kLeft:
				m_animationString = "cha_hit_left";
				break;
			case BossHandState.kRight:
				m_animationString = "hit_right";
				break;
			// A two-handed hit reuses the left-hand clip.
			case BossHandState.kTwoHand:
				m_animationString = "cha_hit_left";
				break;
		}

		TMonoSingleton<GameManager>.Instance.gameWorld.HitBossAttackIncreaseTime ();
		this.m_animator.Play(m_animationString);
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxPlayerHit, false);
	}
	
	public void Update(float dt)
	{
		AnimatorStateInfo animatorStateInfo = this.m_animator.GetCurrentAnimatorStateInfo(0);

		if (animatorStateInfo.IsName(this.m_animationString) != true)
		{
			this.m_animator.Play(this.m_animationString);
			return;
		}
		this.m_hitTime += dt;
		
		if (this.m_hitTime >= animatorStateInfo.length)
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

/*
 * Keeps the character idle and starts an attack when input arrives. Begin hides any attack effect
 * left by a previous attack. Update moves to the attack state once three things hold: the input
 * system reports a direction, the game is running, and the boss, if there is one, is idle.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class CharacterIdleProcessor : PelbeLor.Library.IStateProcessor
{
	private const string m_kIdleAnimationString  = "cha_idle";
	private Character   m_parent;
	private Animator	m_animator;

	public CharacterIdleProcessor(Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild("Character").GetComponent<Animator>();
	}

	public void Begin()
	{
		this.m_parent.GetCharacterEffect.AttackClose();
		this.m_animator.Play(m_kIdleAnimationString);
	}
	
	public void Update(float dt)
	{
		if(TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.currentDirection != ClawDirection.kInvalid)
		{
			// With no current boss this check passes, so only IsGaming can still block the attack.
			if(TMonoSingleton<GameManager>.Instance.GetCurrentBoss() != null && TMonoSingleton<GameManager>.Instance.GetCurrentBoss().StateController.CurrentState != BossState.kIdle)
			{
				return;
			}
			
			if(TMonoSingleton<GameManager>.Instance.IsGaming == false)
			{
				return;
			}

			this.m_parent.StateController.ChangeState(CharacterState.kAttack, false);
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

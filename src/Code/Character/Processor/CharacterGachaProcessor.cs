/*
 * Only plays the idle animation on entry; Update does nothing and never changes state, so leaving
 * this state depends on another caller.
 */
using UnityEngine;

public class CharacterGachaProcessor : PelbeLor.Library.IStateProcessor
{
	private const string m_kIdleAnimationString = "cha_idle";
	private Character   m_parent;
	private Animator	m_animator;

	public CharacterGachaProcessor(Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild("Character").GetComponent<Animator>();
	}
	
	public void Begin()
	{
		this.m_animator.Play(m_kIdleAnimationString);
	}
	
	public void Update(float dt)
	{
		
	}
	
	public void End()
	{

	}

	public bool IsInterruptable ()
	{
		return true;
	}
}

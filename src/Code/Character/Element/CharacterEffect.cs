/*
 * Drives four character effects: an attack effect handled directly, and surprise, shine and fever
 * effects wrapped in CharacterEffectData and looked up by CharacterEffectState. The constructor
 * finds each effect under the parent's transform by fixed child names and starts every effect
 * hidden. AttackOpen shows the attack effect. IsAttackStop is then polled each frame and hides the
 * effect and resets its timer when the clip ends. DisableAllEffect hides everything at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterEffect
{
	private const string m_attackAnimationString = "fx_attack";
	/// <summary>
	/// Holds only the three states added in the constructor.
	/// </summary>
	private Dictionary<CharacterEffectState, CharacterEffectData> m_characterEffectData;
	private Transform m_attack;
	private Animator m_attackAnimator;
	/// <summary>
	/// Seconds since AttackOpen, summed by IsAttackStop and zeroed by AttackClose.
	/// </summary>
	private float m_attackElapsedTime;
	public CharacterEffect (Character parent)
	{
		// Each child looked up here must exist, because FindChild returns null and the next call
		// on that result throws.
		m_attack = parent.transform.FindChild("Attack");
		m_attackAnimator = m_attack.FindChild(m_attackAnimationString).GetComponent<Animator>();
		m_attack.gameObject.SetActive(false);
		m_attackElapsedTime = 0.0f;

		Transform surprise = parent.transform.FindChild("Surprise");
		Transform shine = parent.transform.FindChild("Shine");
		Transform fever = parent.transform.FindChild("Fever");
		string surpriseAnimationString = "fx_surprise";
		string shineAnimationString = "fx_win_belt";
		string feverAnimationString = "fx_fever";
		Animator surpriseAnimator = surprise.FindChild(surpriseAnimationString).GetComponent<Animator>();
		Animator shineAnimator = shine.FindChild(shineAnimationString).GetComponent<Animator>();
		Animator feverAnimator = fever.FindChild(feverAnimationString).GetComponent<Animator>();

		m_characterEffectData = new Dictionary<CharacterEffectState, CharacterEffectData>();
		m_characterEffectData.Add(CharacterEffectState.kSuprise, new CharacterEffectData(surprise.gameObject, surpriseAnimator, surpriseAnimationString));
		m_characterEffectData.Add(CharacterEffectState.kShine, new CharacterEffectData(shine.gameObject, shineAnimator, shineAnimationString));
		m_characterEffectData.Add(CharacterEffectState.kFever, new CharacterEffectData(fever.gameObject, feverAnimator, feverAnimationString));
	}

	public void AttackOpen(int dir)
	{
		// dir becomes the X scale, so 1 keeps the effect as authored and -1 mirrors it
		// horizontally.
		this.m_attack.transform.localScale = new Vector3(dir, 1, 1);
		this.m_attack.gameObject.SetActive(true);
		this.m_attackAnimator.Play(m_attackAnimationString);
	}
	
	public void AttackClose()
	{
		this.m_attack.gameObject.SetActive(false);
		this.m_attackElapsedTime = 0.0f;
	}
	
	public bool IsAttackStop(float dt)
	{
		m_attackElapsedTime += dt;
		AnimatorStateInfo animatorStateInfo = m_attackAnimator.GetCurrentAnimatorStateInfo(0);
	
		// Stops when the animator has left the attack state or the summed time reaches the clip
		// length; e.g. a 0.5 s clip polled with dt 0.02 ends on the 25th call.
		if (animatorStateInfo.IsName(m_attackAnimationString) != true || animatorStateInfo.length <= m_attackElapsedTime)
		{
			AttackClose();
			return true;
		}

		return false;
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for any state other than the three
	/// registered ones.
	/// </summary>
	public void CharacterEffectSetActive(CharacterEffectState _state, bool _isAct)
	{
		if (_isAct) {
			m_characterEffectData[_state].Open();
		} else {
			m_characterEffectData[_state].Close();
		}
	}

	public void DisableAllEffect()
	{
		this.AttackClose();
		foreach (KeyValuePair<CharacterEffectState, CharacterEffectData> obj in m_characterEffectData) {
			obj.Value.Close();
		}
	}
}

/*
 * Wraps one effect object with its animator and state name; the object starts hidden, Open shows
 * it and plays the named state, and Close only hides it.
 */
using UnityEngine;

public class CharacterEffectData {
	public GameObject m_gameObject;
	public Animator m_animator;
	private string m_animationString;
	
	public CharacterEffectData (GameObject _gameObject, Animator _animator, string _animationString)
	{
		this.m_gameObject = _gameObject;
		this.m_animator = _animator;
		this.m_animationString = _animationString;

		m_gameObject.SetActive(false);
	}

	public void Open()
	{
		this.m_gameObject.SetActive(true);
		this.m_animator.Play(m_animationString);
	}

	public void Close()
	{
		this.m_gameObject.SetActive(false);
	}
}

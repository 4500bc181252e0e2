/*
 * Plays the jump animation on the parent's Animator. After two seconds of accumulated Update time,
 * it asks the example controller to switch to the stop state.
 */
using UnityEngine;

public class StateControllerExampleJumpProcessor : PelbeLor.Library.IStateProcessor{
  	private const float m_kJumpTime = 2f;
	private const string m_kJumpAnimationString = "StateControllerExampleJump"; 
	
	private float m_jumpTime;
	private StateControllerExample m_parent;
	private Animator m_animator;

	public StateControllerExampleJumpProcessor(StateControllerExample parent){
		m_parent = parent;
		m_animator = m_parent.GetComponent<Animator> ();
	}

	public void Begin(){
		Debug.Log ("State Controller Example : Jump Begin");
		m_jumpTime = m_kJumpTime;
		m_animator.Play (m_kJumpAnimationString);
	}

	
	public void Update(float dt){
		// Counts down from m_kJumpTime by each frame's dt.
		m_jumpTime -= dt;

		// Using <= also catches a frame whose large dt takes the timer below zero.
		if (m_jumpTime <= 0){
			m_parent.StateController.ChangeState(StateControllerExample.State.kStop);
		}
	}
	
	public void End(){
        Debug.Log("State Controller Example : Jump End");
    }
	
	public bool IsInterruptable(){
		return true;
	}
}

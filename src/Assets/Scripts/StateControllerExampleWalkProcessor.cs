/*
 * Plays the walk animation on the parent's Animator. After two seconds of accumulated Update time,
 * it switches the example controller to stop. StateControllerExample enters this state first in
 * its Awake.
 */
using UnityEngine;

public class StateControllerExampleWalkProcessor : PelbeLor.Library.IStateProcessor{
    //2 sec
    private const float m_kWalkTime = 2f;
    //walk animation
    private const string m_kWalkAnimationString = "StateControllerExampleWalk";

    private float m_walkTime;
    //parent = State Control class
	private StateControllerExample m_parent;
	private Animator m_animator;

	public StateControllerExampleWalkProcessor(StateControllerExample parent){
		m_parent = parent;
		m_animator = m_parent.GetComponent<Animator> ();
	}

	public void Begin(){
		Debug.Log ("State Controller Example : Walk Begin");
		// The countdown is reset on every Begin, so each entry into this state waits the full two
		// seconds.
		m_walkTime = m_kWalkTime;
		m_animator.Play (m_kWalkAnimationString);
	}

	
	public void Update(float dt){
		m_walkTime -= dt;

		// Using <= also catches a frame whose large dt takes the timer below zero.
		if (m_walkTime <= 0){
			m_parent.StateController.ChangeState(StateControllerExample.State.kStop);
		}
	}
	
	public void End(){
        Debug.Log("State Controller Example : Walk End");
    }
	
	public bool IsInterruptable(){
		return true;
	}
}

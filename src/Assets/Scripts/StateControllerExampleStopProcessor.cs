/*
 * Plays the stop animation on the parent's Animator. After two seconds of accumulated Update time,
 * it switches the example controller back to walk. Together with the walk processor, it forms a
 * repeating walk-stop cycle.
 */
using UnityEngine;

public class StateControllerExampleStopProcessor : PelbeLor.Library.IStateProcessor{
    //2 sec
    private const float m_kStopTime = 2f;
    //stop animation
    private const string m_kStopAnimationString = "StateControllerExampleStop";

    private float m_stopTime;
    //parent = State Control class
	private StateControllerExample m_parent;
	private Animator m_animator;

	public StateControllerExampleStopProcessor(StateControllerExample parent){
		m_parent = parent;
		m_animator = m_parent.GetComponent<Animator> ();
	}

	public void Begin(){
        Debug.Log ("State Controller Example : Stop Begin");
		// The countdown is reset on every Begin, so each entry into this state waits the full two
		// seconds.
		m_stopTime = m_kStopTime;
		m_animator.Play (m_kStopAnimationString);
	}

	
	public void Update(float dt){
		m_stopTime -= dt;

		if (m_stopTime <= 0){
           // Because walk hands over to stop, this change closes the loop.
           m_parent.StateController.ChangeState(StateControllerExample.State.kWalk);
		}
	}
	
	public void End(){
        Debug.Log("State Controller Example : Stop End");
    }
	
	public bool IsInterruptable(){
		return true;
	}
}

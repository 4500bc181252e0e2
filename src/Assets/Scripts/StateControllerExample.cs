using UnityEngine;
using PelbeLor.Library;
/// <summary>
/// State Order Controller Sample Code
/// </summary>
public class StateControllerExample : MonoBehaviour {

    public enum State : int{
		kInvalid =0,
        kWalk,
        kStop,
    }

    //캐릭터에 StateController 컴포넌트를 만들어주고 스테이트 상태 순차적으로 실행시킴
    TStateController<State> m_stateController;
    
    public TStateController<State> StateController {
		get{
			return m_stateController;
		}
	}

    void Awake()
    {
        //StateController 초기화
        m_stateController = new TStateController<State>();
        //State add
        m_stateController.AddState(State.kWalk, new StateControllerExampleWalkProcessor(this));
        m_stateController.AddState(State.kStop, new StateControllerExampleStopProcessor(this));
        //init first state
        m_stateController.ChangeState(State.kWalk);
    }

    void Update()
    {
        //Update StateController
        m_stateController.Update(Time.deltaTime);
    }

}

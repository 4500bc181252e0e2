using System;
using System.Collections.Generic;

namespace PelbeLor.Library
{
    /// <summary>
    /// Generic state machine keyed by an enum, with one IStateProcessor per state. The enum member
    /// with value zero is reserved to mean "no current state".
    /// </summary>
    public class TStateController<T> where T : struct
	{
		Dictionary< T , IStateProcessor > m_processorMap;
		
		readonly T m_kInvalidState;
		
		T m_currentState;
		
		/// <summary>
		/// Enum.Parse throws unless T is an enum with a member for 0. A processor registered under
		/// that value is never updated or ended.
		/// </summary>
		public TStateController(){
			m_processorMap = new Dictionary<T, IStateProcessor>();
			//Enum 타입을 입력받아 해당 Type Cast
			m_kInvalidState = (T)Enum.Parse(typeof(T),"0");
			//Invaild state
			m_currentState = m_kInvalidState;
		}
		
		public T CurrentState{
			get{
				return m_currentState;
			}
		}

		/// <summary>
		/// Update 함수에서 현재상태를 갱신
		/// Update시 currentState 가 유요한 상태일때 실행
		/// </summary>
		/// <param name="dt">Time.deltaTime 호출</param>
		public void Update(float dt){
            if (m_kInvalidState.Equals(m_currentState))
            {
                return ;
            }
            if (!m_processorMap.ContainsKey(m_currentState))
			{
				return ;
			}

			m_processorMap[m_currentState].Update(dt);
		}

        /// <summary>
        /// StateContorl init first  => Not have current state
        /// change 0 => 1
        /// 1을 change호출
        /// Pnt Last state:1 current state :1
        /// Pnt Last state:1 current state :2
        /// 해당 Class의 Begin함수 실행 후 End에서 이전 클래스 End함수 실행
        /// 2에 따로 상태를 갱신하는 코드는 없다 Begin에서 하는행위를 명시한다
        /// </summary>
        public IStateProcessor ChangeState(T state, bool isForce = false)
		{
			if (!m_processorMap.ContainsKey(state))
			{
				return null;
			}

			// Re-entering the current state is refused, so Begin never runs twice without an End
			// between.
			if (state.Equals(m_currentState))
			{
				return null;
			}

			//Update에서 상태가 유효하지 않으면 실행하지 않아 End를 실행하면 null referance exception
			if (!m_kInvalidState.Equals(m_currentState))
			{
				// A non-interruptable processor blocks the change unless isForce is set. Like
				// every rejection, this returns null.
				if (!isForce && !m_processorMap[m_currentState].IsInterruptable())
				{
					return null;
				}
				
				// End of the old processor runs before the state switches and the new Begin runs.
				m_processorMap[m_currentState].End();
			}

			m_currentState = state;
			
			m_processorMap[state].Begin();

			return m_processorMap[state];
		}

        /// <summary>
        /// stateType and State Processor
        /// </summary>
        public bool AddState(T state, IStateProcessor processor)
		{
			if (m_processorMap.ContainsKey (state))
			{
				return false;
			}

			m_processorMap.Add (state, processor);

			return true;
		}
        /// <summary>
        /// stateType 제거
        /// </summary>
        public bool RemoveState(T state)
		{
			if (!m_processorMap.ContainsKey (state))
			{
				return false;
			}
			
			// The current state cannot be removed, so the later End call in ChangeState still
			// finds its processor.
			if (state.Equals (m_currentState))
			{
				return false;
			}

			m_processorMap.Remove(state);
			
			return true;
		}
		

	}
}

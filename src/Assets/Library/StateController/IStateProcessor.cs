namespace PelbeLor.Library
{
    /// <summary>
    /// TStateController 가 상태마다 실행하는 처리기
    /// </summary>
    public interface IStateProcessor
    {
        void Begin();
        void Update(float dt);
        void End();
        /// <summary>
        /// dt is the time step the caller passes for this update.
        /// </summary>
        bool IsInterruptable();
    }
}

/// <summary>
/// A finite-state machine of an owner. SetNextState only queues a state; ChangeState switches to
/// the queued one now; Update applies a queued state, then runs the current one.
/// </summary>
public class Fsm<T>
{
    public abstract class StateBase
    {
        public virtual void Enter(T p_owner)
        {
        }

        public virtual void Execute(T p_owner)
        {
        }

        public virtual void Exit(T p_owner)
        {
        }
    }

    private readonly T m_owner;
    private StateBase m_currentState;
    private StateBase m_nextState;

    public Fsm(T p_owner, StateBase[] p_states, StateBase p_initialState)
    {
        m_owner = p_owner;
        m_currentState = p_initialState;
        m_currentState.Enter(m_owner);
    }

    public StateBase CurrentState
    {
        get { return m_currentState; }
    }

    public void SetNextState(StateBase p_state)
    {
        m_nextState = p_state;
    }

    public void ChangeState()
    {
        if (m_nextState == null)
        {
            return;
        }

        StateBase l_state = m_nextState;
        m_nextState = null;
        m_currentState.Exit(m_owner);
        m_currentState = l_state;
        m_currentState.Enter(m_owner);
    }

    public void Update()
    {
        ChangeState();
        m_currentState.Execute(m_owner);
    }
}

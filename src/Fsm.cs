/// <summary>
/// A finite-state machine of an owner: the current state runs each update; a queued state
/// takes over on the next one.
/// </summary>
public class Fsm<T>
{
    public abstract class StateBase
    {
    }

    public Fsm(T p_owner, StateBase[] p_states, StateBase p_initialState)
    {
        throw new System.NotImplementedException();
    }

    public StateBase CurrentState
    {
        get { throw new System.NotImplementedException(); }
    }

    public void SetNextState(StateBase p_state)
    {
        throw new System.NotImplementedException();
    }

    public void ChangeState()
    {
        throw new System.NotImplementedException();
    }
}

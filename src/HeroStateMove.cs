using UnityEngine;

/// <summary>
/// The hero's move state.
/// </summary>
public class HeroStateMove : Fsm<Character>.StateBase
{
    public bool IsMoving
    {
        get { throw new System.NotImplementedException(); }
    }

    public void SetDestination(Vector3 p_destination)
    {
        throw new System.NotImplementedException();
    }
}

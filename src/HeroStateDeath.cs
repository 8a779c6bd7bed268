using UnityEngine;

/// <summary>
/// The hero's death state.
/// </summary>
public class HeroStateDeath : Fsm<Character>.StateBase
{
}

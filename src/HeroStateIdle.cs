using UnityEngine;

/// <summary>
/// The hero's idle state.
/// </summary>
public class HeroStateIdle : Fsm<Character>.StateBase
{
}

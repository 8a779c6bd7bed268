using UnityEngine;

/// <summary>
/// The hero's attack state.
/// </summary>
public class HeroStateAttack : Fsm<Character>.StateBase
{
}

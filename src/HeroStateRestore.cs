using UnityEngine;

/// <summary>
/// The hero's restore state.
/// </summary>
public class HeroStateRestore : Fsm<Character>.StateBase
{
    public float RegenPerSecond = 5f;
}

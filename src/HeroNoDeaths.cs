using UnityEngine;

/// <summary>
/// Goal: the chosen hero, or both, never die.
/// </summary>
public class HeroNoDeaths : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;
}

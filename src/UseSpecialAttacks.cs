using UnityEngine;

/// <summary>
/// Goal: use a special attack a number of times.
/// </summary>
public class UseSpecialAttacks : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;
    public bool IsSpecialAttackOne;
    public int NumberOfSpecials;
}

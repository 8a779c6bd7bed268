using UnityEngine;

/// <summary>
/// Goal: teleport home a number of times.
/// </summary>
public class ReturnToBase : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;
    public int NumberOfReturns;
}

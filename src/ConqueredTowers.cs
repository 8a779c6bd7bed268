using UnityEngine;

/// <summary>
/// Goal: destroy the enemy towers (all, or a number).
/// </summary>
public class ConqueredTowers : VictoryCondition
{
    public bool ConquerAllTowers;
    public int TowersToConquer;
    public int TowersConquered;
}

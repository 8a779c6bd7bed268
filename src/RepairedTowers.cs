using UnityEngine;

/// <summary>
/// Goal: repair a number of towers.
/// </summary>
public class RepairedTowers : VictoryCondition
{
    public int TowersToRepair;
    public int CurrentTowersRepaired;
}

using UnityEngine;

/// <summary>
/// Goal: destroy a number of minions.
/// </summary>
public class DestroyedMinions : VictoryCondition
{
    public int MinionsToDestroy;
    public int MinionsKilled;
}

using UnityEngine;

/// <summary>
/// Goal: destroy a number of mini-bases.
/// </summary>
public class DestroyedMiniBases : VictoryCondition
{
    public int MiniBasesToDestroy;
    public int MinibasesDestroyed;
}

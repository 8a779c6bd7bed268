using UnityEngine;

/// <summary>
/// Goal: win within SecondsToFinish.
/// </summary>
public class LevelTimeFinish : VictoryCondition
{
    public float SecondsToFinish;
}

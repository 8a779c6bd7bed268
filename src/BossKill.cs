using UnityEngine;

/// <summary>
/// Goal: kill the boss.
/// </summary>
public class BossKill : VictoryCondition
{
    public Character.CharacterName BossName;
    public bool Killed;
}

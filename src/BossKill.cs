/*
 * Waits for BossKilled events, and when the killed character's name is BossName, marks the goal
 * killed and reports one step out of one.
 */
using UnityEngine;

/// <summary>
/// Goal: kill the boss BossName.
/// </summary>
public class BossKill : VictoryCondition
{
    public Character.CharacterName BossName;
    public bool Killed;

    void Start()
    {
        Listen(GameEventType.BossKilled, "OnBossKilled");
    }

    void OnBossKilled(object[] p_params)
    {
        // Qualified with the class name because the bool field Killed hides the inherited Killed
        // for unqualified calls.
        Character l_boss = VictoryCondition.Killed(p_params);
        if (l_boss != null && l_boss.SelfCharacterName == BossName)
        {
            Killed = true;
            Step(1, 1);
        }
    }
}

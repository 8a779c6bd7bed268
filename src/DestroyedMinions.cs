/*
 * Counts MinionKilled events for enemy minions and reports the running count against
 * MinionsToDestroy. Non-enemy minions that die do not count.
 */
using UnityEngine;

/// <summary>
/// Goal: destroy MinionsToDestroy enemy minions.
/// </summary>
public class DestroyedMinions : VictoryCondition
{
    public int MinionsToDestroy;
    public int MinionsKilled;

    void Start()
    {
        Listen(GameEventType.MinionKilled, "OnMinionKilled");
    }

    void OnMinionKilled(object[] p_params)
    {
        Character l_minion = Killed(p_params);
        if (l_minion != null && l_minion.IsEnemy)
        {
            Step(++MinionsKilled, MinionsToDestroy);
        }
    }
}

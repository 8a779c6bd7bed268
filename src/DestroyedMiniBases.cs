/*
 * Counts BaseDestroyed events for characters named MiniBaseEnemy and reports each count against
 * MiniBasesToDestroy. Other destroyed bases, such as one named BaseEnemy, are ignored.
 */
using UnityEngine;

/// <summary>
/// Goal: destroy MiniBasesToDestroy mini-bases.
/// </summary>
public class DestroyedMiniBases : VictoryCondition
{
    public int MiniBasesToDestroy;
    public int MinibasesDestroyed;

    void Start()
    {
        Listen(GameEventType.BaseDestroyed, "OnBaseDestroyed");
    }

    void OnBaseDestroyed(object[] p_params)
    {
        Character l_base = Killed(p_params);
        if (l_base != null && l_base.SelfCharacterName == Character.CharacterName.MiniBaseEnemy)
        {
            Step(++MinibasesDestroyed, MiniBasesToDestroy);
        }
    }
}

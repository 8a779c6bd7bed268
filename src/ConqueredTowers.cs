/*
 * Counts enemy tower kills from TowerDestroyed events and reports each as a step toward
 * TowersToConquer. When ConquerAllTowers is set, Start first recounts TowersToConquer from the
 * enemy towers in the scene.
 */
using UnityEngine;

/// <summary>
/// Goal: destroy the enemy towers, all of them or TowersToConquer.
/// </summary>
public class ConqueredTowers : VictoryCondition
{
    public bool ConquerAllTowers;
    public int TowersToConquer;
    public int TowersConquered;

    void Start()
    {
        if (ConquerAllTowers)
        {
            TowersToConquer = 0;
            // Only towers found when Start runs are counted, and friendly towers are skipped.
            foreach (Tower l_tower in FindObjectsOfType(typeof(Tower)))
            {
                if (l_tower.IsEnemy)
                {
                    TowersToConquer++;
                }
            }
        }
        Listen(GameEventType.TowerDestroyed, "OnTowerDestroyed");
    }

    void OnTowerDestroyed(object[] p_params)
    {
        Character l_tower = Killed(p_params);
        if (l_tower != null && l_tower.IsEnemy)
        {
            Step(++TowersConquered, TowersToConquer);
        }
    }
}

/*
 * Polls the tower controller's repair total each frame; Step runs only when the total changes, so
 * AdvancedStep is not set every frame.
 */
using UnityEngine;

/// <summary>
/// Goal: repair TowersToRepair towers.
/// </summary>
public class RepairedTowers : VictoryCondition
{
    public int TowersToRepair;
    public int CurrentTowersRepaired;

    void Update()
    {
        int l_repaired = TowerController.Instance.TowersRepaired;
        if (l_repaired != CurrentTowersRepaired)
        {
            CurrentTowersRepaired = l_repaired;
            Step(CurrentTowersRepaired, TowersToRepair);
        }
    }
}

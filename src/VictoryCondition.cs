using UnityEngine;

/// <summary>
/// A goal of the level; GoalController shows its progress.
/// </summary>
public class VictoryCondition : MonoBehaviour
{
    public bool GoalCompleted;
    public bool AdvancedStep;
    public EnemyWall m_wall;
}

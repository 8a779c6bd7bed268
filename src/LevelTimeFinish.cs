/*
 * Once the level is won, this steps the goal 1 of 1 if the elapsed level time is at most
 * SecondsToFinish.
 */
using UnityEngine;

/// <summary>
/// Goal: win within SecondsToFinish.
/// </summary>
public class LevelTimeFinish : VictoryCondition
{
    public float SecondsToFinish;

    void Update()
    {
        if (!GoalCompleted && GameController.Instance.CurrentState == GameController.States.Win && LevelScoreController.Instance.GetTimeElapsed() <= SecondsToFinish)
        {
            Step(1, 1);
        }
    }
}

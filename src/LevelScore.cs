using UnityEngine;

/* Scriptable object that holds scoring-related information for any level in the game */
public class LevelScore : ScriptableObject {
    public LevelName LevelID;
    public int TwoStarsScore;
    public int ThreeStarsScore;
    public int TimeScore;
    /// <summary>
    /// At or beyond this time the time score is 0. At or below MinScoreTime it is the full
    /// TimeScore.
    /// </summary>
    public float MaxScoreTime;
    public float MinScoreTime;
    public int SubGoalAScore;
    public int SubGoalBScore;
}

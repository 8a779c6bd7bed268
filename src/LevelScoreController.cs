using System;
using System.Collections.Generic;
using UnityEngine;

/* 
Singleton class that holds information relating to level scoring.

HOW TO USE
- Scores can be modified for the game on the prefab "_LevelScoreController", in the column "Star Scores".
- 3 Star score = 2 Star score + TimeScore + SubGoalScores completed
- Score for maxTime or longer = 0
- Score for minTime or shorter = TimeScore
- Average time score = TimeScore/2
*/
public class LevelScoreController : MonoBehaviour {
    [SerializeField]
    public LevelScore[] StarScores;

    // Singleton
    private static LevelScoreController     m_instance;
    public  static LevelScoreController     Instance    { get { if (m_instance == null) { m_instance = FindObjectOfType(typeof(LevelScoreController)) as LevelScoreController; if (m_instance == null) { GameObject go = new GameObject("_LevelScoreController"); DontDestroyOnLoad(go); m_instance = go.AddComponent<LevelScoreController>(); } } return m_instance; } }

    private LevelScore                                  m_currentLevelScore;
    private int                                         m_currentKillScore;
    private int                                         m_currentGoalScore;
    private float                                       m_currentTimeElapsed = 0;
    private bool                                        m_controllerActive;
    private Dictionary<LevelName, LevelScore>           m_levelScoreMap;

	// Use this for initialization
	void Awake () {
        // Dictionary for quick lookup
        var levelsSeen = new HashSet<LevelName>();
        bool isUnique = true;
        foreach (var levelScore in StarScores) {
            // Duplicates are only logged. The map below keeps the first entry for each level.
            isUnique = isUnique && levelsSeen.Add(levelScore.LevelID);
        }
        if (!isUnique) {
            Debug.Log("LevelScoreController.StarScore[] contains different scores for the same levels.");
        }

        m_levelScoreMap = new Dictionary<LevelName, LevelScore>();
        foreach (LevelName level in Enum.GetValues(typeof(LevelName))) {
            // Every LevelName gets a key. Levels without an entry map to null, so lookups never
            // throw for a defined enum value.
            m_levelScoreMap[level] = Array.Find(StarScores, p => p.LevelID == level);
        }

        // Current Level
        m_currentLevelScore = StarScores != null && StarScores.Length > 0 ? StarScores[0] : null;
        
        // Register for event
        GameEventController.RegisterForEvent(this.gameObject, GameEventType.All, "TrackEvent");

        // Clean scores
        m_currentKillScore      = 0;
        m_currentTimeElapsed    = 0f;
        m_currentGoalScore      = 0;

        // Clear also re-enables capture.
        m_controllerActive      = true;
	}

    public void Clear() {
        m_currentKillScore = 0;
        m_currentGoalScore = 0;
        m_currentTimeElapsed = 0f;
        m_controllerActive = true;
    }

    // Toggles the capture of events
    public void ToggleCapture() {
        ToggleCapture(!m_controllerActive);
    }

    // Controls the capture of events
    public void ToggleCapture(bool forceState) {
        m_controllerActive = forceState;
    }

    // Tracks GameEvents (Type:Character) to count the killScore
    public void TrackEvent (object[] p_params) {
        // Expects exactly two parameters: a GameEventType and the Character involved. Anything
        // else is ignored.
        if (!m_controllerActive || p_params == null || p_params.Length == 0 || !(p_params[0] is GameEventType)) return;    

        if (p_params.Length != 2) return;
        
        GameEventType type          = (GameEventType)p_params[0];
        var character               = (p_params[1] as Character);

        if (character == null) return;
     
        // Only these four events add the character's RewardScore. Other event types leave the
        // score unchanged.
        switch (type) {
            case GameEventType.MinionKilled:
                m_currentKillScore += character.Stats.RewardScore;
                break;
            case GameEventType.TowerDestroyed:
                m_currentKillScore += character.Stats.RewardScore;
                break;
            case GameEventType.BaseDestroyed:
                m_currentKillScore += character.Stats.RewardScore;
                break;
            // Champion
            case GameEventType.BossKilled:
                m_currentKillScore += character.Stats.RewardScore;
                break;
        }
    }

    public void ForceThreeStars() {
        m_currentKillScore = 5000;
        GoalController.Instance.ForceGoalsCompleted();
    }

    public void ForceAddScore(int p_score ) {
        // Replaces the kill score rather than adding to it.
        m_currentKillScore = p_score;
    }

    public void SetCurrentLevel(LevelName p_level) {
        m_currentLevelScore = m_levelScoreMap[p_level];
    }

    public int GetKillScore() {
        return m_currentKillScore;
    }

    public float GetTimeElapsed() {
        return m_currentTimeElapsed;
    }

    public void SetTimeElapsed(float p_timeElapsed) {
        m_currentTimeElapsed = p_timeElapsed;
    }

    public int GetTimeScore() {
        if (m_levelScoreMap == null) return 0;
        
        if (m_currentLevelScore == null) {
            // With no current level set, the level is resolved from the loaded scene name.
            m_currentLevelScore = m_levelScoreMap[LevelNamesExtensions.GetLevelName(Application.loadedLevelName)];
        }

        if (m_currentLevelScore == null) {
            return 0;
        }

        return GetTimeScore(m_currentLevelScore.LevelID, m_currentTimeElapsed);
    }

    public int GetTimeScore(float p_time) {
        if (m_currentLevelScore == null) {
            m_currentLevelScore = m_levelScoreMap[LevelNamesExtensions.GetLevelName(Application.loadedLevelName)];
        }
        return GetTimeScore(m_currentLevelScore.LevelID, p_time);
    }

    public int GetTimeScore(LevelName p_levelId, float p_time) {
        var levelScore = m_levelScoreMap[p_levelId];
        // -1 means the level has no entry in StarScores.
        if (levelScore == null) {
            return -1;
        }

        // Time Score is the Total Time Score if time is the minimal, and a fraction of the total TimeScore otherwise (each level could have different time scoring associations)
        float maxTime       = levelScore.MaxScoreTime;
        float minTime       = levelScore.MinScoreTime;
        int   timeScore     = levelScore.TimeScore;

        if ( (maxTime - minTime) == 0) {
            Debug.Log("LevelScore #" + (int)p_levelId + " has the same MaxScoreTime and MinScoreTime.");
            return 0;
        }

        // Ramp function
        float effectiveTime = maxTime - Mathf.Max(minTime, Mathf.Min(maxTime, p_time));
        float maxEffectiveTime = maxTime - minTime;
        float multiplierTimeScore = 0f;

        if (maxEffectiveTime != 0f) {
            multiplierTimeScore =  Mathf.Clamp( effectiveTime / maxEffectiveTime, 0f, 1f);
        }
        
        // The cast truncates toward zero.
        int currentTimeScore = (int)(timeScore * multiplierTimeScore);

        return currentTimeScore;
    }

    /*
     * Returns the number of stars associated with your score
     */
    public NumberStars GetNumberStars(bool p_completedMissions = false) {
        return GetNumberStars(m_currentLevelScore.LevelID, GetFinalScore(), p_completedMissions);
    }

    public NumberStars GetNumberStars(int p_score, bool p_completedMissions = false) {
        return GetNumberStars(m_currentLevelScore.LevelID, p_score, p_completedMissions);
    }

    /*
     * Returns the number of stars associated with the provided level / score
     */
    public NumberStars GetNumberStars(LevelName p_levelId, int p_score, bool p_completedMissions = false) {
        var levelScore = m_levelScoreMap[p_levelId];
        if (levelScore == null) {
            Debug.Log("Error: Level not found in LevelScoreController.StarScores[]");
            return NumberStars.Error;
        }

        // Star Requisites
        int twoStarsScore       = levelScore.TwoStarsScore;
        int threeStarsScore     = levelScore.ThreeStarsScore;
       
        // Completed missions give three stars whatever the score.
        if (p_completedMissions) {
            return NumberStars.Three;
        }

        // Verify 
        if (p_score >= threeStarsScore) {
            return NumberStars.Three;
        }

        if (p_score >= twoStarsScore) {
            return NumberStars.Two;
        }

        // A score of exactly zero, or below zero, gives no stars.
        if (p_score > 0) {
            return NumberStars.One;
        }

        return NumberStars.Zero;
    }


    public int GetTwoStarsScore() {
        if (m_currentLevelScore == null) return -1;

        return GetTwoStarsScore(m_currentLevelScore.LevelID);
    }

    public int GetTwoStarsScore(LevelName p_levelId) {
        // A missing map or a level without an entry gives -1.
        if (m_levelScoreMap == null || m_levelScoreMap[p_levelId] == null) return -1;

        return m_levelScoreMap[p_levelId].TwoStarsScore;
    }

    // Returns the information for the full star (if in level)
    public int GetThreeStarsScore() {
        if (m_currentLevelScore == null) return -1;

        return GetThreeStarsScore(m_currentLevelScore.LevelID);
    }

    // Returns the information for the full star (generic level)
    public int GetThreeStarsScore(LevelName p_levelId) {
        if (m_levelScoreMap == null || m_levelScoreMap[p_levelId] == null) return -1;
        return m_levelScoreMap[p_levelId].ThreeStarsScore;
    }

    // Score based on kills, goals completed and time
    public int GetFinalScore() {
        return m_currentKillScore + m_currentGoalScore + GetTimeScore();
    }

    // Score based on kills, goals completed and time
    public int GetFinalScore(float p_time) {
        return m_currentKillScore + m_currentGoalScore + GetTimeScore(p_time);
    }

    public int GetFinalScore(LevelName p_levelId, float p_time) {
        return m_currentKillScore + m_currentGoalScore + GetTimeScore(p_levelId, p_time);
    }

    // Tracks goals completed
    public void SubGoalCompleted(bool p_isSubGoalA) {
        if (p_isSubGoalA) {
            // The points come from the current level's entry, so the current level must be set or
            // defaulted first.
            m_currentGoalScore += m_currentLevelScore.SubGoalAScore;
        }
        else {
            m_currentGoalScore += m_currentLevelScore.SubGoalBScore;
        }
    }
}

using UnityEngine;
using Xunit;

public class ScoreTests : WorldTest
{
    private static LevelScore Entry(LevelName level, int twoStars = 100, int timeScore = 50, float min = 60, float max = 120)
    {
        LevelScore entry = ScriptableObject.CreateInstance<LevelScore>();
        entry.LevelID = level;
        entry.TwoStarsScore = twoStars;
        entry.ThreeStarsScore = twoStars * 2;
        entry.TimeScore = timeScore;
        entry.MinScoreTime = min;
        entry.MaxScoreTime = max;
        entry.SubGoalAScore = 10;
        entry.SubGoalBScore = 20;
        return entry;
    }

    private static LevelScoreController Controller(params LevelScore[] entries)
    {
        var controller = MakeInactive<LevelScoreController>("_LevelScoreController");
        controller.StarScores = entries;
        controller.gameObject.SetActive(true);
        return controller;
    }

    [Fact]
    public void FinalScoreAddsKillsGoalsAndTimeForTheCurrentLevel()
    {
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1), Entry(LevelName.Fall_1_2, timeScore: 80));
        Assert.Same(scores, LevelScoreController.Instance);
        scores.SetCurrentLevel(LevelName.Fall_1_2);
        scores.ForceAddScore(30);
        scores.SubGoalCompleted(true);
        scores.SubGoalCompleted(false);
        scores.SetTimeElapsed(90);
        Assert.Equal(30 + 10 + 20 + 40, scores.GetFinalScore());
        Assert.Equal(NumberStars.Two, scores.GetNumberStars());
        scores.Clear();
        Assert.Equal(80, scores.GetFinalScore());
    }

    [Fact]
    public void TimeScoreRampsBetweenTheMinimumAndMaximumTimes()
    {
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1), Entry(LevelName.Fall_1_3, min: 30, max: 30));
        Assert.Equal(50, scores.GetTimeScore(LevelName.Fall_1_1, 10));
        Assert.Equal(50, scores.GetTimeScore(LevelName.Fall_1_1, 60));
        Assert.Equal(12, scores.GetTimeScore(LevelName.Fall_1_1, 105));
        Assert.Equal(0, scores.GetTimeScore(LevelName.Fall_1_1, 120));
        Assert.Equal(0, scores.GetTimeScore(LevelName.Fall_1_1, 500));
        Assert.Equal(-1, scores.GetTimeScore(LevelName.Winter_2_1, 10));
        Assert.Equal(0, scores.GetTimeScore(LevelName.Fall_1_3, 10));
    }

    [Fact]
    public void StarsFollowTheScoreAndTheCompletedMissions()
    {
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1));
        Assert.Equal(NumberStars.Three, scores.GetNumberStars(LevelName.Fall_1_1, 0, true));
        Assert.Equal(NumberStars.Three, scores.GetNumberStars(LevelName.Fall_1_1, 200));
        Assert.Equal(NumberStars.Two, scores.GetNumberStars(LevelName.Fall_1_1, 100));
        Assert.Equal(NumberStars.One, scores.GetNumberStars(LevelName.Fall_1_1, 1));
        Assert.Equal(NumberStars.Zero, scores.GetNumberStars(LevelName.Fall_1_1, 0));
        Assert.Equal(NumberStars.Error, scores.GetNumberStars(LevelName.Summer_4_4, 500));
        Assert.Equal(100, scores.GetTwoStarsScore());
        Assert.Equal(200, scores.GetThreeStarsScore(LevelName.Fall_1_1));
    }

    [Fact]
    public void DuplicateEntriesAreLoggedAndTheFirstIsKept()
    {
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1, twoStars: 100), Entry(LevelName.Fall_1_1, twoStars: 300));
        Assert.Contains(Host.Log, l => l.Contains("different scores for the same levels"));
        Assert.Equal(100, scores.GetTwoStarsScore(LevelName.Fall_1_1));
    }

    [Fact]
    public void WithoutACurrentLevelEntryTheLoadedSceneNamesTheLevel()
    {
        Application.LoadLevel("winter_2.1");
        Host.Frame();
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1), Entry(LevelName.Winter_2_1, timeScore: 70));
        scores.SetCurrentLevel(LevelName.Summer_4_4);
        Assert.Equal(70, scores.GetTimeScore());
    }

    [Fact]
    public void KillsScoreTheirRewardOnlyWhileCaptureIsOn()
    {
        LevelScoreController scores = Controller(Entry(LevelName.Fall_1_1));
        Character minion = Make<Character>();
        minion.m_stats = Level.Stats(10, 1, rewardScore: 30);
        GameEventController.FireEvent(GameEventType.MinionKilled, minion);
        GameEventController.FireEvent(GameEventType.BossKilled, minion);
        GameEventController.FireEvent(GameEventType.LevelUp, 2, minion);
        Assert.Equal(60, scores.GetKillScore());
        scores.ToggleCapture();
        GameEventController.FireEvent(GameEventType.TowerDestroyed, minion);
        Assert.Equal(60, scores.GetKillScore());
        scores.ToggleCapture(true);
        GameEventController.FireEvent(GameEventType.BaseDestroyed, minion);
        Assert.Equal(90, scores.GetKillScore());
    }
}

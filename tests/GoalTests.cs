/*
 * Exercises each victory-condition component against a scene built by Level.Build, one goal type
 * per test, then checks the controller that shows popups for a main goal and its sub goals. Goal
 * creates a goal inactive so the test can set its fields, and Run activates it and advances one
 * frame. The tests then feed it kills, level-ups, game events and game-state changes, and read its
 * counters and completion flags. The lazily built m_level is shared by the helpers within one
 * test. Tests that need a second, fresh scene set it to null and call Host.Clear before asking for
 * the next goal.
 */
using UnityEngine;
using Xunit;
using static Scenes;

public class GoalTests : WorldTest
{
    /// <summary>
    /// Scene for the current test, built by the first Goal call; Enemy and the tests reach its
    /// root, active hero and game controller through it, so Goal must be called before them.
    /// </summary>
    private Level m_level;

    private T Goal<T>() where T : VictoryCondition
    {
        // Builds the level only once per scene; clearing m_level makes the next call build a new
        // one.
        if (m_level == null) m_level = Level.Build();
        // Made inactive so that targets and hero choices can be set before the component is
        // switched on.
        T goal = MakeInactive<T>(typeof(T).Name);
        return goal;
    }

    private static T Run<T>(T goal) where T : VictoryCondition
    {
        // Activating and then running one frame lets the goal start up inside the running scene
        // before the test acts on it.
        goal.gameObject.SetActive(true);
        Host.Frame();
        return goal;
    }

    private Character Enemy(Character.CharacterName name, Character.CharacterType type)
    {
        // Tagged "Enemy" and placed at (40, 0, 40). The tests hit it for 50 right after, and
        // expect each such hit to count as a kill.
        Character unit = Level.Unit<Character>(m_level.Root.transform, name.ToString(), name, type, true, Level.Stats(10, 1), new Vector3(40, 0, 40), "Enemy");
        unit.gameObject.SetActive(true);
        Host.Frame();
        return unit;
    }

    [Fact]
    public void ConqueredTowersCountsEnemyTowersUpToAllOfThem()
    {
        ConqueredTowers goal = Goal<ConqueredTowers>();
        // With ConquerAllTowers set, the target is taken from the enemy towers present, so the
        // single tower below gives TowersToConquer = 1.
        goal.ConquerAllTowers = true;
        Tower tower = Level.Unit<Tower>(m_level.Root.transform, "t", Character.CharacterName.EnemyHotDog, Character.CharacterType.Tower, true, Level.Stats(10, 1), new Vector3(40, 0, 40), "Tower");
        tower.gameObject.SetActive(true);
        Run(goal);
        Assert.Equal(1, goal.TowersToConquer);
        // Destroying that one tower meets the target of 1, so both the step and the goal complete
        // on the same hit.
        tower.TakeHit(null, 50);
        Assert.True(goal.AdvancedStep && goal.GoalCompleted);
    }

    [Fact]
    public void LevelUpUntilLevelCountsListedHeroesAtTheLevel()
    {
        LevelUpUntilLevel goal = Goal<LevelUpUntilLevel>();
        goal.CharactersToLevelUp.Add(Character.CharacterName.Mordecai);
        goal.TargetLevel = 2;
        Run(goal);
        // 100 xp is not enough to reach TargetLevel 2; 250 is, and then the listed hero counts
        // once.
        m_level.Active.CurrentStats.Xp = 100;
        Host.Frame();
        Assert.False(goal.AdvancedStep);
        m_level.Active.CurrentStats.Xp = 250;
        Host.Frame();
        Assert.Equal(1, goal.CharactersLeveled);
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void DestroyedMinionsCountsEnemyKills()
    {
        DestroyedMinions goal = Run(Goal<DestroyedMinions>());
        // The target is set after Run, and the test still expects completion at exactly the second
        // kill.
        goal.MinionsToDestroy = 2;
        Enemy(Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion).TakeHit(null, 50);
        Assert.Equal(1, goal.MinionsKilled);
        Assert.False(goal.GoalCompleted);
        // Second kill: 2 of 2 minions, so the goal completes.
        Enemy(Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion).TakeHit(null, 50);
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void BossKillWaitsForItsBoss()
    {
        BossKill goal = Goal<BossKill>();
        goal.BossName = Character.CharacterName.BossWinter;
        Run(goal);
        // The boss is created after the goal has started and uses the name set in BossName;
        // killing it sets Killed and completes the goal.
        Boss boss = Level.Unit<Boss>(m_level.Root.transform, "boss", Character.CharacterName.BossWinter, Character.CharacterType.Base, true, Level.Stats(10, 1), new Vector3(40, 0, 40), "Base");
        boss.gameObject.SetActive(true);
        Host.Frame();
        boss.TakeHit(null, 50);
        Assert.True(goal.Killed && goal.GoalCompleted);
    }

    [Fact]
    public void DestroyedMiniBasesCountsMiniBasesOnly()
    {
        DestroyedMiniBases goal = Run(Goal<DestroyedMiniBases>());
        goal.MiniBasesToDestroy = 1;
        // A base named BaseEnemy is not a mini base, so the count stays at 0; only the
        // MiniBaseEnemy kill below counts.
        Enemy(Character.CharacterName.BaseEnemy, Character.CharacterType.Base).TakeHit(null, 50);
        Assert.Equal(0, goal.MinibasesDestroyed);
        Enemy(Character.CharacterName.MiniBaseEnemy, Character.CharacterType.Base).TakeHit(null, 50);
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void LevelTimeFinishNeedsAWinInTime()
    {
        LevelTimeFinish goal = Goal<LevelTimeFinish>();
        goal.SecondsToFinish = 1;
        Run(goal);
        // Two seconds pass before the win, more than the 1 second allowed, so the win does not
        // complete the goal.
        Host.Run(2f);
        m_level.Game.CurrentState = GameController.States.Win;
        Host.Frame();
        Assert.False(goal.GoalCompleted);

        // Drops the level and clears the host so the next Goal call builds a fresh scene for the
        // second case.
        m_level = null;
        Host.Clear();
        goal = Goal<LevelTimeFinish>();
        // Ten seconds allowed and the win comes at once, so this time the goal completes.
        goal.SecondsToFinish = 10;
        Run(goal);
        m_level.Game.CurrentState = GameController.States.Win;
        Host.Frame();
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void HeroNoDeathsFailsWhenTheChosenHeroDies()
    {
        HeroNoDeaths goal = Goal<HeroNoDeaths>();
        goal.IsPrimaryHero = true;
        Run(goal);
        // A 500-point hit kills the primary hero, so the goal fails even though the game is won
        // afterwards.
        m_level.Active.TakeHit(null, 500);
        Host.Frame();
        m_level.Game.CurrentState = GameController.States.Win;
        Host.Frame();
        Assert.False(goal.GoalCompleted);

        m_level = null;
        Host.Clear();
        goal = Goal<HeroNoDeaths>();
        // With BothHeroes and no deaths, a win completes the goal.
        goal.BothHeroes = true;
        Run(goal);
        m_level.Game.CurrentState = GameController.States.Win;
        Host.Frame();
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void ReturnToBaseCountsTheChosenHerosTeleports()
    {
        ReturnToBase goal = Goal<ReturnToBase>();
        // IsPrimaryHero false picks the secondary hero, so a teleport while the primary hero is
        // active does not advance the goal.
        goal.IsPrimaryHero = false;
        goal.NumberOfReturns = 1;
        Run(goal);
        GameEventController.FireEvent(GameEventType.Teleport);
        Assert.False(goal.AdvancedStep);
        // After the switch the secondary hero is active, and its teleport makes 1 of 1 returns.
        m_level.Game.SwitchHero();
        GameEventController.FireEvent(GameEventType.Teleport);
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void UseSpecialAttacksCountsTheChosenSpecial()
    {
        UseSpecialAttacks goal = Goal<UseSpecialAttacks>();
        // With BothHeroes set, events for special attack 0 and special attack 1 both count. The
        // test expects the step to advance after those two events, and the goal to complete only
        // after a third event.
        goal.BothHeroes = true;
        goal.NumberOfSpecials = 2;
        Run(goal);
        GameEventController.FireEvent(GameEventType.SpecialAttack0);
        GameEventController.FireEvent(GameEventType.SpecialAttack1);
        Assert.True(goal.AdvancedStep);
        Assert.False(goal.GoalCompleted);
        GameEventController.FireEvent(GameEventType.SpecialAttack1);
        Assert.True(goal.GoalCompleted);
    }

    [Fact]
    public void RepairedTowersCountsRepairs()
    {
        RepairedTowers goal = Goal<RepairedTowers>();
        goal.TowersToRepair = 1;
        // Repairs go through a TowerController made before the goal runs; one RepairTower call
        // plus a frame raises CurrentTowersRepaired to 1.
        TowerController towers = Make<TowerController>();
        Run(goal);
        Tower tower = Level.Unit<Tower>(m_level.Root.transform, "t", Character.CharacterName.EnemyHotDog, Character.CharacterType.Tower, false, Level.Stats(10, 1), new Vector3(40, 0, 40), "Tower");
        towers.RepairTower(tower);
        Host.Frame();
        Assert.Equal(1, goal.CurrentTowersRepaired);
        Assert.True(goal.GoalCompleted);
    }

    /// <summary>A goal popup with the child names GoalController looks up.</summary>
    public static GoalController Goals(VictoryCondition main, params VictoryCondition[] subs)
    {
        // Built inactive so that GoalController and MissionLocalization only start once every
        // child and reference below is in place; the object is switched on at the end.
        var go = new GameObject("goals");
        go.SetActive(false);
        GoalController goals = go.AddComponent<GoalController>();
        go.AddComponent<MissionLocalization>();
        goals.MainGoal = main;
        goals.SubGoals = subs;
        // The popup test finds these children again by the paths texts/mission_steps and
        // misison_progress/fill, so the names and their spelling must stay as they are.
        goals.GoalUpdate = Child(go, "goal_update");
        // The goal_complete_show feedback plays sfx_goal_complete, which the popup test looks for
        // in MasterAudio.Played.
        goals.GoalUpdate.AddComponent<FeedbackDispatcher>().Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "goal_complete_show", SoundName = "sfx_goal_complete" });
        Child<UILabel>(Child(goals.GoalUpdate, "texts"), "mission_description");
        Child<UILabel>(goals.GoalUpdate.transform.Find("texts").gameObject, "mission_steps");
        Child<UISprite>(Child(goals.GoalUpdate, "misison_progress"), "fill");
        // The popup tween is given a 0.3 s duration and starts disabled.
        goals.m_tween = goals.GoalUpdate.AddComponent<TweenPosition>();
        goals.m_tween.duration = 0.3f;
        goals.m_tween.enabled = false;
        // Wall-down view with its sprite, sprite animation, label and disabled tweens. It starts
        // inactive, and the popup test expects it to be active once the main goal is done.
        goals.EnemyWall = Make<EnemyWall>("wall");
        goals.EnemyWall.WallIsDownView = Make<WallIsDownView>("wall_down");
        goals.EnemyWall.WallIsDownView.gameObject.AddComponent<TweenAlpha>().enabled = false;
        goals.EnemyWall.WallIsDownView.Wall = Child(goals.EnemyWall.WallIsDownView.gameObject, "w");
        goals.EnemyWall.WallIsDownView.Wall.AddComponent<UISprite>();
        goals.EnemyWall.WallIsDownView.Wall.AddComponent<UISpriteAnimation>();
        goals.EnemyWall.WallIsDownView.Label = Child(goals.EnemyWall.WallIsDownView.gameObject, "l");
        goals.EnemyWall.WallIsDownView.Label.AddComponent<TweenAlpha>().enabled = false;
        goals.EnemyWall.WallIsDownView.Label.AddComponent<TweenScale>().enabled = false;
        goals.EnemyWall.WallIsDownView.gameObject.SetActive(false);
        go.SetActive(true);
        return goals;
    }

    [Fact]
    public void GoalPopupsQueueShowAndHideAndTheMainGoalDropsTheWall()
    {
        // Only the main goal's description key is localized. {0} takes MinionsToDestroy = 2, and
        // GetDescription appends the progress, giving "Destroy 2 minions (0/2)".
        Localization.Set("English", new System.Collections.Generic.Dictionary<string, string> { { "mission_destroyedminions_0", "Destroy {0} minions" } });
        DestroyedMinions main = Run(Goal<DestroyedMinions>());
        main.MinionsToDestroy = 2;
        DestroyedMiniBases subA = Run(Goal<DestroyedMiniBases>());
        subA.MiniBasesToDestroy = 1;
        UseSpecialAttacks subB = Run(Goal<UseSpecialAttacks>());
        subB.NumberOfSpecials = 3;
        subB.BothHeroes = true;
        subB.IsSpecialAttackOne = true;
        GoalController goals = Goals(main, subA, subB);
        Host.Frame();
        // The count covers the main goal plus both sub goals, so none done gives 0/3.
        Assert.Equal("0/3", goals.TrackGoalsCompleted());
        Assert.Equal("Destroy 2 minions (0/2)", goals.GetDescription(main));

        // One minion kill is 1 of 2 for the main goal, so the fill is 0.5. The mini-base kill
        // completes subA, which makes 1/3.
        Enemy(Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion).TakeHit(null, 50);
        Enemy(Character.CharacterName.MiniBaseEnemy, Character.CharacterType.Base).TakeHit(null, 50);
        Host.Frame();
        UILabel steps = goals.GoalUpdate.transform.Find("texts/mission_steps").GetComponent<UILabel>();
        Assert.Equal(goals.GetProgression(main), steps.text);
        Assert.Equal(0.5f, goals.GoalUpdate.transform.Find("misison_progress/fill").GetComponent<UISprite>().fillAmount);
        Assert.Equal("1/3", goals.TrackGoalsCompleted());
        // A completed goal counts no more: another mini base gives no second points.
        int points = LevelScoreController.Instance.GetFinalScore(0) - LevelScoreController.Instance.GetKillScore();
        Enemy(Character.CharacterName.MiniBaseEnemy, Character.CharacterType.Base).TakeHit(null, 50);
        Host.Frame();
        Assert.Equal(points, LevelScoreController.Instance.GetFinalScore(0) - LevelScoreController.Instance.GetKillScore());

        // Each popup stays 5 s, then hides before the next one shows.
        Host.Run(5.5f);
        Assert.Equal(goals.GetProgression(main), steps.text);
        // The main goal's popup still shows at 5.5 s. Within the next second it hides and subA's
        // completion popup takes its place, with the completion sound.
        Host.Run(1f);
        Assert.Equal(goals.GetProgression(subA), steps.text);
        Assert.Contains("sfx_goal_complete", MasterAudio.Played);

        // The second minion completes the main goal, which lowers the wall and shows the wall-down
        // view.
        Enemy(Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion).TakeHit(null, 50);
        Host.Frame();
        Assert.False(m_level.Game.WallIsUp);
        Assert.True(goals.EnemyWall.WallIsDownView.gameObject.activeSelf);
        // subB still needs its special attacks, so not every mission is done until
        // ForceGoalsCompleted marks the rest.
        Assert.False(goals.CompletedAllMissions());
        goals.ForceGoalsCompleted();
        Host.Frame();
        Assert.True(goals.CompletedAllMissions());
        Assert.Equal("3/3", goals.TrackGoalsCompleted());
    }
}

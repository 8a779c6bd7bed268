/*
 * Drives whole end-of-level and intro sequences through the simulated frame loop and checks what
 * the player would see and what gets saved. BuildLevel fills the shared fields: a level with a
 * one-minion main goal and two sub goals, a tower, the victory, defeat, confirmation and pause
 * popups, and an end-game controller, then runs one frame. Each test then hits bases or units,
 * advances frames or seconds, and asserts on game state, popup labels, audio calls and the
 * profile. BuildIntro adds a start controller, spawner and intel popup on top, and takes a
 * callback for per-test settings.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class EndTests : WorldTest
{
    private Level m_level;
    private GoalController m_goals;
    private Popups m_popups;
    private EndGameController m_end;
    private GameProfileController m_profile;

    /// <summary>
    /// Goals and the end controller are made inactive, set up, then activated, so their fields hold
    /// the test's values when they come alive; the closing frame runs their Start.
    /// </summary>
    private void BuildLevel()
    {
        m_profile = Profile();
        m_level = Level.Build();
        // Gives the enemy base a one-second destroyed clip; the win sequence's timings in the
        // victory tests run after it.
        DestroyedClip(m_level.EnemyBase, 1);
        var main = MakeInactive<DestroyedMinions>();
        main.MinionsToDestroy = 1;
        var subA = MakeInactive<UseSpecialAttacks>();
        subA.BothHeroes = true;
        subA.NumberOfSpecials = 1;
        var subB = MakeInactive<LevelTimeFinish>();
        subB.SecondsToFinish = 1000;
        Make<TowerController>();
        // All three goals are switched on in one pass after their fields are filled, before the
        // goal controller is built from them.
        foreach (VictoryCondition goal in new VictoryCondition[] { main, subA, subB }) goal.gameObject.SetActive(true);
        m_goals = GoalTests.Goals(main, subA, subB);
        // Updated after the goal controller, it steps on seeing the win; its points come a frame later.
        subB.transform.parent = new GameObject("late_goals").transform;

        PopupControl victory = PopupPrefab(PopupManager.PopupType.VICTORY);
        Wire(victory.gameObject.AddComponent<VictoryScreen>()).gameObject.AddComponent<FeedbackDispatcher>();
        PopupControl defeat = PopupPrefab(PopupManager.PopupType.DEFEAT);
        defeat.gameObject.AddComponent<DefeatScreen>();
        m_popups = PopupScene(victory, defeat, PopupPrefab(PopupManager.PopupType.CONFIRMATION), PauseScreenPrefab());
        // The end controller is wired while inactive and then activated, like the goals.
        m_end = Wire(MakeInactive<EndGameController>());
        m_end.gameObject.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Registers a "destroyed" clip of the given length in both a new animation controller and a
    /// sprite animation, then sets the unit's m_animationController to that controller so the unit
    /// plays it when it dies.
    /// </summary>
    private static void DestroyedClip(Character unit, float length)
    {
        CharacterAnimationController animations = unit.gameObject.AddComponent<CharacterAnimationController>();
        animations.SetAnimationName(CharacterAnimation.CharacterAnimationState.DESTROYED, "destroyed");
        unit.gameObject.AddComponent<exSpriteAnimation>().animations.Add(new exSpriteAnimClip { name = "destroyed", length = length });
        Set(unit, "m_animationController", animations);
    }

    private static PopupControl PauseScreenPrefab()
    {
        PopupControl pause = PopupPrefab(PopupManager.PopupType.PAUSE);
        PauseScreen screen = Wire(pause.gameObject.AddComponent<PauseScreen>());
        // The pause popup's folder animation gets a 0.5 s clip named "change_folder_pause", which
        // the tab switches play forwards or backwards.
        Clip(screen.ChangePortraitAnimation.gameObject, "change_folder_pause", 0.5f);
        return pause;
    }

    [Fact]
    public void PauseShowsGoalsHeroStatsAndSwitchesSound()
    {
        BuildLevel();
        Hero hero = m_level.Active;
        // The expected primary strength of 12 is the base 10 plus the level-up stat's 2 for
        // Strength; the standby hero's label shows its own 7 unchanged.
        hero.FakeStats = new FakeHeroStats { Strength = 10, Defense = 3, Speed = 2, Range = 1, Health = 100, LevelUpStats = new[] { new FakeLevelUpStat { Stat = StatName.Strength, Value = 2 } } };
        m_level.Game.StandbyHero.FakeStats = new FakeHeroStats { Strength = 7 };
        hero.CurrentStats.Xp = 100;
        // One frame runs before pausing, after the stats and Xp are set.
        Host.Frame();
        m_level.Game.PauseGame();
        Host.Frame();
        PauseScreen pause = m_popups.Manager.CurrentPopup.GetComponent<PauseScreen>();
        Assert.Equal("12", pause.PrimaryStrengthLabel.text);
        Assert.Equal("7", pause.SecondaryStrengthLabel.text);
        Assert.Equal("HERO_NAME_MORDECAI", pause.PrimaryHeroName.text);
        Assert.Equal(m_goals.GetMainGoalDescription().ToUpper(), pause.MainGoalDescription.text);

        pause.OnPressMusic();
        Assert.False(m_profile.Data.Music);
        // Passes either when the playlists were muted or when no MasterAudio instance exists to
        // mute.
        Assert.True(MasterAudio.PlaylistsMuted || MasterAudio.Instance == null);
        Assert.Equal("switch_btn_off", pause.MusicButtonSprite.spriteName);
        pause.SwitchToHeroesTab();
        Assert.True(pause.ChangePortraitAnimation.IsPlaying("change_folder_pause"));
        // A speed of -1 plays the folder clip backwards for the heroes tab; the mission tab sets
        // it back to 1.
        Assert.Equal(-1, pause.ChangePortraitAnimation["change_folder_pause"].speed);
        pause.SwitchToMissionTab();
        Assert.Equal(1, pause.ChangePortraitAnimation["change_folder_pause"].speed);
    }

    [Fact]
    public void WinningRunsTheEndSequenceThenTheVictoryCountAndTheMapShowsTheStars()
    {
        BuildLevel();
        Character minion = m_level.Minion(new Vector3(40, 0, 40));
        Host.Frame();
        // Killing the one minion meets the main goal (MinionsToDestroy is 1), and the event is one
        // special attack toward the first sub goal.
        minion.TakeHit(null, 500);
        GameEventController.FireEvent(GameEventType.SpecialAttack0);
        Host.Frames(2);
        Assert.False(m_level.Game.WallIsUp);
        // The hit is far above what the base can take, so the game reaches Win within the next two
        // frames.
        m_level.EnemyBase.TakeHit(null, 500);
        Host.Frames(2);
        Assert.Equal(GameController.States.Win, m_level.Game.CurrentState);
        Assert.False(m_end.Hud.activeSelf);
        Assert.Same(m_level.EnemyBase, m_level.CameraRig.Target);
        Assert.True(m_level.Active.gameObject.activeSelf);
        // Times add up from the win: the active hero is hidden by 1.6 s, the victory banner shows
        // by 2.2 s and the victory popup is up by 4.3 s.
        Host.Run(1.6f);
        Assert.False(m_level.Active.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.True(m_end.VictoryObject.activeSelf);
        Host.Run(2.1f);
        VictoryScreen victory = m_popups.Manager.CurrentPopup.GetComponent<VictoryScreen>();
        Assert.NotNull(victory);
        Assert.True(MasterAudio.PlaylistsPaused);
        Assert.Contains("Tower Laser", MasterAudio.Stopped);
        // By the time the popup shows, the final score is already stored in the profile's first
        // score slot.
        int score = LevelScoreController.Instance.GetFinalScore();
        Assert.Equal(score, m_profile.Data.Scores[0]);
        Assert.True(m_profile.Data.Scores[0] > 0);

        Host.Frame();
        // Right after the popup opens the main goal still reads 0/1; after a press and a release
        // over the next two frames the labels hold their final values.
        Assert.Equal("0/1", victory.MainGoalProgression.text);
        Host.SetMouse(Vector3.zero, true);
        Host.Frame();
        Host.SetMouse(Vector3.zero, false);
        Host.Frame();
        Assert.Equal("1", victory.MinionKills.text);
        Assert.Equal(score.ToString(), victory.GameScore.text);
        Assert.True(victory.FirstStar.activeSelf);
        Assert.True(victory.NewRecord.activeSelf);
        Assert.True(victory.MainGoalCheck.activeSelf && victory.SubGoalACheck.activeSelf);
        // Not every mission is done, but the score reaches the three-star threshold.
        Assert.True(victory.ThirdStar.activeSelf);

        victory.SendMessage("GoToNextLevel");
        Host.Frame();
        Assert.Equal("level_selection", Application.loadedLevelName);
        // Going on also writes the profile as JSON to PlayerPrefs under GameProfileController.KEY,
        // and the score read back from there matches.
        Assert.Equal(score, LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY)).Scores[0]);
    }

    [Fact]
    public void LosingShowsTheDefeatPopupWithTheSeasonsLoop()
    {
        BuildLevel();
        // The hero base gets a 2 s destroyed clip, so the defeat timing depends on that length.
        DestroyedClip(m_level.HeroBase, 2);
        // Hiding the defeat banner first lets the test see the controller turn it back on.
        m_end.DefeatObject.SetActive(false);
        m_level.HeroBase.TakeHit(null, 5000);
        Host.Frames(2);
        Assert.Equal(GameController.States.Lose, m_level.Game.CurrentState);
        Assert.Same(m_level.HeroBase, m_level.CameraRig.Target);
        // The defeat text waits for the hero base's clip (2 s) and one more second.
        Host.Run(2.5f);
        Assert.False(m_end.DefeatObject.activeSelf);
        // 2.5 s plus 0.7 s gives 3.2 s, past the 2 s clip plus one second, so the banner is now
        // on.
        Host.Run(0.7f);
        Assert.True(m_end.DefeatObject.activeSelf);
        // Another 2.1 s later the defeat popup is the current popup.
        Host.Run(2.1f);
        Assert.NotNull(m_popups.Manager.CurrentPopup.GetComponent<DefeatScreen>());
        Assert.Contains("sfx_bensoncar_defeatloop_fall", MasterAudio.Played);
    }

    private GameStartController m_intro;
    private CharacterAnimationController m_baseAnimations;

    /// <summary>
    /// The setup callback runs after every default below and before the start controller is
    /// activated, so a test's settings are in place when it starts.
    /// </summary>
    private void BuildIntro(System.Action<GameStartController> setup)
    {
        BuildLevel();
        // "gameStart" becomes the "GO" the countdown ends on, and "minion_title" becomes the "Hot
        // dog" the enemy popup shows.
        Localization.Set("English", new System.Collections.Generic.Dictionary<string, string> { { "gameStart", "GO" }, { "minion_title", "Hot dog" } });
        m_baseAnimations = m_level.HeroBase.gameObject.AddComponent<CharacterAnimationController>();
        m_baseAnimations.SetAnimationName(CharacterAnimation.CharacterAnimationState.IDLE, "hero_base_idle");
        m_level.HeroBase.gameObject.AddComponent<exSpriteAnimation>().animations.Add(new exSpriteAnimClip { name = "hero_base_intro", length = 1 });
        Spawner spawner = Make<Spawner>();
        // No spawn groups, so the spawner adds no units to the level.
        spawner.Groups = new SpawnGroup[0];
        Set(m_level.Game, "m_spawnerController", spawner);
        Make<SpawnerManager>();
        PopupControl intel = PopupPrefab(PopupManager.PopupType.INTEL);
        PopupDescription description = Wire(intel.gameObject.AddComponent<PopupDescription>());
        description.Title.gameObject.AddComponent<UILocalize>();
        description.Title.text = "?";
        description.Descriptions = new[] { new PopupDescription.PopupDescriptionInfo { EnemyType = Character.CharacterName.EnemyHotDog, TitleID = "minion_title", IsBoss = true } };
        // HELP and INTEL configs are added to the ones PopupScene set up, not put in their place.
        var configs = m_popups.Manager.PopupConfigs.ToList();
        configs.Add(new PopupManager.PopupConfig { Type = PopupManager.PopupType.HELP, Prefab = PopupPrefab(PopupManager.PopupType.HELP).gameObject });
        configs.Add(new PopupManager.PopupConfig { Type = PopupManager.PopupType.INTEL, Prefab = intel.gameObject });
        m_popups.Manager.PopupConfigs = configs.ToArray();

        m_intro = MakeInactive<GameStartController>();
        m_intro._inputController = m_level.Input;
        m_intro.HudAnchor = new GameObject("hud_anchor");
        Child(m_intro.HudAnchor, "bar");
        m_intro.CountdownPrefab = Prefab("countdown");
        Child<UILabel>(Child(m_intro.CountdownPrefab, "numbers"), "count");
        m_intro.GameStartLabelPrefab = Prefab("start_label");
        m_intro.GameStartLabelPrefab.AddComponent<AutoDestroy>();
        // The label prefab starts with a fade delay of 1; the first intro test expects the start
        // controller to have changed it to 6 by the time the label is shown.
        m_intro.GameStartLabelPrefab.AddComponent<TweenAlpha>().delay = 1;
        Child(m_intro.GameStartLabelPrefab, "goals");
        Child(m_intro.GameStartLabelPrefab.transform.Find("goals").gameObject, "content").AddComponent<TweenPosition>().delay = 3;
        // The start controller's Duration is set to 2 before the callback runs; a test can still
        // change it there.
        m_intro.Duration = 2;
        setup(m_intro);
        m_intro.gameObject.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Takes the first child of the HUD anchor whose name starts with the prefix and returns the
    /// component below it; First throws if no child matches.
    /// </summary>
    private T Shown<T>(string prefix) where T : Component
    {
        return m_intro.HudAnchor.transform.Cast<Transform>().First(t => t.name.StartsWith(prefix)).GetComponentInChildren<T>();
    }

    [Fact]
    public void IntroRunsTheCameraCarPopupsAndCountdownThenStartsPlay()
    {
        BuildIntro(intro => { intro.InitialPopupText = "intro_text"; intro.InitialAudioName = "vo_intro"; });
        GameObject hudChild = m_intro.HudAnchor.transform.GetChild(0).gameObject;
        Assert.Equal(GameController.States.Intro, m_level.Game.CurrentState);
        Assert.False(m_level.Active.gameObject.activeSelf);
        Assert.False(hudChild.activeSelf);

        // Long frames jump past the car's window; it plays on the first frame after.
        Host.Run(2.45f, 0.35f);
        // The shown start label's fade delay is now 6, not the prefab's 1.
        Assert.Equal(6, Shown<TweenAlpha>("start_label").delay);
        Host.Run(1.1f);
        Assert.Equal("intro_text", m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().MessageLabel.text);
        Assert.Contains("vo_intro", MasterAudio.Played);
        // Closing the intro popup brings the active hero back.
        Click(m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().CloseButton);
        Assert.True(m_level.Active.gameObject.activeSelf);
        Host.Run(0.6f);
        UILabel count = Shown<UILabel>("countdown");
        Assert.True(hudChild.activeSelf);
        Assert.Equal("3", count.text);
        // After 3.1 more seconds the countdown has gone from "3" to the localized "GO" and the
        // game is in Play.
        Host.Run(3.1f);
        Assert.Equal("GO", count.text);
        Assert.Equal(GameController.States.Play, m_level.Game.CurrentState);
        Assert.Contains("game_play", PlayHavenManagerWrapper.Instance.Requested);
        Assert.Equal("hero_base_idle", m_baseAnimations.GetAnimationState(CharacterAnimation.CharacterAnimationState.IDLE));
    }

    [Fact]
    public void IntroDescribesTheEnemiesThenStartsTheBossAndItsProjectiles()
    {
        GameObject projectile = null;
        // The level is loaded, and the frame runs, before BuildLevel, because a level load at
        // frame end destroys every root not kept on load and would take the built level with it.
        Application.LoadLevel("fall_1.1");
        Host.Frame();
        var missions = Make<EventCounter>();
        // Counts ShowMissions events, so the test can check they fire once during the intro.
        GameEventController.RegisterForEvent(missions.gameObject, GameEventType.ShowMissions, "Count");
        BuildIntro(intro =>
        {
            intro.PopupDescriptions = new[] { Character.CharacterName.EnemyHotDog };
            Boss boss = Level.Unit<Boss>(m_level.Root.transform, "boss", Character.CharacterName.BossFall, Character.CharacterType.Base, true, Level.Stats(100, 3), new Vector3(0, 0, 30), "Base");
            boss.gameObject.SetActive(true);
            Set(m_level.Game, "m_enemyBase", boss);
            projectile = new GameObject("projectile");
            // Both projectile components start disabled; 3.5 s after the popup closes the boss's
            // start is expected to have enabled the Projectile.
            projectile.AddComponent<Projectile>().enabled = false;
            projectile.AddComponent<ProjectileBossIntro>().enabled = false;
        });
        Host.Run(3.7f);
        PopupDescription description = m_popups.Manager.CurrentPopup.GetComponent<PopupDescription>();
        Assert.Equal("Hot dog", description.Title.text);
        Assert.False(description.Cooldown.gameObject.activeSelf);
        // The enemy popup stops time with timeScale 0, and closing it sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, missions.Received);
        Click(m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().CloseButton);
        Assert.Equal(1, Time.timeScale);
        Host.Run(3.5f);
        Assert.True(projectile.GetComponent<Projectile>().enabled);
        // A minion placed at z 28, two units in front of the boss at z 30, is expected to become
        // the boss's target within two frames.
        Character ally = Level.Unit<Character>(m_level.Root.transform, "ally", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, false, Level.Stats(50, 1), new Vector3(0, 0, 28), "Default");
        ally.gameObject.SetActive(true);
        Host.Frames(2);
        Assert.Same(ally, m_level.Game.EnemyBase.TargetCharacter);
    }

    [Fact]
    public void VictoryCountsUpWithPopsThenASeasonsLastLevelLeadsToItsComic()
    {
        // As in the boss test, the level is loaded first so its end-of-frame load does not destroy
        // what BuildLevel makes.
        Application.LoadLevel("fall_1.4");
        Host.Frame();
        BuildLevel();
        ((PopupControl)m_popups.Manager.PopupConfigs[0].Prefab.GetComponent<PopupControl>()).GetComponent<VictoryScreen>().PopsSpriteAnimation.animations.AddRange(new[]
        {
            new exSpriteAnimClip { name = "pops_magic", length = 0.5f }, new exSpriteAnimClip { name = "pops_idle", length = 1 }
        });
        m_level.Game.WallIsUp = false;
        var threeStars = Make<EventCounter>();
        GameEventController.RegisterForEvent(threeStars.gameObject, GameEventType.Score3Stars, "Count");
        m_level.EnemyBase.TakeHit(null, 500);
        Host.Run(4.5f);
        VictoryScreen victory = m_popups.Manager.CurrentPopup.GetComponent<VictoryScreen>();
        // 600 frames give the count-up time to finish before the final score, both upper stars and
        // the idle pops clip are checked.
        Host.Frames(600);
        Assert.Equal(LevelScoreController.Instance.GetFinalScore().ToString(), victory.GameScore.text);
        Assert.True(victory.SecondStar.activeSelf && victory.ThirdStar.activeSelf);
        Assert.Equal(1, threeStars.Received);
        Assert.Equal("pops_idle", victory.PopsSpriteAnimation.CurrentName);

        // Restart and home confirmations are each opened and then closed without a frame running
        // in between; only going on, with the frame after it, changes the loaded level.
        victory.SendMessage("RestartLevelConfirmation");
        Click(m_popups.Manager.CurrentPopup, "CloseConfirmation");
        victory.SendMessage("GoHomeConfirmation");
        Click(m_popups.Manager.CurrentPopup, "GoHome");
        victory.SendMessage("GoToNextLevel");
        Host.Frame();
        // Going on from level "fall_1.4" leads to the fall comic scene.
        Assert.Equal("comic_end_1_fall", Application.loadedLevelName);
    }
}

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

    private void BuildLevel()
    {
        m_profile = Profile();
        m_level = Level.Build();
        CharacterAnimationController animations = m_level.EnemyBase.gameObject.AddComponent<CharacterAnimationController>();
        animations.SetAnimationName(CharacterAnimation.CharacterAnimationState.DESTROYED, "destroyed");
        m_level.EnemyBase.gameObject.AddComponent<exSpriteAnimation>().animations.Add(new exSpriteAnimClip { name = "destroyed", length = 1 });
        Set(m_level.EnemyBase, "m_animationController", animations);
        var main = MakeInactive<DestroyedMinions>();
        main.MinionsToDestroy = 1;
        var subA = MakeInactive<UseSpecialAttacks>();
        subA.BothHeroes = true;
        subA.NumberOfSpecials = 1;
        var subB = MakeInactive<RepairedTowers>();
        Make<TowerController>();
        foreach (VictoryCondition goal in new VictoryCondition[] { main, subA, subB }) goal.gameObject.SetActive(true);
        m_goals = GoalTests.Goals(main, subA, subB);

        PopupControl victory = PopupPrefab(PopupManager.PopupType.VICTORY);
        Wire(victory.gameObject.AddComponent<VictoryScreen>()).gameObject.AddComponent<FeedbackDispatcher>();
        PopupControl defeat = PopupPrefab(PopupManager.PopupType.DEFEAT);
        defeat.gameObject.AddComponent<DefeatScreen>();
        m_popups = PopupScene(victory, defeat, PopupPrefab(PopupManager.PopupType.CONFIRMATION), PauseScreenPrefab());
        m_end = Wire(MakeInactive<EndGameController>());
        m_end.gameObject.SetActive(true);
        Host.Frame();
    }

    private static PopupControl PauseScreenPrefab()
    {
        PopupControl pause = PopupPrefab(PopupManager.PopupType.PAUSE);
        PauseScreen screen = Wire(pause.gameObject.AddComponent<PauseScreen>());
        screen.ChangePortraitAnimation.AddClip(new AnimationClip("change_folder_pause", 0.5f), "change_folder_pause");
        return pause;
    }

    [Fact]
    public void PauseShowsGoalsHeroStatsAndSwitchesSound()
    {
        BuildLevel();
        Hero hero = m_level.Active;
        hero.FakeStats = new FakeHeroStats { Strength = 10, Defense = 3, Speed = 2, Range = 1, Health = 100, LevelUpStats = new[] { new FakeLevelUpStat { Stat = StatName.Strength, Value = 2 } } };
        m_level.Game.StandbyHero.FakeStats = new FakeHeroStats { Strength = 7 };
        hero.CurrentStats.Xp = 100;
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
        Assert.True(MasterAudio.PlaylistsMuted || MasterAudio.Instance == null);
        Assert.Equal("switch_btn_off", pause.MusicButtonSprite.spriteName);
        pause.SwitchToHeroesTab();
        Assert.True(pause.ChangePortraitAnimation.IsPlaying("change_folder_pause"));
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
        minion.TakeHit(null, 500);
        GameEventController.FireEvent(GameEventType.SpecialAttack0);
        Host.Frames(2);
        Assert.False(m_level.Game.WallIsUp);
        m_level.EnemyBase.TakeHit(null, 500);
        Host.Frames(2);
        Assert.Equal(GameController.States.Win, m_level.Game.CurrentState);
        Assert.False(m_end.Hud.activeSelf);
        Assert.Same(m_level.EnemyBase, m_level.CameraRig.Target);
        Assert.True(m_level.Active.gameObject.activeSelf);
        Host.Run(1.6f);
        Assert.False(m_level.Active.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.True(m_end.VictoryObject.activeSelf);
        Host.Run(2.1f);
        VictoryScreen victory = m_popups.Manager.CurrentPopup.GetComponent<VictoryScreen>();
        Assert.NotNull(victory);
        Assert.True(MasterAudio.PlaylistsPaused);
        Assert.Contains("Tower Laser", MasterAudio.Stopped);
        int score = LevelScoreController.Instance.GetFinalScore();
        Assert.Equal(score, m_profile.Data.Scores[0]);
        Assert.True(m_profile.Data.Scores[0] > 0);

        Host.Frame();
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
        Assert.False(victory.ThirdStar.activeSelf);

        victory.SendMessage("GoToNextLevel");
        Host.Frame();
        Assert.Equal("level_selection", Application.loadedLevelName);
        Assert.Equal(score, LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY)).Scores[0]);
    }

    [Fact]
    public void LosingShowsTheDefeatPopupWithTheSeasonsLoop()
    {
        BuildLevel();
        m_level.HeroBase.TakeHit(null, 5000);
        Host.Frames(2);
        Assert.Equal(GameController.States.Lose, m_level.Game.CurrentState);
        Assert.Same(m_level.HeroBase, m_level.CameraRig.Target);
        Host.Run(2.2f);
        Assert.True(m_end.DefeatObject.activeSelf);
        Host.Run(2.1f);
        Assert.NotNull(m_popups.Manager.CurrentPopup.GetComponent<DefeatScreen>());
        Assert.Contains("sfx_bensoncar_defeatloop_fall", MasterAudio.Played);
    }

    [Fact]
    public void IntroRunsTheCameraCarPopupsAndCountdownThenStartsPlay()
    {
        BuildLevel();
        Localization.Set("English", new System.Collections.Generic.Dictionary<string, string> { { "gameStart", "GO" } });
        CharacterAnimationController baseAnimations = m_level.HeroBase.gameObject.AddComponent<CharacterAnimationController>();
        baseAnimations.SetAnimationName(CharacterAnimation.CharacterAnimationState.IDLE, "hero_base_idle");
        m_level.HeroBase.gameObject.AddComponent<exSpriteAnimation>().animations.Add(new exSpriteAnimClip { name = "hero_base_intro", length = 1 });
        Spawner spawner = Make<Spawner>();
        spawner.Groups = new SpawnGroup[0];
        Set(m_level.Game, "m_spawnerController", spawner);
        Make<SpawnerManager>();
        PopupControl help = PopupPrefab(PopupManager.PopupType.HELP);
        var popupScene = m_popups.Manager.PopupConfigs.ToList();
        popupScene.Add(new PopupManager.PopupConfig { Type = PopupManager.PopupType.HELP, Prefab = help.gameObject });
        m_popups.Manager.PopupConfigs = popupScene.ToArray();

        var intro = MakeInactive<GameStartController>();
        intro._inputController = m_level.Input;
        intro.HudAnchor = new GameObject("hud_anchor");
        GameObject hudChild = Child(intro.HudAnchor, "bar");
        intro.CountdownPrefab = Prefab("countdown");
        Child<UILabel>(Child(intro.CountdownPrefab, "numbers"), "count");
        intro.GameStartLabelPrefab = Prefab("start_label");
        intro.GameStartLabelPrefab.AddComponent<AutoDestroy>();
        intro.GameStartLabelPrefab.AddComponent<TweenAlpha>().delay = 1;
        Child(intro.GameStartLabelPrefab, "goals");
        Child(intro.GameStartLabelPrefab.transform.Find("goals").gameObject, "content").AddComponent<TweenPosition>().delay = 3;
        intro.Duration = 2;
        intro.InitialPopupText = "intro_text";
        intro.InitialAudioName = "vo_intro";
        intro.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(GameController.States.Intro, m_level.Game.CurrentState);
        Assert.False(m_level.Active.gameObject.activeSelf);
        Assert.False(hudChild.activeSelf);

        Host.Run(2.1f);
        GameObject label = intro.HudAnchor.transform.Cast<Transform>().First(t => t.name.StartsWith("start_label")).gameObject;
        Assert.Equal(6, label.GetComponent<TweenAlpha>().delay);
        Host.Run(1.1f);
        Assert.Equal("intro_text", m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().MessageLabel.text);
        Assert.Contains("vo_intro", MasterAudio.Played);
        Click(m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().CloseButton);
        Assert.True(m_level.Active.gameObject.activeSelf);
        Host.Run(0.6f);
        UILabel count = intro.HudAnchor.transform.Cast<Transform>().First(t => t.name.StartsWith("countdown")).Find("numbers/count").GetComponent<UILabel>();
        Assert.True(hudChild.activeSelf);
        Assert.Equal("3", count.text);
        Host.Run(3.1f);
        Assert.Equal("GO", count.text);
        Assert.Equal(GameController.States.Play, m_level.Game.CurrentState);
        Assert.Contains("game_play", PlayHavenManagerWrapper.Instance.Requested);
        Assert.Equal("hero_base_idle", baseAnimations.GetAnimationState(CharacterAnimation.CharacterAnimationState.IDLE));
    }
}

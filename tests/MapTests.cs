/*
 * Builds the level selection map in code and checks how it shows stars and pins from profile
 * scores, pages through seasons, moves between screens, asks through popups before leaving and
 * loads scenes. BuildMap makes the profile, a score table with every level at 100 and 200 points
 * for two and three stars, the popup scene, one pin and ribbon per LevelName, four seasons and the
 * ScreensController, then activates them together. Each test calls BuildMap first, and one test
 * rebuilds it for a second flow.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class MapTests : WorldTest
{
    private LevelSelectionScreen m_map;
    private ScreensController m_screens;
    private GameProfileController m_profile;
    private Popups m_popups;

    /// <summary>
    /// The transition gets a 0.5 second clip named after it, and both Target and ClipName point at
    /// that clip.
    /// </summary>
    private static PlayAnimation Transition(GameObject parent, string name)
    {
        PlayAnimation play = Child<PlayAnimation>(parent, name);
        play.Target = Clip(play.gameObject, name, 0.5f);
        play.ClipName = name;
        return play;
    }

    /// <summary>
    /// The screen move buttons get the same 0.5 second named clip as Transition.
    /// </summary>
    private static UIButtonPlayAnimation ScreenMove(GameObject parent, string name)
    {
        UIButtonPlayAnimation move = Child<UIButtonPlayAnimation>(parent, name);
        move.target = Clip(move.gameObject, name, 0.5f);
        move.clipName = name;
        return move;
    }

    /// <summary>The map scene: level pins and ribbons, four seasons, and the screens around them.</summary>
    private void BuildMap(params int[] scores) { BuildMap(false, scores); }

    private void BuildMap(bool firstLevelCompleted, params int[] scores)
    {
        // CurrentSeason is static and so carries over from earlier tests, so it is reset to Fall
        // before the map wakes.
        LevelSelectionScreen.CurrentSeason = LevelSelectionScreen.Seasons.Fall;
        m_profile = Profile();
        // Scores go in LevelName order, so scores[i] belongs to the i-th level.
        for (int i = 0; i < scores.Length; i++) m_profile.Data.Scores[i] = scores[i];
        m_profile.Data.CompletedAllMissions[0] = firstLevelCompleted;
        LevelScoreController levelScores = MakeInactive<LevelScoreController>();
        levelScores.StarScores = System.Enum.GetValues(typeof(LevelName)).Cast<LevelName>().Select(l =>
        {
            LevelScore entry = ScriptableObject.CreateInstance<LevelScore>();
            entry.LevelID = l;
            entry.TwoStarsScore = 100;
            entry.ThreeStarsScore = 200;
            return entry;
        }).ToArray();
        levelScores.gameObject.SetActive(true);
        m_popups = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION), PopupPrefab(PopupManager.PopupType.SETTINGS));

        var root = new GameObject("map");
        root.SetActive(false);
        m_map = root.AddComponent<LevelSelectionScreen>();
        // Levels follows enum order, so the index used by Pin, Star and SelectedLevel1 is the
        // level's position in LevelName.
        m_map.Levels = System.Enum.GetValues(typeof(LevelName)).Cast<LevelName>().Select(l =>
        {
            GameObject button = Button(root, "level_" + l);
            Child<UISprite>(button, "pin");
            // The highlight starts hidden, and the map is expected to show it on the next playable
            // level.
            Child(button.transform.Find("pin").gameObject, "pin_highlight").SetActive(false);
            GameObject ribbon = Child(root, "ribbon_" + l);
            foreach (string star in new[] { "star_01", "star_02", "star_03" }) Child(ribbon, star);
            return new LevelSelectionScreen.LevelInfo { Level = l, Button = button, StarsRibbon = ribbon };
        }).ToArray();
        // Season values 0 to 3 come from casting the index, and each season has its own intro,
        // outro, object and particles.
        m_map.SeasonsList = Enumerable.Range(0, 4).Select(i => new LevelSelectionScreen.SeasonData
        {
            Season = (LevelSelectionScreen.Seasons)i,
            Intro = Transition(root, "intro_" + i),
            Outro = Transition(root, "outro_" + i),
            SeasonObject = Child(root, "season_" + i),
            SeasonParticle = Child<ParticleSystem>(root, "particles_" + i)
        }).ToArray();
        Set(m_map, "m_nextSeason", Button(root, "next").AddComponent<UIImageButton>());
        Set(m_map, "m_prevSeason", Button(root, "prev").AddComponent<UIImageButton>());

        var screens = new GameObject("screens");
        screens.SetActive(false);
        m_screens = screens.AddComponent<ScreensController>();
        m_screens.LevelSelection = root;
        m_screens.Briefing = Child(screens, "briefing");
        m_screens.Briefing.AddComponent<BattleLog>().LevelLabel = Child<UILabel>(m_screens.Briefing, "level");
        m_screens.Briefing.SetActive(false);
        m_screens.Heroes = Child(screens, "heroes");
        m_screens.Heroes.AddComponent<HeroSelection>().HeroStats = Child<UILabel>(m_screens.Heroes, "stats");
        m_screens.Heroes.GetComponent<HeroSelection>().HeroStats.gameObject.SetActive(false);
        m_screens.Heroes.SetActive(false);
        // The four screen moves are private and set by name. Leaving the hero screen calls
        // DisableHeroes on the screens object when its clip ends.
        foreach (string move in new[] { "m_level_to_briefing", "m_briefing_to_level", "m_briefing_to_heroes", "m_heroes_to_briefing" })
            Set(m_screens, move, ScreenMove(screens, move));
        Get<UIButtonPlayAnimation>(m_screens, "m_heroes_to_briefing").eventReceiver = screens;
        Get<UIButtonPlayAnimation>(m_screens, "m_heroes_to_briefing").callWhenFinished = "DisableHeroes";
        m_map.ScreensController = m_screens;
        screens.SetActive(true);
        root.SetActive(true);
        Host.Frame();
    }

    private string Pin(int level) { return m_map.Levels[level].Button.transform.Find("pin").GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// A star counts only when its ribbon is active too.
    /// </summary>
    private bool Star(int level, int star) { return m_map.Levels[level].StarsRibbon.activeSelf && m_map.Levels[level].StarsRibbon.transform.Find("star_0" + star).gameObject.activeSelf; }

    [Fact]
    public void MapShowsStarsAndOnlyTheFirstLevelWithoutStarsIsPlayable()
    {
        // With thresholds of 100 and 200, a score of 150 gives two stars and 40 gives one. Level
        // 2, scored 0, is the playable next level with its highlight, and level 3 is disabled with
        // no ribbon.
        BuildMap(150, 40, 0, 0);
        Assert.True(Star(1, 1));
        Assert.False(Star(1, 2));
        Assert.True(Star(0, 1) && Star(0, 2));
        Assert.Equal("map_pin", Pin(2));
        Assert.True(m_map.Levels[2].Button.collider.enabled);
        Assert.True(m_map.Levels[2].Button.transform.Find("pin/pin_highlight").gameObject.activeSelf);
        Assert.Equal("map_pin_disabled", Pin(3));
        Assert.False(m_map.Levels[3].Button.collider.enabled);
        Assert.False(m_map.Levels[3].StarsRibbon.activeSelf);
        Assert.True(m_map.SeasonsList[0].Intro.Target.IsPlaying("intro_0"));
        Assert.True(m_map.SeasonsList[1].Outro.Target.IsPlaying("outro_1"));
        Assert.True(m_map.SeasonsList[0].SeasonParticle.isPlaying);
    }

    [Fact]
    public void ThreeStarsComeFromCompletedMissions()
    {
        // A score of 10 is below both thresholds, yet the completed-missions flag gives level 0
        // all three stars.
        BuildMap(true, 10);
        Assert.True(Star(0, 1) && Star(0, 2) && Star(0, 3));
    }

    [Fact]
    public void SelectingALevelFillsTheBriefingAndBattleStartLoadsIt()
    {
        BuildMap(150, 0);
        var selected = Make<EventCounter>();
        GameEventController.RegisterForEvent(selected.gameObject, GameEventType.LevelSelected, "Count");
        // SelectedLevel1 picks index 1, Fall_1_2, whose scene name fall_1.2 appears on the
        // briefing label.
        Click(MessageButton(m_map.gameObject, "level_button", m_map.gameObject, "SelectedLevel1"));
        Assert.Equal(1, selected.Received);
        Assert.Equal("fall_1.2", m_screens.Briefing.GetComponent<BattleLog>().LevelLabel.text);
        Assert.True(m_screens.Briefing.activeSelf);
        Assert.True(Get<UIButtonPlayAnimation>(m_screens, "m_level_to_briefing").target.IsPlaying("m_level_to_briefing"));
        Assert.False(m_map.SeasonsList[0].SeasonParticle.isPlaying);

        // Skips is chosen while locked, so BattleStart loads nothing and the loaded name stays
        // empty. Once the profile unlocks Skips, BattleStart loads fall_1.2.
        HeroController.PrimaryHero = Character.CharacterName.Skips;
        m_map.SendMessage("BattleStart");
        Host.Frame();
        Assert.Equal("", Application.loadedLevelName);

        m_profile.Data.UnlockedHeroes[GameProfile.HeroSkipsIndex] = true;
        m_map.SendMessage("BattleStart");
        HeroSelection.ResetChosenHeroes();
        Host.Frame();
        Assert.Equal("fall_1.2", Application.loadedLevelName);
    }

    [Fact]
    public void SeasonsPageWithTheirArrowsParticlesAndTheReviewFlag()
    {
        // The first season has no previous page, and with four levels scored the profile is
        // expected to have asked for a review.
        BuildMap(10, 10, 10, 10);
        UIImageButton next = Get<UIImageButton>(m_map, "m_nextSeason"), prev = Get<UIImageButton>(m_map, "m_prevSeason");
        Assert.False(prev.isEnabled);
        Assert.True(m_profile.Data.AskedForReview);

        // A second NextSeason before FixDepth is ignored and the season stays Winter. FixDepth
        // then shows the new season's object and hides the old one.
        m_map.SendMessage("NextSeason");
        Assert.Equal(LevelSelectionScreen.Seasons.Winter, LevelSelectionScreen.CurrentSeason);
        Assert.True(m_map.SeasonsList[1].SeasonParticle.isPlaying);
        Assert.False(m_map.SeasonsList[0].SeasonParticle.isPlaying);
        m_map.SendMessage("NextSeason");
        Assert.Equal(LevelSelectionScreen.Seasons.Winter, LevelSelectionScreen.CurrentSeason);

        m_map.SendMessage("FixDepth");
        Assert.False(m_map.SeasonsList[0].SeasonObject.activeSelf);
        Assert.True(m_map.SeasonsList[1].SeasonObject.activeSelf);
        m_map.SendMessage("NextSeason");
        m_map.SendMessage("FixDepth");
        m_map.SendMessage("NextSeason");
        // Summer is the last season, so next turns off and prev turns on.
        Assert.Equal(LevelSelectionScreen.Seasons.Summer, LevelSelectionScreen.CurrentSeason);
        Assert.False(next.isEnabled);
        Assert.True(prev.isEnabled);
        m_map.SendMessage("FixDepth");
        m_map.SendMessage("PrevSeason");
        Assert.Equal(LevelSelectionScreen.Seasons.Spring, LevelSelectionScreen.CurrentSeason);
        Assert.Contains("sfx_ui_tutorial_message", MasterAudio.Played);
    }

    [Fact]
    public void HomeAndTutorialAskFirstAndTheSettingsFirstButtonCloses()
    {
        BuildMap();
        // CloseConfirmation and the settings popup's first button each leave no popup open, and
        // StartTutorial loads the tutorial scene.
        m_map.SendMessage("StartTutorialConfirmation");
        Click(m_popups.Manager.CurrentPopup, "CloseConfirmation");
        Host.Frame();
        Assert.Empty(m_popups.Windows.ListWindows);
        m_map.ShowSettings();
        Click(m_popups.Manager.CurrentPopup.GetComponent<PopupControl>().Button1);
        Host.Frame();
        Assert.Empty(m_popups.Windows.ListWindows);
        m_map.SendMessage("StartTutorialConfirmation");
        Click(m_popups.Manager.CurrentPopup, "StartTutorial");
        Host.Frame();
        Assert.Equal("tutorial", Application.loadedLevelName);

        // The map is rebuilt for the home flow, where GoHome loads title_screen.
        BuildMap();
        m_map.SendMessage("GoHomeConfirmation");
        Click(m_popups.Manager.CurrentPopup, "GoHome");
        Host.Frame();
        Assert.Equal("title_screen", Application.loadedLevelName);
    }

    [Fact]
    public void ScreensMoveBetweenMapBriefingAndHeroesAndEscapeGoesBack()
    {
        BuildMap();
        m_screens.GoToBriefing();
        m_screens.GoToHeroes();
        Assert.True(m_screens.Heroes.activeSelf);
        Assert.True(Get<UIButtonPlayAnimation>(m_screens, "m_briefing_to_heroes").target.IsPlaying("m_briefing_to_heroes"));

        // While the hero stats show, Escape does nothing.
        m_screens.Heroes.GetComponent<HeroSelection>().HeroStats.gameObject.SetActive(true);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(Get<UIButtonPlayAnimation>(m_screens, "m_heroes_to_briefing").target.IsPlaying("m_heroes_to_briefing"));
        m_screens.Heroes.GetComponent<HeroSelection>().HeroStats.gameObject.SetActive(false);

        // With the stats hidden, Escape plays the move back to the briefing. Running 0.6 seconds,
        // past the 0.5 second clip, lets DisableHeroes hide the hero screen.
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Get<UIButtonPlayAnimation>(m_screens, "m_heroes_to_briefing").target.IsPlaying("m_heroes_to_briefing"));
        Host.Run(0.6f);
        Assert.False(m_screens.Heroes.activeSelf);

        // The season particles are stopped by hand, so the test can see Escape from the briefing
        // start them again on the way back to the map.
        m_map.SeasonsList[0].SeasonParticle.Stop(true);
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Get<UIButtonPlayAnimation>(m_screens, "m_briefing_to_level").target.IsPlaying("m_briefing_to_level"));
        Assert.True(m_map.SeasonsList[0].SeasonParticle.isPlaying);

        // On the map, Escape asks before going home; with a popup open it closes the popup.
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.Single(m_popups.Windows.ListWindows);
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Host.Frame();
        Assert.Empty(m_popups.Windows.ListWindows);
    }
}

using UnityEngine;
using Xunit;
using static Scenes;

public class ScreenTests : WorldTest
{
    [Fact]
    public void ComicAdvancesSlidesOnRealTimeThenLoadsTheNextScene()
    {
        Localization.Set("English", new System.Collections.Generic.Dictionary<string, string> { { "sub_1", "First" }, { "sub_2", "Second" } });
        var comic = MakeInactive<ComicController>();
        UISprite slide = Child<UISprite>(comic.gameObject, "slide");
        slide.gameObject.AddComponent<TweenAlpha>().from = 0;
        slide.gameObject.AddComponent<TweenPosition>();
        UILabel subtitle = Child<UILabel>(comic.gameObject, "subtitle");
        subtitle.gameObject.AddComponent<TweenAlpha>();
        GameObject flare = Child(comic.gameObject, "flare");
        flare.SetActive(false);
        Set(comic, "m_slide", slide);
        Set(comic, "m_subtitle", subtitle);
        Set(comic, "m_comicFlare", flare);
        var atlas = Make<UIAtlas>();
        comic.Slides = new[]
        {
            new ComicController.ComicSlide { ComicAtlas = atlas, ComicSprite = "page_1", Subtitle = "sub_1", Duration = 1 },
            new ComicController.ComicSlide { ComicAtlas = atlas, ComicSprite = "page_2", Subtitle = "sub_2", Duration = 1 }
        };
        comic.NextScene = "level_selection";
        comic.NextSeason = LevelSelectionScreen.Seasons.Winter;
        comic.LoadLevelTime = 0.5f;
        comic.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("page_1", slide.spriteName);
        Assert.Same(atlas, slide.atlas);
        Assert.Equal("First", subtitle.text);
        Assert.True(slide.GetComponent<TweenAlpha>().enabled);

        // Real time runs on while the game is paused.
        Time.timeScale = 0;
        Host.Run(1.1f, 0.1f);
        Assert.Equal("page_2", slide.spriteName);
        Assert.Equal("Second", subtitle.text);
        Host.Run(1f, 0.1f);
        Assert.True(flare.activeSelf);
        Assert.Equal("", Application.loadedLevelName);
        Time.timeScale = 1;
        Host.Run(0.6f, 0.1f);
        Assert.Equal("level_selection", Application.loadedLevelName);
        Assert.Equal(LevelSelectionScreen.Seasons.Winter, LevelSelectionScreen.CurrentSeason);
        LevelSelectionScreen.CurrentSeason = LevelSelectionScreen.Seasons.Fall;
    }

    private static LoadLevel Loader()
    {
        var loader = Make<LoadLevel>();
        loader.PrimaryLevelToLoad = "level_selection";
        loader.SecondaryLevelToLoad = "comic_fall";
        return loader;
    }

    [Fact]
    public void ContinueLoadsTheMap()
    {
        Loader().SendMessage("ContinueGame");
        Host.Run(0.4f, 0.1f);
        Assert.Equal("level_selection", Application.loadedLevelName);
    }

    [Fact]
    public void NewGameResetsAllButMusicAndSoundAfterItsConfirmation()
    {
        GameProfileController profile = Profile();
        Make<AchievementController>();
        profile.Music = false;
        profile.Data.Scores[2] = 300;
        profile.Data.TutorialXP = true;
        profile.Data.Achievements = 5;
        HeroController.PrimaryHero = Character.CharacterName.Skips;
        LevelSelectionScreen.CurrentSeason = LevelSelectionScreen.Seasons.Summer;
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION));
        LoadLevel loader = Loader();
        loader.SendMessage("NewGameConfirmation");
        Click(scene.Manager.CurrentPopup, "NewGame");
        Host.Run(0.4f, 0.1f);

        Assert.Equal("comic_fall", Application.loadedLevelName);
        Assert.Equal(0, profile.Data.Scores[2]);
        Assert.False(profile.Data.TutorialXP);
        Assert.Equal(0, profile.Data.Achievements);
        Assert.False(profile.Data.Music);
        Assert.True(profile.Data.Sound);
        Assert.Equal(Character.CharacterName.Mordecai, HeroController.PrimaryHero);
        Assert.Equal(LevelSelectionScreen.Seasons.Fall, LevelSelectionScreen.CurrentSeason);
        Assert.False(LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY)).Music);
    }

    [Fact]
    public void NewGameWithoutResetKeepsTheProgress()
    {
        GameProfileController profile = Profile();
        profile.Data.Scores[2] = 300;
        profile.Data.TutorialXP = true;
        profile.Data.TotalTowersBuilt = 4;
        Loader().SendMessage("NewGameNoReset");
        Host.Run(0.4f, 0.1f);
        Assert.Equal("comic_fall", Application.loadedLevelName);
        Assert.Equal(300, profile.Data.Scores[2]);
        Assert.False(profile.Data.TutorialXP);
        Assert.Equal(0, profile.Data.TotalTowersBuilt);
    }

    [Fact]
    public void DefeatScreenRestartsOrGoesHomeAfterItsConfirmation()
    {
        Application.LoadLevel("fall_1.2");
        Host.Frame();
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION));
        var defeat = Make<DefeatScreen>();
        Host.Frame();
        Assert.Contains("level_fail", PlayHavenManagerWrapper.Instance.Requested);
        Time.timeScale = 0;
        defeat.SendMessage("RestartLevelConfirmation");
        Click(scene.Manager.CurrentPopup, "CloseConfirmation");
        defeat.SendMessage("RestartLevelConfirmation");
        Click(scene.Manager.CurrentPopup, "RestartLevel");
        Assert.Equal(1, Time.timeScale);
        bool rebuilt = false;
        Host.RegisterScene("fall_1.2", () => rebuilt = true);
        Host.Frame();
        Assert.True(rebuilt);

        scene = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION));
        defeat = Make<DefeatScreen>();
        defeat.SendMessage("GoHomeConfirmation");
        Click(scene.Manager.CurrentPopup, "GoHome");
        Host.Frame();
        Assert.Equal("level_selection", Application.loadedLevelName);
    }

    [Fact]
    public void MenuTogglesFullScreenWithItsIcon()
    {
        var menu = Make<MenuController>();
        menu.fullscreenIcon = Make<UISprite>();
        menu.SendMessage("ToggleFullscreen");
        Assert.True(Screen.fullScreen);
        Assert.Equal("icon_fullscreen_off", menu.fullscreenIcon.spriteName);
        menu.SendMessage("ToggleFullscreen");
        Assert.False(Screen.fullScreen);
        Assert.Equal("icon_fullscreen_on", menu.fullscreenIcon.spriteName);
    }

    [Fact]
    public void TransitionFadesInAndOut()
    {
        UISprite sprite = Make<UISprite>("fade");
        TransitionControllerNGUI fade = sprite.gameObject.AddComponent<TransitionControllerNGUI>();
        fade.FadeSpeed = 2;
        TransitionControllerNGUI.FadeIn();
        Assert.True(TransitionControllerNGUI.IsFading);
        Host.Run(0.3f, 0.1f);
        Assert.False(TransitionControllerNGUI.IsFadeInFinished());
        Host.Run(0.5f, 0.1f);
        Assert.True(TransitionControllerNGUI.IsFadeInFinished());
        Assert.False(sprite.enabled);

        TransitionControllerNGUI.FadeOut();
        Host.Run(0.7f, 0.1f);
        Assert.True(TransitionControllerNGUI.IsFadeOutFinished());
        Assert.False(TransitionControllerNGUI.IsFadeInFinished());
        Assert.True(sprite.enabled);
        Assert.True(sprite.alpha >= 1);
    }

    [Fact]
    public void TransitionWithoutASpriteRemovesItself()
    {
        var fade = Make<TransitionControllerNGUI>();
        Host.Frame();
        Assert.False(fade);
    }

    private static PlayAnimation Player(Animation target, string clip, float length, WrapMode wrap = WrapMode.Once)
    {
        Clip(target.gameObject, clip, length, wrap);
        var play = Make<PlayAnimation>();
        play.Target = target;
        play.ClipName = clip;
        return play;
    }

    [Fact]
    public void PlayAnimationPlaysEnablesDisablesAndReports()
    {
        GameObject parent = new GameObject("parent");
        Animation target = Child<Animation>(parent, "target");
        parent.SetActive(false);
        target.gameObject.SetActive(false);
        PlayAnimation play = Player(target, "open", 0.5f);
        play.EnableOnPlay = true;
        play.DisableWhenFinished = true;
        var receiver = Make<Receiver>();
        play.EventReceiver = receiver.gameObject;
        play.CallWhenFinished = "Yes";
        Host.Frame();

        Click(play.gameObject);
        Assert.True(target.gameObject.activeInHierarchy);
        Assert.True(target.IsPlaying("open"));
        Host.Run(0.7f, 0.1f);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(new[] { "Yes" }, receiver.Calls);
    }

    [Fact]
    public void PlayAnimationBackwardRunsFromTheEndAndLoopsNeverFinish()
    {
        Animation target = Make<Animation>();
        PlayAnimation play = Player(target, "close", 1f);
        play.PlayDirection = PlayAnimation.Direction.Backward;
        // Without a Target it waits for a click to find its child's.
        target.transform.parent = play.transform;
        play.Target = null;
        Host.Frame();
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        Click(play.gameObject);
        Assert.Equal(-1, target["close"].speed);
        Host.Run(0.5f, 0.1f);
        Assert.Equal(0.5f, target["close"].time, 2);
        Host.Run(0.6f, 0.1f);
        Assert.False(target.IsPlaying("close"));

        Animation looping = Make<Animation>();
        PlayAnimation loop = Player(looping, "idle", 0.2f, WrapMode.Loop);
        loop.DisableWhenFinished = true;
        Click(loop.gameObject);
        Host.Run(1f, 0.1f);
        Assert.True(looping.IsPlaying("idle"));
        Assert.True(looping.gameObject.activeSelf);
    }

    [Fact]
    public void InputTestCyclesTheSpriteAnimationsOnSpace()
    {
        var test = MakeInactive<InputTest>();
        UISpriteAnimation animation = Child<UISpriteAnimation>(test.gameObject, "sprite");
        test.m_Animations = new[]
        {
            new AnimationSprite { m_AnimationPrefix = "idle_", m_FrameRate = 10 },
            new AnimationSprite { m_AnimationPrefix = "run_", m_FrameRate = 20 }
        };
        test.gameObject.SetActive(true);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.Equal("run_", animation.namePrefix);
        Assert.Equal(20, animation.framesPerSecond);
        Host.Frame();
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.Equal("idle_", animation.namePrefix);
    }

    [Fact]
    public void CustomCursorShowsOverItsColliderOnly()
    {
        Camera camera = Make<Camera>("main");
        camera.tag = "MainCamera";
        var cursor = Make<CustomMouseCursor>();
        cursor.CursorTexture = new Texture2D();
        cursor.transform.position = new Vector3(0, 0, 10);
        cursor.gameObject.AddComponent<SphereCollider>().radius = 1;
        Host.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), false);
        Host.Frame();
        Assert.Same(cursor.CursorTexture, Cursor.Current);
        Host.SetMouse(Vector3.zero, false);
        Host.Frame();
        Assert.Null(Cursor.Current);
    }

    [Fact]
    public void TutorialIndicatorShowsOneHintAndHidesThemAll()
    {
        var indicator = MakeInactive<TutorialIndicator>();
        string[] names = { "m_pinch", "m_slide", "m_taping", "m_tapingWorldPosition" };
        foreach (string n in names)
        {
            UISprite sprite = Child<UISprite>(indicator.gameObject, n);
            sprite.gameObject.SetActive(false);
            Set(indicator, n, sprite);
        }
        indicator.gameObject.SetActive(true);
        indicator.Show(TutorialIndicator.AnimationType.Slide, false, Vector2.zero);
        indicator.Show(TutorialIndicator.AnimationType.None, false, Vector2.zero);
        Assert.True(Get<UISprite>(indicator, "m_slide").gameObject.activeSelf);
        Assert.False(Get<UISprite>(indicator, "m_pinch").gameObject.activeSelf);
        indicator.Show(TutorialIndicator.AnimationType.TapWorldPosition, true, Vector2.zero);
        indicator.Hide();
        foreach (string n in names) Assert.False(Get<UISprite>(indicator, n).gameObject.activeSelf);
    }

    [Fact]
    public void WallIsDownViewShowsThenRewindsAndHides()
    {
        var view = MakeInactive<WallIsDownView>();
        TweenAlpha fade = view.gameObject.AddComponent<TweenAlpha>();
        fade.enabled = false;
        view.Wall = Child(view.gameObject, "wall");
        view.Wall.AddComponent<UISprite>();
        view.Wall.AddComponent<UISpriteAnimation>();
        view.Label = Child(view.gameObject, "label");
        view.Label.AddComponent<UILabel>();
        TweenScale scale = view.Label.AddComponent<TweenScale>();
        scale.from = Vector3.zero;
        scale.duration = 0.2f;
        scale.enabled = false;
        view.Label.AddComponent<TweenAlpha>().enabled = false;
        view.gameObject.SetActive(true);

        view.Show();
        Assert.True(fade.enabled);
        Host.Run(0.5f, 0.1f);
        Assert.Equal(Vector3.one, view.Label.transform.localScale);
        view.SendMessage("Deactivate");
        Assert.Equal(Vector3.zero, view.Label.transform.localScale);
        Assert.False(view.gameObject.activeSelf);
    }
}

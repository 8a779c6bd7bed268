/*
 * Drives the title screen, settings, credits, help and CN menu through the scripted Host, checking
 * the results that players and other systems see. Each test builds the popup prefabs it needs and
 * registers them with PopupScene. It then opens popups through the manager, a direct call or a
 * message-wired button, and advances frames or simulated time. Finally it checks sprites, labels,
 * the saved profile, opened URLs, PlayHavenManagerWrapper requests and the window list. Every test
 * starts from the cleared Host and fresh PlayerPrefs file that WorldTest sets up. EventCounter
 * captures events that GameEventController delivers to a registered object.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class TitleTests : WorldTest
{
    /// <summary>
    /// Builds the settings popup prefab. It adds PopupSettings to the root, binds its tweens,
    /// sprites and labels to named children, and wires five child buttons to send handler messages
    /// to the root. The wiring is done on the prefab before any popup is shown, so the shown popup
    /// already has it.
    /// </summary>
    private static PopupControl SettingsPrefab()
    {
        PopupControl control = PopupPrefab(PopupManager.PopupType.SETTINGS);
        GameObject root = control.gameObject;
        PopupSettings settings = root.AddComponent<PopupSettings>();
        settings.SFXAnimation = Child<TweenPosition>(root, "sfx_switch");
        settings.MusicAnimation = Child<TweenPosition>(root, "music_switch");
        settings.SFXButton = Child<UISprite>(root, "sfx_sprite");
        settings.MusicButton = Child<UISprite>(root, "music_sprite");
        settings.SFXState = Child<UILabel>(root, "sfx_state");
        settings.MusicState = Child<UILabel>(root, "music_state");
        settings.LocalizationLanguageLabel = Child<UILabel>(root, "language");
        // Each MessageButton targets root, where PopupSettings lives, so the handler names here
        // must match its methods exactly.
        MessageButton(root, "sfx", root, "OnPressSFX");
        MessageButton(root, "music", root, "OnPressMusic");
        MessageButton(root, "left", root, "HandleLocalizationLeftArrow");
        MessageButton(root, "right", root, "HandleLocalizationRightArrow");
        MessageButton(root, "credits", root, "OpenCredits");
        return control;
    }

    /// <summary>
    /// The title screen is created inactive so that FullScreenIcon and PrivacyPolicyUrl are in
    /// place before activation runs its Awake and OnEnable.
    /// </summary>
    private static TitleScreen Title()
    {
        var title = MakeInactive<TitleScreen>("title");
        title.FullScreenIcon = Make<UISprite>("fullscreen_icon");
        title.PrivacyPolicyUrl = "https://example.test/privacy";
        title.gameObject.SetActive(true);
        return title;
    }

    [Fact]
    public void TitleScreenOpensSettingsAndTheCnMenu()
    {
        Profile();
        Popups scene = PopupScene(SettingsPrefab(), PopupPrefab(PopupManager.PopupType.CN_MENU));
        TitleScreen title = Title();
        GameObject settingsButton = MessageButton(title.gameObject, "settings", title.gameObject, "ShowSettings");

        Click(settingsButton);
        // One frame lets the newly shown popup start before its components are inspected.
        Host.Frame();
        GameObject popup = scene.Manager.CurrentPopup;
        Assert.NotNull(popup.GetComponent<PopupSettings>());
        // Opening settings from the title screen also records a game_menu request.
        Assert.Contains("game_menu", PlayHavenManagerWrapper.Instance.Requested);

        // The settings popup's first button closes it.
        Click(popup.GetComponent<PopupControl>().Button1);
        Host.Frame();
        // Unity's bool conversion on a GameObject is false once it has been destroyed, so this
        // checks that Button1 destroyed the popup within the frame.
        Assert.False(popup);

        title.ShowCNMenu();
        Assert.Equal(PopupManager.PopupType.CN_MENU, scene.Manager.CurrentPopup.GetComponent<PopupControl>().Type);
    }

    [Fact]
    public void TitleScreenTogglesFullScreenAndOpensLinks()
    {
        TitleScreen title = Title();
        // Each call flips Screen.fullScreen and switches the icon. While in full screen the icon
        // is fullscreen_off_icon, and after leaving it the icon returns to fullscreen_icon.
        title.SetFullScreen();
        Assert.True(Screen.fullScreen);
        Assert.Equal("fullscreen_off_icon", title.FullScreenIcon.spriteName);
        title.SetFullScreen();
        Assert.False(Screen.fullScreen);
        Assert.Equal("fullscreen_icon", title.FullScreenIcon.spriteName);

        // Only the privacy handler opens a URL. More games records game_moregames instead, which
        // is why OpenedUrls holds a single entry.
        title.SendMessage("HandlePrivacyPolicyButton");
        title.SendMessage("HandleMoreGamesButton");
        Assert.Equal(new[] { "https://example.test/privacy" }, Host.OpenedUrls);
        Assert.Contains("game_moregames", PlayHavenManagerWrapper.Instance.Requested);
    }

    [Fact]
    public void EscapeClosesTheTopPopupOrQuits()
    {
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.ALERT));
        Title();
        scene.Manager.ShowAlert("a", "b");
        // With an alert open, Escape closes that window and does not quit, and the list is empty
        // only after two frames. The second Escape, with no window left, sets QuitRequested after
        // one frame.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Host.Frame();
        Assert.Empty(scene.Windows.ListWindows);
        Assert.False(Host.QuitRequested);

        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SettingsSwitchesWriteTheProfileAndReachMasterAudio()
    {
        Languages();
        Make<MasterAudio>();
        GameProfileController profile = Profile();
        Popups scene = PopupScene(SettingsPrefab());
        var changes = Make<EventCounter>();
        // Registration names the private Count method, so each SettingsChanged event increments
        // the counter.
        GameEventController.RegisterForEvent(changes.gameObject, GameEventType.SettingsChanged, "Count");
        scene.Manager.ShowPopup(PopupManager.PopupType.SETTINGS);
        GameObject popup = scene.Manager.CurrentPopup;
        PopupSettings settings = popup.GetComponent<PopupSettings>();
        Host.Frame();

        // One SFX press turns Sound off in the profile, mutes the MasterAudio mixer, and shows
        // switch_btn_off and OFF.
        Click(popup, "OnPressSFX");
        Assert.False(profile.Data.Sound);
        Assert.True(MasterAudio.MixerMuted);
        Assert.Equal("switch_btn_off", settings.SFXButton.spriteName);
        Assert.Equal("OFF", settings.SFXState.text);

        // Pressing music twice leaves it on and unmuted. Together with the SFX press, that makes
        // three presses, and three SettingsChanged events are counted.
        Click(popup, "OnPressMusic");
        Click(popup, "OnPressMusic");
        Assert.True(profile.Data.Music);
        Assert.False(MasterAudio.PlaylistsMuted);
        Assert.Equal("switch_btn_on", settings.MusicButton.spriteName);
        Assert.Equal("ON", settings.MusicState.text);
        Assert.Equal(3, changes.Received);
        // The profile JSON saved in PlayerPrefs under GameProfileController.KEY also has Sound
        // off, so the press was persisted and not only held in memory.
        Assert.False(LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY)).Sound);
    }

    [Fact]
    public void SettingsStartShowsTheSavedOffStates()
    {
        Languages();
        GameProfileController profile = Profile();
        // Music is cleared in the in-memory profile before the popup exists, so the popup's start
        // must read the current profile.
        profile.Data.Music = false;
        Popups scene = PopupScene(SettingsPrefab());
        scene.Manager.ShowPopup(PopupManager.PopupType.SETTINGS);
        Host.Frame();
        PopupSettings settings = scene.Manager.CurrentPopup.GetComponent<PopupSettings>();
        Assert.Equal("switch_btn_off", settings.MusicButton.spriteName);
        Assert.Equal("OFF", settings.MusicState.text);
        // Only the switch that is off gets an off sprite at start. The SFX sprite keeps the name
        // it was built with.
        Assert.Equal("", settings.SFXButton.spriteName);
    }

    [Fact]
    public void LanguageArrowsCycleBothWaysAndSwitchTheLogo()
    {
        Languages();
        Profile();
        // Created inactive so LogoRoot and LocalizedLogos are set before the localizator wakes.
        var logos = MakeInactive<LogoLocalizator>("logo");
        logos.LogoRoot = Make<Transform>("logo_root");
        // Ten prefabs are named by casting 1 to 10 to LogoLocalizator.Language. Each name is
        // therefore logo_ plus that enum member, which is how the later asserts find the English
        // and French clones.
        logos.LocalizedLogos = Enumerable.Range(1, 10).Select(i => Prefab("logo_" + (LogoLocalizator.Language)i)).ToArray();
        logos.gameObject.SetActive(true);
        Popups scene = PopupScene(SettingsPrefab(), PopupPrefab(PopupManager.PopupType.CREDITS));
        scene.Manager.ShowPopup(PopupManager.PopupType.SETTINGS);
        GameObject popup = scene.Manager.CurrentPopup;
        PopupSettings settings = popup.GetComponent<PopupSettings>();
        Host.Frame();
        Assert.Equal("English", settings.LocalizationLanguageLabel.text);
        // The current language's logo is instantiated under LogoRoot, and Unity appends (Clone) to
        // its name.
        Assert.Equal("logo_English(Clone)", logos.LogoRoot.GetChild(0).name);

        Click(popup, "HandleLocalizationRightArrow");
        Host.Frame();
        Assert.Equal("French", Localization.instance.currentLanguage);
        Assert.Equal("Français", settings.LocalizationLanguageLabel.text);
        // After switching to French, LogoRoot holds only the French clone, so the previous logo is
        // removed rather than stacked.
        Assert.Equal(new[] { "logo_French(Clone)" }, logos.LogoRoot.Cast<Transform>().Select(t => t.name));

        // From French, two right presses wrap to English, and one left press from English lands on
        // Spanish. The cycle is therefore English, French, Spanish and wraps at both ends. The
        // label shows each language's own name.
        Click(popup, "HandleLocalizationRightArrow");
        Click(popup, "HandleLocalizationRightArrow");
        Assert.Equal("English", Localization.instance.currentLanguage);
        Click(popup, "HandleLocalizationLeftArrow");
        Assert.Equal("Spanish", Localization.instance.currentLanguage);
        Assert.Equal("Español", settings.LocalizationLanguageLabel.text);

        Click(popup, "OpenCredits");
        Assert.Equal(PopupManager.PopupType.CREDITS, scene.Manager.CurrentPopup.GetComponent<PopupControl>().Type);
    }

    [Fact]
    public void CnMenuHidesItsListedButtonsAndHandlesEachButton()
    {
        Profile();
        Popups scene = PopupScene(SettingsPrefab(), PopupPrefab(PopupManager.PopupType.HELP), PopupPrefab(PopupManager.PopupType.CREDITS));
        // Created inactive so the URLs and AndroidIgnoredButtons are set before activation
        // processes them.
        var menu = MakeInactive<PopupCNMenu>("cn_menu");
        menu.AndroidStoreGameLink = "market://game";
        menu.PrivacyPolicyUrl = "https://example.test/privacy";
        menu.TermsOfUseUrl = "https://example.test/terms";
        GameObject leaderboards = Child(menu.gameObject, "leaderboards");
        menu.AndroidIgnoredButtons = new[] { leaderboards };
        menu.gameObject.SetActive(true);
        // Activation deactivated the listed leaderboards button.
        Assert.False(leaderboards.activeSelf);

        menu.SendMessage("HandleHelpButton");
        Assert.Equal(PopupManager.PopupType.HELP, scene.Manager.CurrentPopup.GetComponent<PopupControl>().Type);
        menu.SendMessage("HandleSettingsButton");
        GameObject settings = scene.Manager.CurrentPopup;
        Assert.NotNull(settings.GetComponent<PopupSettings>());
        // Button1 closes the settings popup that the menu opened.
        Click(settings.GetComponent<PopupControl>().Button1);
        Host.Frame();
        Assert.False(settings);
        menu.SendMessage("HandleCreditsButton");
        Assert.Equal(PopupManager.PopupType.CREDITS, scene.Manager.CurrentPopup.GetComponent<PopupControl>().Type);
        // The first three handlers open the store, privacy and terms URLs in that order. More
        // games records game_moregames, and leaderboards and achievements both record
        // game_gamecenter, so that entry appears twice.
        foreach (string handler in new[] { "HandleRateThisGameButton", "HandlePrivacyPolicyButton", "HandleTermsOfUseButton", "HandleMoreGamesButton", "HandleLeaderboardsButton", "HandleAchievementsButton" })
            menu.SendMessage(handler);
        Assert.Equal(new[] { "market://game", "https://example.test/privacy", "https://example.test/terms" }, Host.OpenedUrls);
        Assert.Equal(new[] { "game_moregames", "game_gamecenter", "game_gamecenter" }, PlayHavenManagerWrapper.Instance.Requested);
    }

    [Fact]
    public void CreditsBuildTheColumnScrollAndCloseAtTheEnd()
    {
        // The CN menu is shown first so that a window stays below credits. Credits is built with
        // its close tween.
        Popups scene = PopupScene(CreditsPrefab(true), PopupPrefab(PopupManager.PopupType.CN_MENU));
        scene.Manager.ShowPopup(PopupManager.PopupType.CN_MENU);
        GameObject menu = scene.Manager.CurrentPopup;
        scene.Manager.ShowPopup(PopupManager.PopupType.CREDITS);
        CreditsController credits = scene.Manager.CurrentPopup.GetComponentInChildren<CreditsController>();
        CreditsCompanyName company = credits.GetComponentInChildren<CreditsCompanyName>();
        CreditsItem role = credits.GetComponentInChildren<CreditsItem>();
        // The company name is shown upper-cased. The role label is credits_ plus the role key.
        // Names are upper-cased, each followed by a newline. The company row sits above the role
        // row.
        Assert.Equal("STUDIO", company.CompanyNameLabel.text);
        Assert.Equal(-290, company.transform.localPosition.y);
        Assert.Equal("credits_art", role.Role.text);
        Assert.Equal("ANA\nBO\nCY\n", role.Names.text);
        Assert.Equal(-530, role.transform.localPosition.y);

        // Host.Run advances one second in 0.1 s steps. At TextSpeed 100 that moves the column to y
        // 100.
        Host.Run(1f, 0.1f);
        Assert.Equal(100, credits.transform.localPosition.y, 2);

        // Ten SpeedUp calls starting from 100 would reach 1100, but speed stops at 900. The label
        // is speed divided by 100 with an x, giving 9x.
        for (int i = 0; i < 10; i++) credits.SendMessage("SpeedUp");
        Assert.Equal(900, credits.TextSpeed);
        Assert.Equal("9x", credits.TextSpeedLabel.text);
        // It closes once, with its close tween: the menu below stays.
        Host.Run(3f, 0.1f);
        // After the column finishes, only the credits popup is closed, and the CN menu remains the
        // sole window.
        Assert.Equal(new[] { menu }, scene.Windows.ListWindows);
    }

    [Fact]
    public void CreditsSlowDownToZeroAndSkipCloses()
    {
        Popups scene = PopupScene(CreditsPrefab());
        scene.Manager.ShowPopup(PopupManager.PopupType.CREDITS);
        CreditsController credits = scene.Manager.CurrentPopup.GetComponentInChildren<CreditsController>();
        // One SpeedDown from 100 shows 0x. A second one leaves TextSpeed at 0, so speed has a
        // floor of zero.
        credits.SendMessage("SpeedDown");
        Assert.Equal("0x", credits.TextSpeedLabel.text);
        credits.SendMessage("SpeedDown");
        Assert.Equal(0, credits.TextSpeed);
        // Without a close tween, SkipClick empties the window list after a single frame.
        credits.SendMessage("SkipClick");
        Host.Frame();
        Assert.Empty(scene.Windows.ListWindows);
    }

    /// <summary>
    /// Builds the credits prefab: a CreditsController on a column child starting at speed 100,
    /// company and role row prefabs, and one company with one role of three names. withTween is
    /// passed through to PopupPrefab.
    /// </summary>
    private static PopupControl CreditsPrefab(bool withTween = false)
    {
        PopupControl control = PopupPrefab(PopupManager.PopupType.CREDITS, withTween);
        CreditsController credits = Child<CreditsController>(control.gameObject, "column");
        credits.TextSpeed = 100;
        credits.TextSpeedLabel = Child<UILabel>(control.gameObject, "speed");
        GameObject companyPrefab = Prefab("company");
        CreditsCompanyName company = companyPrefab.AddComponent<CreditsCompanyName>();
        company.CompanyNameLabel = Child<UILabel>(companyPrefab, "label");
        GameObject itemPrefab = Prefab("item");
        CreditsItem item = itemPrefab.AddComponent<CreditsItem>();
        item.Role = Child<UILabel>(itemPrefab, "role");
        item.Names = Child<UILabel>(itemPrefab, "names");
        credits.CompanyName = company;
        credits.CreditItem = item;
        credits.CompaniesList = new[]
        {
            new CreditsController.CompanyData { CompanyName = "Studio", Roles = new[] { new CreditsController.RoleData { Role = "art", Names = new[] { "Ana", "Bo", "Cy" } } } }
        };
        return control;
    }

    [Fact]
    public void HelpPagesThroughWithItsArrowsDisabledAtTheEnds()
    {
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.HELP));
        // PopupHelp is added to the prefab already registered in the scene, and its private fields
        // are filled by reflection. The shown copy is fetched again from CurrentPopup after
        // ShowPopup.
        GameObject root = scene.Manager.PopupConfigs[0].Prefab;
        PopupHelp help = root.AddComponent<PopupHelp>();
        Set(help, "m_totalPages", 3);
        Set(help, "m_pagesLabel", Child<UILabel>(root, "pages"));
        Set(help, "m_image", Child<UISprite>(root, "image"));
        Set(help, "m_text", Child<UILabel>(root, "text"));
        UIImageButton next = Button(root, "next").AddComponent<UIImageButton>();
        UIImageButton prev = Button(root, "prev").AddComponent<UIImageButton>();
        Set(help, "m_nextBtn", next);
        Set(help, "m_prevBtn", prev);
        MessageButton(root, "next_message", root, "NextHandler");
        MessageButton(root, "prev_message", root, "PrevHandler");

        scene.Manager.ShowPopup(PopupManager.PopupType.HELP);
        GameObject popup = scene.Manager.CurrentPopup;
        help = popup.GetComponent<PopupHelp>();
        Host.Frame();
        // The page label is 1-based (1/3), while the image name and text key are 0-based (0,
        // help_0). Prev is disabled on the first page.
        Assert.Equal("1/3", Get<UILabel>(help, "m_pagesLabel").text);
        Assert.Equal("0", Get<UISprite>(help, "m_image").spriteName);
        Assert.Equal("help_0", Get<UILabel>(help, "m_text").text);
        Assert.False(Get<UIImageButton>(help, "m_prevBtn").isEnabled);
        Assert.True(Get<UIImageButton>(help, "m_nextBtn").isEnabled);

        // Two Next presses reach 3/3 and disable Next. One Prev back to 2/3 enables both arrows
        // again.
        Click(popup, "NextHandler");
        Click(popup, "NextHandler");
        Assert.Equal("3/3", Get<UILabel>(help, "m_pagesLabel").text);
        Assert.False(Get<UIImageButton>(help, "m_nextBtn").isEnabled);
        Click(popup, "PrevHandler");
        Assert.Equal("2/3", Get<UILabel>(help, "m_pagesLabel").text);
        Assert.True(Get<UIImageButton>(help, "m_prevBtn").isEnabled);
        Assert.True(Get<UIImageButton>(help, "m_nextBtn").isEnabled);

        // CloseHelp empties the window list after one frame.
        help.SendMessage("CloseHelp");
        Host.Frame();
        Assert.Empty(scene.Windows.ListWindows);
    }
}

/// <summary>Counts the events sent to it.</summary>
public class EventCounter : MonoBehaviour
{
    public int Received;
    public object[] Last;
    public readonly System.Collections.Generic.List<object[]> All = new System.Collections.Generic.List<object[]>();
    /// <summary>
    /// Invoked by name through GameEventController registration. It counts each event, keeps its
    /// parameters as Last and appends them to All, so tests can check the latest event or any
    /// earlier one.
    /// </summary>
    private void Count(object[] p_params) { Received++; Last = p_params; All.Add(p_params); }
}

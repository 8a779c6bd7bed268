// The engine's part of a start of the game: what the splash and title scenes hold in the editor,
// built here as scene builders; then frames run until the title is up, the settings popup opens,
// music is switched off and the language changes. It prints what the screen shows and the profile.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The settings popup prefab, shared with the title scene's popup config.
    /// </summary>
    private static GameObject s_settingsPrefab;

    public static void Main()
    {
        // A fresh profile file for each start, unless the setting names one.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH")))
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N") + ".json"));
        // Both tables carry the same three keys, so a key looked up in either language finds a
        // text.
        Localization.Set("English", new Dictionary<string, string> { { "language_name", "English" }, { "settings_on", "on" }, { "settings_off", "off" } });
        Localization.Set("French", new Dictionary<string, string> { { "language_name", "Français" }, { "settings_on", "oui" }, { "settings_off", "non" } });
        // Must come before any scene loads, because BuildTitle reads s_settingsPrefab into its
        // popup config.
        s_settingsPrefab = SettingsPopup();
        // These names must match the strings passed to LoadLevel and compared with loadedLevelName
        // below.
        UnityEngine.Host.RegisterScene("splash", BuildSplash);
        UnityEngine.Host.RegisterScene("title_screen", BuildTitle);

        Application.LoadLevel("splash");
        // Waits at most 300 frames for the splash to hand over to the title scene. The loop stops
        // early once loadedLevelName reads title_screen, and after 300 frames Main goes on
        // regardless.
        for (int frame = 0; frame < 300 && Application.loadedLevelName != "title_screen"; frame++) UnityEngine.Host.Frame();
        // One extra frame once the title is current, so its new objects have run a frame before
        // Find looks them up.
        UnityEngine.Host.Frame();
        Console.WriteLine("Scene: " + Application.loadedLevelName);

        // The button's UIButtonMessage targets the title object with ShowSettings, so this click
        // is what asks for the settings popup.
        GameObject.Find("settings_button").SendMessage("OnClick");
        // A frame lets the popup come up before CurrentPopup is read.
        UnityEngine.Host.Frame();
        GameObject popup = PopupManager.Instance.CurrentPopup;
        PopupSettings settings = popup.GetComponent<PopupSettings>();
        // Buttons are found by function name, not by object name. The music switch is pressed
        // first, then the language right arrow.
        Click(popup, "OnPressMusic");
        Click(popup, "HandleLocalizationRightArrow");
        // One frame after the clicks, before the labels, the mute flag and the saved profile are
        // printed.
        UnityEngine.Host.Frame();

        Console.WriteLine("Popup: " + popup.GetComponent<PopupControl>().Type);
        Console.WriteLine("Music: " + settings.MusicState.text + " (" + settings.MusicButton.spriteName + ")");
        Console.WriteLine("Language: " + settings.LocalizationLanguageLabel.text);
        Console.WriteLine("Playlists muted: " + MasterAudio.PlaylistsMuted);
        // The profile is stored in PlayerPrefs as JSON under GameProfileController.KEY. Reading it
        // back shows the stored values next to the ones on screen.
        GameProfile saved = LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY));
        Console.WriteLine("Saved profile: music " + saved.Music + ", sound " + saved.Sound + ", heroes unlocked " + string.Join(",", saved.UnlockedHeroes));
    }

    /// <summary>
    /// Sends OnClick to every UIButtonMessage on the popup or its active children whose
    /// functionName matches. No match does nothing, and several matches are each clicked.
    /// </summary>
    private static void Click(GameObject popup, string function)
    {
        foreach (UIButtonMessage button in popup.GetComponentsInChildren<UIButtonMessage>())
            if (button.functionName == function) button.SendMessage("OnClick");
    }

    /// <summary>
    /// Makes a child object named name under parent and returns the new T on it, so each UI part
    /// lives on its own child.
    /// </summary>
    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A child with a UIButtonMessage and a BoxCollider. A click on it sends function to target,
    /// which is how Main's clicks reach the popup and title methods.
    /// </summary>
    private static void Button(GameObject parent, string name, GameObject target, string function)
    {
        UIButtonMessage message = Add<UIButtonMessage>(parent, name);
        message.gameObject.AddComponent<BoxCollider>();
        message.target = target;
        message.functionName = function;
    }

    /// <summary>The splash scene: the profile, Master Audio and the two videos.</summary>
    private static void BuildSplash()
    {
        GameProfile profile = ScriptableObject.CreateInstance<GameProfile>();
        profile.Reset();
        var profileObject = new GameObject("_GameProfileController");
        // Kept inactive while the component is added, so its Awake does not run until m_data holds
        // the reset profile. SetActive(true) then wakes it with the data in place.
        profileObject.SetActive(false);
        GameProfileController controller = profileObject.AddComponent<GameProfileController>();
        // m_data is private, so it is set by reflection. GetField returns null for a name that
        // does not exist, and SetValue then throws.
        typeof(GameProfileController).GetField("m_data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(controller, profile);
        profileObject.SetActive(true);

        var audio = new GameObject("MasterAudio");
        // Kept alive across the load of the title scene.
        UnityEngine.Object.DontDestroyOnLoad(audio);
        audio.AddComponent<MasterAudio>();

        var splash = new GameObject("splash");
        SplashScreenPlayer player = splash.AddComponent<SplashScreenPlayer>();
        player.CnVideoFilename = "cn_intro.mp4";
        player.BraneviaVideoFilename = "studio_intro.mp4";
        splash.AddComponent<SplashScreenController>().SplashScreen = player;
    }

    /// <summary>The title scene: the UI root with its popup managers and the title screen.</summary>
    private static void BuildTitle()
    {
        var root = new GameObject("UIRoot");
        var panel = new GameObject("Panel");
        panel.transform.parent = root.transform;

        var background = UnityEngine.Host.Prefab(new GameObject("background"));
        background.AddComponent<BoxCollider>();
        var windows = new GameObject("WindowsManager");
        // Inactive while its fields are filled, as with the profile controller, so Awake sees
        // UIRootPanel and Background already set.
        windows.SetActive(false);
        WindowsManager manager = windows.AddComponent<WindowsManager>();
        manager.UIRootPanel = panel.transform;
        manager.Background = background;
        windows.SetActive(true);

        var popups = new GameObject("PopupManager");
        // Same order again: PopupConfigs is set before the manager wakes.
        popups.SetActive(false);
        // The only config is of type SETTINGS, matching the Type given to the prefab's
        // PopupControl in SettingsPopup.
        popups.AddComponent<PopupManager>().PopupConfigs = new[]
        {
            new PopupManager.PopupConfig { Name = "settings", Type = PopupManager.PopupType.SETTINGS, Prefab = s_settingsPrefab }
        };
        popups.SetActive(true);

        var title = new GameObject("title");
        TitleScreen screen = title.AddComponent<TitleScreen>();
        screen.FullScreenIcon = Add<UISprite>(title, "fullscreen_icon");
        // The button targets the title object itself, so ShowSettings is sent to the TitleScreen
        // on it.
        Button(title, "settings_button", title, "ShowSettings");
    }

    /// <summary>The settings popup prefab: switches, their labels and the language arrows.</summary>
    private static GameObject SettingsPopup()
    {
        GameObject root = UnityEngine.Host.Prefab(new GameObject("popup_settings"));
        PopupControl control = root.AddComponent<PopupControl>();
        control.Type = PopupManager.PopupType.SETTINGS;
        control.TitleLabel = Add<UILabel>(root, "title");
        control.MessageLabel = Add<UILabel>(root, "message");
        // PopupSettings sits on the root next to PopupControl, which is where Main's GetComponent
        // calls look for both.
        PopupSettings settings = root.AddComponent<PopupSettings>();
        settings.SFXAnimation = Add<TweenPosition>(root, "sfx_switch");
        settings.MusicAnimation = Add<TweenPosition>(root, "music_switch");
        settings.SFXButton = Add<UISprite>(root, "sfx_sprite");
        settings.MusicButton = Add<UISprite>(root, "music_sprite");
        settings.SFXState = Add<UILabel>(root, "sfx_state");
        settings.MusicState = Add<UILabel>(root, "music_state");
        settings.LocalizationLanguageLabel = Add<UILabel>(root, "language");
        // Both buttons target the root, so their messages go to the components there,
        // PopupSettings among them. Main's Click finds them by these function names.
        Button(root, "music", root, "OnPressMusic");
        Button(root, "right", root, "HandleLocalizationRightArrow");
        return root;
    }
}

/*
 * Drives the splash sequence, scene loading and the popup window stack inside a simulated Unity
 * world, then checks the resulting state. Each test builds its objects with the WorldTest helpers
 * and advances time with Host.Run or Host.Frame. Objects made with MakeInactive get their fields
 * set before SetActive(true), so the component is fully configured when it becomes active. The
 * popup tests share a scene from PopupScene, built from one prefab per popup type. Receiver, at
 * the end, records the button methods invoked on a listener's GameObject.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class MenuTests : WorldTest
{
    [Fact]
    public void SplashPlaysBothVideosThenLoadsTheNextSceneOnceSoundsAreReady()
    {
        // Filenames and the controller link are set while the object is still inactive, so nothing
        // runs with empty fields.
        var player = MakeInactive<SplashScreenPlayer>("splash");
        player.CnVideoFilename = "cn.mp4";
        player.BraneviaVideoFilename = "branevia.mp4";
        SplashScreenController controller = player.gameObject.AddComponent<SplashScreenController>();
        controller.SplashScreen = player;
        controller.NextScene = "title_screen";
        player.gameObject.SetActive(true);
        bool titleBuilt = false;
        // The registered builder only flips titleBuilt, so the flag shows exactly when
        // title_screen is really loaded.
        Host.RegisterScene("title_screen", () => titleBuilt = true);

        // Three seconds in 0.1 s steps lets both videos finish, but the next scene must still wait
        // because no MasterAudio exists yet.
        Host.Run(3f, 0.1f);
        Assert.True(player.Done);
        // Skip(Count - 2) compares only the last two played movies, in order, so any earlier
        // entries in the shared list are ignored.
        Assert.Equal(new[] { "cn.mp4", "branevia.mp4" }, Handheld.PlayedMovies.Skip(Handheld.PlayedMovies.Count - 2));
        Assert.False(titleBuilt);

        // Creating MasterAudio is the only change before the next frame, and that frame is enough
        // for the title scene to load.
        Make<MasterAudio>();
        Host.Frame();
        Assert.True(titleBuilt);
        Assert.Equal("title_screen", Application.loadedLevelName);
    }

    [Fact]
    public void SceneLoaderLoadsItsSceneAndLoadingScreenPicksAHint()
    {
        var loader = MakeInactive<SceneLoader>();
        loader.Scene = "level_selection";
        loader.gameObject.SetActive(true);
        // A sorted set drops repeated picks and orders the rest, so it can be compared with an
        // ordered array.
        var hints = new System.Collections.Generic.SortedSet<string>();
        // The hint is picked per screen, so forty screens make it likely that both hints appear,
        // and the assertion also proves that no key outside 01 and 02 is ever chosen.
        for (int i = 0; i < 40; i++)
        {
            var loading = MakeInactive<LoadingScreen>();
            loading.LoadingHint = Make<UILabel>();
            loading.NumberOfHints = 2;
            loading.gameObject.SetActive(true);
            hints.Add(loading.LoadingHint.text);
        }
        Assert.Equal(new[] { "loadLevel_hint_01", "loadLevel_hint_02" }, hints);

        // The loader's scene is loaded only after a frame has run, not on activation.
        Host.Frame();
        Assert.Equal("level_selection", Application.loadedLevelName);
    }

    [Fact]
    public void SceneLoaderOnAndroidWaitsForTheExpansionFile()
    {
        // The platform is restored in finally so later tests run as LinuxPlayer again.
        Application.platform = RuntimePlatform.Android;
        try
        {
            GooglePlayDownloader.ExpansionFilePath = "/sdcard/obb";
            var loader = MakeInactive<SceneLoader>();
            loader.Scene = "level_selection";
            loader.gameObject.SetActive(true);
            // Without the main OBB nothing loads in a whole second, and the fetch is requested
            // exactly once rather than once per frame.
            Host.Run(1f, 0.1f);
            Assert.Equal("", Application.loadedLevelName);
            Assert.Equal(1, GooglePlayDownloader.FetchCount);

            // Once the OBB is reported present, the loader goes ahead within half a second.
            GooglePlayDownloader.MainObbPresent = true;
            Host.Run(0.5f, 0.1f);
            Assert.Equal("level_selection", Application.loadedLevelName);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }
    }

    [Fact]
    public void PopupManagerShowsAPopupWithItsInfoInTheWindowStack()
    {
        // The true argument gives each prefab a close tween, which is why each close below is
        // followed by Host.Run(0.4f).
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.ALERT, true), PopupPrefab(PopupManager.PopupType.CONFIRMATION, true));
        var listener = Make<Receiver>();

        scene.Manager.ShowAlert("Careful", "Alert");
        PopupControl alert = scene.Manager.CurrentPopup.GetComponent<PopupControl>();
        Assert.Equal("Alert", alert.TitleLabel.text);
        Assert.Equal("Careful", alert.MessageLabel.text);
        Assert.Same(scene.Panel, alert.transform.parent);
        // The first popup sits at z -70 in the panel, and the stacked confirmation goes another 70
        // further, to -140.
        Assert.Equal(-70, alert.transform.localPosition.z);

        scene.Manager.ShowConfirmation("Sure?", "Yes", "No", listener.gameObject);
        PopupControl confirm = scene.Manager.CurrentPopup.GetComponent<PopupControl>();
        Assert.Equal(-140, confirm.transform.localPosition.z);
        Assert.Equal(2, scene.Windows.ListWindows.Count);
        // The shared background is found among the panel's children by its name prefix.
        GameObject background = scene.Panel.Cast<Transform>().Select(t => t.gameObject).First(g => g.name.StartsWith("background"));
        Assert.True(background.activeSelf);
        // The background sits one unit in front of the top window: -140 + 1 = -139.
        Assert.Equal(-139, background.transform.localPosition.z);

        Click(confirm.Button1);
        // Button1 calls Yes on the listener and Button2 calls No, and both calls are kept in
        // order.
        Assert.Equal(new[] { "Yes" }, listener.Calls);
        Click(confirm.Button2);
        Assert.Equal(new[] { "Yes", "No" }, listener.Calls);

        // The close button of a popup without a close target closes it, with its close tween; the
        // background goes behind the window below, and is hidden with the last one.
        scene.Manager.ClosePopup();
        Host.Run(0.4f);
        Assert.False(confirm);
        Assert.Same(alert.gameObject, scene.Windows.CurrentWindow);
        // With the confirmation gone, the background moves to one unit in front of the alert: -70
        // + 1 = -69.
        Assert.Equal(-69, background.transform.localPosition.z);
        Click(alert.CloseButton);
        Host.Run(0.4f);
        Assert.Empty(scene.Windows.ListWindows);
        Assert.False(background.activeSelf);
    }

    [Fact]
    public void ConfirmAndCancelRunTheirHandlersAndClose()
    {
        // These prefabs have no tween, so each button's close takes effect within a frame.
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION), PopupPrefab(PopupManager.PopupType.ERROR),
            PopupPrefab(PopupManager.PopupType.CUSTOM), PopupPrefab(PopupManager.PopupType.TUTORIAL));
        int confirmed = 0, cancelled = 0, closed = 0;
        scene.Manager.EventPopupConfirmed += () => confirmed++;
        scene.Manager.EventPopupNotConfirmed += () => cancelled++;
        scene.Manager.EventClosePopup += () => closed++;

        scene.Manager.ShowConfirmation("Quit?", "Question");
        Click(scene.Manager.CurrentPopup.GetComponent<PopupControl>().Button1);
        Host.Frame();
        scene.Manager.ShowError("Broken", "Error");
        Assert.Equal("Broken", scene.Manager.CurrentPopup.GetComponent<PopupControl>().MessageLabel.text);
        Click(scene.Manager.CurrentPopup.GetComponent<PopupControl>().Button2);
        Host.Frame();
        // The confirmation's Button1 raises the confirmed event and the error's Button2 the
        // not-confirmed one, and each click also closes its popup, so the close event fires twice.
        Assert.Equal((1, 1, 2), (confirmed, cancelled, closed));
        Assert.Empty(scene.Windows.ListWindows);

        scene.Manager.ShowGenericPopup("Hello", "World");
        Assert.Equal("World", scene.Manager.CurrentPopup.GetComponent<PopupControl>().MessageLabel.text);
        scene.Manager.ShowTutorial("Tap here", "Tutorial");
        Assert.Equal("Tutorial", scene.Manager.CurrentPopup.GetComponent<PopupControl>().TitleLabel.text);
        // CloseAll empties the stack and also clears CurrentWindow.
        scene.Windows.CloseAll();
        Assert.Empty(scene.Windows.ListWindows);
        Assert.Null(scene.Windows.CurrentWindow);
    }

    [Fact]
    public void AOneButtonConfirmationCentresItsButton()
    {
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.CONFIRMATION));
        var info = new PopupInfo { Type = PopupManager.PopupType.CONFIRMATION, Title = "T", Message = "M" };
        // Only button one is set, so the test expects it moved to the centre, at x 0.
        info.SetButtonOne("Yes", Make<Receiver>().gameObject);
        scene.Manager.ShowPopup(info);
        Assert.Equal(0, scene.Manager.CurrentPopup.GetComponent<PopupControl>().Button1.transform.localPosition.x);
    }

    [Fact]
    public void ClosingAWindowWithATweenWaitsForTheTween()
    {
        Popups scene = PopupScene(PopupPrefab(PopupManager.PopupType.ALERT, withTween: true));
        scene.Manager.ShowAlert("A", "B");
        GameObject window = scene.Manager.CurrentPopup;
        scene.Manager.ClosePopup();
        Host.Frame();
        // Unity objects convert to false once destroyed; a frame after ClosePopup() the window
        // still exists while its tween runs.
        Assert.True(window);
        Host.Run(0.5f);
        Assert.False(window);
        Assert.Null(scene.Windows.CurrentWindow);

        scene.Manager.ShowAlert("A", "B");
        window = scene.Manager.CurrentPopup;
        // Passing true ends with the window destroyed within a single frame, without waiting for
        // the tween.
        scene.Manager.ClosePopup(true);
        Host.Frame();
        Assert.False(window);
    }

    [Fact]
    public void PopupsLoadFromResourcesAndAnUnknownTypeOnlyWarns()
    {
        PopupControl prefab = PopupPrefab(PopupManager.PopupType.HELP);
        // Registering the prefab under "Popups/Help" lets the manager load it by that resource
        // path.
        Host.RegisterAsset("Popups/Help", prefab.gameObject);
        Popups scene = PopupScene();
        scene.Manager.PopupConfigs = new[] { new PopupManager.PopupConfig { Type = PopupManager.PopupType.HELP, Path = "Popups/Help" } };
        // A frame passes after the configs are set and before the popup is requested.
        Host.Frame();
        scene.Manager.ShowPopup(PopupManager.PopupType.HELP);
        Assert.NotNull(scene.Manager.CurrentPopup.GetComponent<PopupControl>());

        GameObject before = scene.Manager.CurrentPopup;
        // VICTORY has no config, so the current popup stays the same and only a warning is logged.
        scene.Manager.ShowPopup(PopupManager.PopupType.VICTORY);
        Assert.Same(before, scene.Manager.CurrentPopup);
        Assert.Contains("Warning: PopupType VICTORY could not be found!", Host.Log);

        // A manager made on demand has no configs: it only warns.
        Object.Destroy(scene.Manager.gameObject);
        Host.Frame();
        PopupManager.Instance.ShowPopup(new PopupInfo { Type = PopupManager.PopupType.HELP });
        Host.Frame();
        Assert.Contains("Warning: PopupType HELP could not be found!", Host.Log);
        // The on-demand manager must only warn, never log an exception.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }
}

/// <summary>A receiver that records the messages sent to it.</summary>
public class Receiver : MonoBehaviour
{
    /// <summary>
    /// Recorded in the order the methods are invoked.
    /// </summary>
    public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
    void Yes() { Calls.Add("Yes"); }
    void No() { Calls.Add("No"); }
}

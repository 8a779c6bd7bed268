using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Branevia.Social.Facebook;
using UnityEngine;
using Xunit;
using static Scenes;

public class StartupTests : WorldTest
{
    private readonly string m_folder = Directory.CreateTempSubdirectory("game-").FullName;
    private ProfileServer m_server;
    private int m_port;

    public StartupTests()
    {
        foreach (string field in new[] { "TEGid", "AUTHid", "AUTHPass", "ProfileLoaded", "m_logged" })
            typeof(CNProfileController).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, field == "ProfileLoaded" || field == "m_logged" ? (object)false : null);
        CNProfileLoader.ProfileVersion = 0;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameConfiguration.Instance.GamePath = new Uri(m_folder + "/").AbsoluteUri;
        Config("<config><ServiceUrl>http://127.0.0.1:" + m_port + "/profile</ServiceUrl></config>");
    }

    public override void Dispose()
    {
        if (m_server != null) m_server.Dispose();
        base.Dispose();
        Directory.Delete(m_folder, true);
    }

    private void Config(string text) { File.WriteAllText(Path.Combine(m_folder, "config.xml"), text); }

    private static void RunUntil(Func<bool> done, float seconds = 5)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end) { Host.Frame(); System.Threading.Thread.Sleep(2); }
    }

    private static WebPage Page(string cookies)
    {
        var page = MakeInactive<WebPage>("page");
        page.Cookies = cookies;
        page.gameObject.SetActive(true);
        return page;
    }

    private static CNLoadingController Loader(bool skipLogin = true)
    {
        var go = new GameObject("loader");
        go.SetActive(false);
        CNLoadingController loading = go.AddComponent<CNLoadingController>();
        loading.TitleScene = "title_screen";
        loading.LoginScene = "login";
        loading.SkipLoginScene = skipLogin;
        go.AddComponent<CNApplicationLoadController>();
        go.SetActive(true);
        return loading;
    }

    private const string Cookies = "TEGid=77; authid=a1; authpass=p1";

    [Fact]
    public void ShippedConfigurationPointsAtThisMachine()
    {
        Assert.True(GameConfiguration.Instance.LoadFromXml(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.xml"))));
        Assert.StartsWith("http://127.0.0.1:", Singleton<GameConfiguration>.Instance.ServiceUrl);
        Assert.False(GameConfiguration.Instance.LoadFromXml("not xml"));
    }

    [Fact]
    public void ALoggedInPageBringsTheServersProfileThenTheTitleLoads()
    {
        m_server = new ProfileServer(m_port);
        GameProfile saved = ScriptableObject.CreateInstance<GameProfile>();
        GameProfileController profile = Profile();
        saved.Reset();
        saved.Scores[4] = 4321;
        m_server.Keep("77", LitJson.JsonMapper.ToJson(saved));
        m_server.Keep("88", "{}");
        Page(Cookies);
        Loader();
        RunUntil(() => Application.loadedLevelName == "title_screen");
        Assert.Equal("title_screen", Application.loadedLevelName);
        Assert.Equal(4321, profile.Data.Scores[4]);
        Assert.Equal(2, CNProfileLoader.ProfileVersion);
        Assert.True(CNProfileController.IsLogged);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void WithoutCookiesOrServerTheTitleLoadsWithTheLocalProfile()
    {
        GameProfileController profile = Profile();
        Page("");
        Loader(skipLogin: false);
        RunUntil(() => Application.loadedLevelName == "login");
        Assert.Equal("login", Application.loadedLevelName);
        Assert.False(CNProfileController.IsLogged);

        Host.Clear();
        Page(Cookies);
        Loader();
        RunUntil(() => Application.loadedLevelName == "title_screen");
        Assert.Contains(Host.Log, l => l.StartsWith("Error: Failed to load user profile from the server"));

        // A page silent on the authid cookie: its request times out and loading goes on.
        Host.Clear();
        Page(Cookies);
        Action<string, object[]> page = Host.ExternalCall;
        Host.ExternalCall = (function, args) => { if (Array.IndexOf(args, "authid") < 0) page(function, args); };
        Loader();
        RunUntil(() => Application.loadedLevelName == "title_screen");
        Assert.Equal("title_screen", Application.loadedLevelName);
    }

    [Fact]
    public void AConfigurationThatDoesNotParseStopsTheLoading()
    {
        Config("garbage < not xml");
        Page(Cookies);
        Loader();
        Host.Run(1f);
        RunUntil(() => false, 0.3f);
        Assert.Equal("", Application.loadedLevelName);

        // Text without '<' throws in the load coroutine: it is logged and the frames go on.
        Host.Clear();
        Config("garbage");
        Page(Cookies);
        Loader();
        Predicate<string> thrown = l => l.StartsWith("Exception: System.ArgumentOutOfRangeException");
        RunUntil(() => Host.Log.Exists(thrown));
        Assert.Contains(Host.Log, thrown);
        Assert.Equal("", Application.loadedLevelName);
    }

    [Fact]
    public void LoginSceneResetsGoesToTitleAndOpensThePagesLoginWindow()
    {
        GameProfileController profile = Profile();
        profile.Data.Scores[1] = 5;
        WebPage page = Page("");
        var login = MakeInactive<CNLoginController>();
        login.TitleScene = "title_screen";
        login.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(0, profile.Data.Scores[1]);
        Assert.Equal("title_screen", Application.loadedLevelName);

        login = Make<CNLoginController>();
        login.TitleScene = "title_screen";
        login.LoginButton();
        Assert.Contains("AchievementModule.onOpenWindow(login)", page.Calls);
        // A second press does not add a second answer.
        login.LoginButton();
        int resets = Host.Log.FindAll(l => l == "Log: Not Logged Reset").Count;
        CNProfileLoader.Instance.SendMessage("ProfileLoaded", false);
        Assert.Equal(resets + 1, Host.Log.FindAll(l => l == "Log: Not Logged Reset").Count);
        login.PlayAsGuestButton();
        Host.Frame();
        Assert.Equal("title_screen", Application.loadedLevelName);
    }

    [Fact]
    public void LoginSceneGoesToTheTitleOnceLoggedIn()
    {
        GameProfileController profile = Profile();
        profile.Data.Scores[1] = 5;
        CNProfileController.TEGid = "77";
        CNProfileController.AUTHid = "a1";
        CNProfileController.AUTHPass = "p1";
        CNProfileController.ProfileLoaded = true;
        var login = Make<CNLoginController>();
        login.TitleScene = "title_screen";
        login.enabled = false;
        login.SendMessage("Update");
        Host.Frame();
        Assert.Equal("title_screen", Application.loadedLevelName);
        Assert.Equal(5, profile.Data.Scores[1]);
    }

    [Fact]
    public void ProfileRequestsTimeOutWithoutAnAnswer()
    {
        bool? logged = null;
        CNProfileController.Instance.onCheckLogin += r => logged = r;
        CNProfileController.Instance.CheckUserLogin();
        Host.Run(0.9f);
        Assert.Null(logged);
        Host.Run(0.2f);
        Assert.False(logged);
    }

    [Fact]
    public void SavingPostsTheProfileWithTheCookiesOnlyWhenLoggedIn()
    {
        m_server = new ProfileServer(m_port);
        GameProfileController profile = Profile();
        GameConfiguration.Instance.LoadFromXml(File.ReadAllText(Path.Combine(m_folder, "config.xml")));
        CNProfileController.Instance.SaveUserInformation(true);
        Assert.Contains("Warning: Not logged... Not saving. Trying to log in:", Host.Log);
        Host.Frame();

        CNProfileController.TEGid = "77";
        CNProfileController.AUTHid = "a1";
        CNProfileController.AUTHPass = "p1";
        CNProfileController.ProfileLoaded = true;
        profile.Data.Scores[2] = 222;
        profile.Music = false;
        RunUntil(() => CNProfileLoader.ProfileVersion == 1);
        Assert.Equal(1, CNProfileLoader.ProfileVersion);
        Assert.Equal(222, LitJson.JsonMapper.ToObject<GameProfile>(m_server.ProfileOf("77")).Scores[2]);
    }

    [Fact]
    public void FacebookInstallIsPublishedOncePerDeviceThenActivationsAreLogged()
    {
        FB.PublishInstallAnswer = "error";
        Make<FacebookInstallTracker>();
        Host.Frame();
        Assert.Equal(1, FB.PublishInstallCount);
        Assert.Empty(FB.AppEvents.Logged);

        Host.Clear();
        var tracker = Make<FacebookInstallTracker>();
        var duplicate = tracker.gameObject.AddComponent<FacebookInstallTracker>();
        Host.Frame();
        Assert.False(duplicate);
        Assert.Equal(1, FB.PublishInstallCount);
        Assert.Equal(new[] { "fb_mobile_activate_app" }, FB.AppEvents.Logged);
        tracker.SendMessage("OnApplicationPause", false);
        Assert.Equal(2, FB.AppEvents.Logged.Count);

        Host.Clear();
        Assert.Empty(FB.AppEvents.Logged);
        Make<FacebookInstallTracker>();
        Assert.Empty(FB.AppEvents.Logged);
        Host.Frame();
        Assert.Equal(0, FB.PublishInstallCount);
        Assert.Equal(new[] { "fb_mobile_activate_app" }, FB.AppEvents.Logged);
    }

    [Fact]
    public void PurchasesTakeOneAtATimeAndReportFailures()
    {
        PurchaseController store = PurchaseController.Instance;
        Assert.Same(store, PurchaseController.Instance);
        string reported = null;
        store.EventStore += (e, message) => reported = e + ":" + message;
        store.Buy("coins");
        store.Buy("gems");
        Assert.True(store.IsPurchasing);
        Host.Frames(2);
        Assert.Equal("PurchaseCancelled:No payment made for coins", reported);
        Assert.False(store.IsPurchasing);
        reported = null;
        Host.Frame();
        Assert.Null(reported);

        StoreKitHandler.Answer = "purchaseFailed";
        store.Buy("gems");
        Host.Frames(2);
        Assert.Equal("PurchaseFailed:No payment made for gems", reported);
    }
}

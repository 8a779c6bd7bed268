// Stand-in for the Facebook Unity SDK (a sign-in and ads service, not rebuilt): Init calls back,
// PublishInstall answers with the host's chosen result, and app events are recorded.
using System.Collections.Generic;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate(FBResult result);
    public delegate void HideUnityDelegate(bool isUnityShown);
}

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public sealed class FB : UnityEngine.ScriptableObject
{
    /// <summary>What the service answers to PublishInstall; the host sets it.</summary>
    public static string PublishInstallAnswer = "true";
    public static int PublishInstallCount;

    static FB() { UnityEngine.Host.Cleared += () => { PublishInstallAnswer = "true"; PublishInstallCount = 0; AppEvents.Logged.Clear(); }; }

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null) onInitComplete();
    }

    public static void PublishInstall(Facebook.FacebookDelegate callback = null)
    {
        PublishInstallCount++;
        if (callback != null) callback(new FBResult(PublishInstallAnswer));
    }

    public sealed class AppEvents
    {
        public static readonly List<string> Logged = new List<string>();

        public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { Logged.Add(logEvent); }
    }
}

// Stand-in for the PlayHaven ad service wrapper (an ad service, not rebuilt): it records the placements asked for.
using System.Collections.Generic;

public class PlayHavenManagerWrapper
{
    private static readonly PlayHavenManagerWrapper s_instance = new PlayHavenManagerWrapper();
    public readonly List<string> Requested = new List<string>();

    static PlayHavenManagerWrapper() { UnityEngine.Host.Cleared += () => s_instance.Requested.Clear(); }

    public static PlayHavenManagerWrapper Instance { get { return s_instance; } }

    public void RequestContent(string placement) { Requested.Add(placement); }
}

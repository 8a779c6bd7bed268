// Stand-in for the Master Audio asset: no audio device; it records what plays, what is stopped,
// and the playlist and mixer state, so the game's sound calls can be checked.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    private static MasterAudio s_instance;
    public static readonly List<string> Played = new List<string>();
    public static readonly List<string> Stopped = new List<string>();
    public static bool PlaylistsMuted;
    public static bool PlaylistsPaused;
    public static bool MixerPaused;
    private static bool s_mixerMuted;

    static MasterAudio()
    {
        Host.Cleared += () => { Played.Clear(); Stopped.Clear(); PlaylistsMuted = PlaylistsPaused = MixerPaused = s_mixerMuted = false; };
    }

    public static MasterAudio Instance { get { return s_instance; } }

    /// <summary>Ready once the Master Audio object of the scene has woken.</summary>
    public static bool SoundsReady { get { return s_instance != null; } }

    public static bool MixerMuted { get { return s_mixerMuted; } set { s_mixerMuted = value; } }

    private void Awake()
    {
        if (s_instance != null && s_instance != this) { Destroy(gameObject); return; }
        s_instance = this;
    }

    public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false)
    {
        Played.Add(sType);
        return new PlaySoundResult { SoundPlayed = true, ActingVariation = new SoundGroupVariation { GroupName = sType } };
    }

    public static void StopAllOfSound(string sType) { Stopped.Add(sType); }
    public static void StopBus(string busName) { Stopped.Add(busName); }
    public static void MuteAllPlaylists() { PlaylistsMuted = true; }
    public static void UnmuteAllPlaylists() { PlaylistsMuted = false; }
    public static void PauseAllPlaylists() { PlaylistsPaused = true; }
    public static void UnpauseAllPlaylists() { PlaylistsPaused = false; }
    public static void PauseMixer() { MixerPaused = true; }
    public static void UnpauseMixer() { MixerPaused = false; }
}

public class PlaySoundResult
{
    public bool SoundPlayed { get; set; }
    public SoundGroupVariation ActingVariation { get; set; }
}

/// <summary>The voice that plays a sound; a fade-out is recorded.</summary>
public class SoundGroupVariation
{
    public string GroupName;
    public float FadeOutTime = -1f;
    public void FadeOutNow(float fadeTime) { FadeOutTime = fadeTime; }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with an empty world and its own PlayerPrefs file.
/// </summary>
public abstract class WorldTest : IDisposable
{
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected WorldTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", PrefsPath);
        Host.Clear();
    }

    public virtual void Dispose()
    {
        Host.Clear();
        if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
    }

    /// <summary>A new scene object with the given component.</summary>
    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.parent = parent;
        return go.AddComponent<T>();
    }
}

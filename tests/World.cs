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

    /// <summary>A component on an inactive object: set its fields, then Activate wakes it.</summary>
    protected static T MakeInactive<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>A new scene object with the given component.</summary>
    protected static void Set(object target, string field, object value) { Scenes.Set(target, field, value); }

    protected static T Get<T>(object target, string field) { return Scenes.Get<T>(target, field); }

    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.parent = parent;
        return go.AddComponent<T>();
    }
}

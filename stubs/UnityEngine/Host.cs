// The engine stand-in's host calls: what the Unity player and editor do for the scripts.
// Tests and the example build scenes with them, drive frames and input, and read the results.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Calls of Application.ExternalCall go to the page that embeds the game.</summary>
        public static Action<string, object[]> ExternalCall;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;
        /// <summary>Run by Clear; stand-ins with static state reset themselves here.</summary>
        public static event Action Cleared;

        /// <summary>Runs one frame: time advances by dt (scaled by Time.timeScale), then Start, Update, LateUpdate.</summary>
        public static void Frame(float dt = 1f / 30f) { World.Frame(dt); }

        public static void Frames(int count, float dt = 1f / 30f) { for (int i = 0; i < count; i++) World.Frame(dt); }

        /// <summary>Runs frames until the given real time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f) { for (float t = 0; t < seconds - 1e-4f; t += dt) World.Frame(dt); }

        /// <summary>The mouse (or first touch) as the next frame sees it.</summary>
        public static void SetMouse(Vector3 position, bool button0) { Input.s_next.mouse = position; Input.s_next.button = button0; }

        /// <summary>A key held down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.s_next.keys.Add(key); }

        public static void SetTouches(params Touch[] touches) { Input.s_next.touches = touches; }

        /// <summary>An asset that Resources.Load finds; a GameObject becomes a prefab, out of the scene.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject go) Prefab(go);
            s_assets[path] = asset;
        }

        /// <summary>Takes a GameObject out of the scene: a prefab that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.transform.root.gameObject.m_asset = true;
            return go;
        }

        /// <summary>What Application.LoadLevel(name) builds after the old scene is gone.</summary>
        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>Empties the world between tests: objects, assets, scenes, time, input and hooks.</summary>
        public static void Clear()
        {
            World.Clear();
            s_scenes.Clear();
            s_assets.Clear();
            OpenedUrls.Clear();
            Log.Clear();
            ExternalCall = null;
            QuitRequested = false;
            Application.s_loadedLevelName = "";
            Time.Reset();
            Input.Reset();
            Screen.fullScreen = false;
            PlayerPrefs.Reload();
            Cleared?.Invoke();
        }
    }
}

// Stand-in for the Unity engine's static services: Time, Application, Screen, Input, Debug,
// Resources, LayerMask, Physics and the small editor and device helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get { return World.s_frame; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // Uncapped here, while Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            // Advanced only by host steps, so it stays fixed within a frame, while Unity's
            // realtimeSinceStartup reads the clock.
            realtimeSinceStartup += dt;
        }

        internal static void Reset() { timeScale = 1f; deltaTime = 0; unscaledDeltaTime = 0; time = 0; realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11, LinuxPlayer = 13 }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
    }

    public static class Application
    {
        internal static string s_loadedLevelName = "";
        public static string loadedLevelName { get { return s_loadedLevelName; } }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Gives the application's base folder, while Unity gives the Assets folder in the editor
        /// and the data folder in a player.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>The old scene is destroyed at the end of the frame, then the host builds the new one.</summary>
        public static void LoadLevel(string name) { World.s_pendingLevel = name; }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            World.s_pendingLevel = levelName;
            World.s_pendingOperation = new AsyncOperation();
            return World.s_pendingOperation;
        }

        /// <summary>
        /// Quit and OpenURL only record the request on Host, while a Unity player closes or opens
        /// the address in a browser.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; }
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

        public static void ExternalCall(string functionName, params object[] args)
        {
            if (Host.ExternalCall != null) Host.ExternalCall(functionName, args);
            else Debug.Log("ExternalCall " + functionName + ": no page");
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// Fixed at 1920 by 1080, while Unity reports the display's resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        /// <summary>
        /// Applies at once here, while Unity switches resolution when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal class State { public Vector3 mouse; public bool button; public HashSet<KeyCode> keys = new HashSet<KeyCode>(); public Touch[] touches = new Touch[0]; }
        internal static State s_next = new State(), s_current = new State(), s_previous = new State();

        internal static void NextFrame()
        {
            s_previous = s_current;
            s_current = s_next;
            s_next = new State { mouse = s_current.mouse, button = s_current.button, touches = s_current.touches };
        }

        internal static void Reset() { s_next = new State(); s_current = new State(); s_previous = new State(); }

        public static Vector3 mousePosition { get { return s_current.mouse; } }
        /// <summary>
        /// Only button 0 is tracked, so other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_current.button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_current.button && !s_previous.button; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_current.button && s_previous.button; }
        public static bool GetKeyDown(KeyCode key) { return s_current.keys.Contains(key) && !s_previous.keys.Contains(key); }
        public static int touchCount { get { return s_current.touches.Length; } }
        public static Touch GetTouch(int index) { return s_current.touches[index]; }
        public static Touch[] touches { get { return s_current.touches; } }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Debug
    {
        private static void Write(string level, object message)
        {
            string line = level + ": " + message;
            Host.Log.Add(line);
            if (Environment.GetEnvironmentVariable("UNITY_STUB_LOG") == "1") Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.s_assets.TryGetValue(path, out Object asset) ? asset : null; }
    }

    /// <summary>Layers named in the project settings: built-in ones fixed, others numbered from 8 as first asked.</summary>
    public struct LayerMask
    {
        private static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            int i = s_layers.IndexOf(layerName);
            if (i >= 0) return i;
            if (s_layers.Count >= 32) return -1;
            // An unknown name becomes a new layer here, while Unity's NameToLayer returns -1 for a
            // layer that is not defined.
            s_layers.Add(layerName);
            return s_layers.Count - 1;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest enabled collider of an active object on the masked layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(ray, out float d, out Vector3 normal) && d <= distance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = normal };
                }
            }
            return found;
        }
    }

    public static class GUIUtility
    {
        public static int hotControl;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static Texture2D Current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Current = texture; }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>No video device here: the movie call returns at once.</summary>
    public static class Handheld
    {
        public static readonly List<string> PlayedMovies = new List<string>();

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            PlayedMovies.Add(path);
            return true;
        }
    }

    /// <summary>No renderer: gizmos draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Texture2D : Object { }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { internal readonly Type m_type; public RequireComponent(Type type) { m_type = type; } }
}

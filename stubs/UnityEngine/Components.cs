// Stand-in for the Unity engine's built-in components: camera, colliders, renderers, meshes,
// particles, the navigation agent and legacy animation. Nothing is drawn or simulated beyond that.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            InitSerialized(so);
            World.s_assets.Add(so);
            // Only a parameterless Awake is called here, unlike Unity, which also runs OnEnable on
            // a ScriptableObject that CreateInstance makes.
            MethodInfo awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            awake?.Invoke(so, null);
            return so;
        }
    }

    /// <summary>A perspective camera (or orthographic, half-height orthographicSize) looking along its transform's forward.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 1f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
            Vector3 through = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, through - transform.position);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.zero; return false; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            distance = 0; normal = Vector3.zero;
            if (disc < 0) return false;
            float sq = (float)Math.Sqrt(disc);
            float t = -b - sq;
            if (t < 0) t = -b + sq;
            if (t < 0) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            // Slab test in the box's local space, scaled so that a distance there is one in the world.
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 far = transform.InverseTransformPoint(ray.GetPoint(1f)) - center;
            Vector3 d = far - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = 0;
            distance = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i]) / 2f;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            float t = tMin >= 0 ? tMin : tMax;
            if (t < 0) return false;
            distance = t;
            Vector3 n = Vector3.zero;
            n[axis] = -Math.Sign(d[axis]);
            normal = transform.TransformDirection(n);
            return true;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public int[] indices = new int[0];
        public MeshTopology topology;

        /// <summary>
        /// The submesh argument is ignored and the mesh keeps one index list, unlike Unity, which
        /// stores the indices and topology for the given submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { this.indices = indices; this.topology = topology; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself in this stub, unlike Unity, which gives the
        /// filter its own copy on first access. So edits through mesh here reach every filter that
        /// shares it.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    /// <summary>No simulation: it keeps whether it plays and how often it was started.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake;
        public bool isPlaying;
        public int PlayCount;

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            isPlaying = true;
            PlayCount++;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) { p.isPlaying = true; p.PlayCount++; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false;
        }
    }

    /// <summary>Walks straight to its destination at its speed; no navigation mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        public bool hasPath;
        private Vector3 m_destination;

        public bool SetDestination(Vector3 target) { m_destination = target; hasPath = true; return true; }
        public void ResetPath() { hasPath = false; }
        /// <summary>
        /// Warp returns nothing here, unlike Unity, where it returns whether the agent could be
        /// placed at the position.
        /// </summary>
        public void Warp(Vector3 position) { transform.position = position; hasPath = false; }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!hasPath) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, m_destination, speed * deltaTime);
            transform.position = to;
            if (updateRotation && to != from) transform.rotation = Quaternion.LookRotation(to - from);
            if (to == m_destination) hasPath = false;
        }
    }

    [Serializable]
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode = WrapMode.Once;

        public AnimationClip() { }
        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
    }

    /// <summary>Legacy animation: clips added by the host play in time, forward or backward by their speed.</summary>
    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public List<AnimationState> states = new List<AnimationState>();
        public readonly List<string> PlayHistory = new List<string>();

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip newClip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = newClip, wrapMode = newClip.wrapMode });
            if (clip == null) clip = newClip;
        }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public bool Play() { return clip != null && Play(states.First(s => s.clip == clip).name); }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState s in states) if (s != state) s.enabled = false;
            state.enabled = true;
            PlayHistory.Add(animation);
            return true;
        }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        internal override void EngineUpdate(float deltaTime)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += deltaTime * s.speed;
                // Every wrap mode other than Loop and ClampForever stops at the clip's end here,
                // as Once does, unlike Unity, where a PingPong state keeps playing back and forth.
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.ClampForever) continue;
                if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) { s.enabled = false; s.time = 0; }
            }
        }

        internal override void OnActivated()
        {
            if (playAutomatically && clip != null && !isPlaying && states.Count > 0) Play();
        }

        public System.Collections.IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }
}

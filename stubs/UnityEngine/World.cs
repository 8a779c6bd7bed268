// Stand-in for the Unity engine's player loop: the scene's objects, Start/Update/LateUpdate, Invoke,
// coroutines, deferred Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class World
    {
        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static string s_pendingLevel;
        internal static AsyncOperation s_pendingOperation;
        internal static int s_frame;
        /// <summary>Assets made at run time; they end with the world.</summary>
        internal static readonly List<Object> s_assets = new List<Object>();

        private class Invocation { public MonoBehaviour Owner; public string Method; public float Due; }

        public static void Add(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        public static void Remove(GameObject go) { s_roots.Remove(go); }

        /// <summary>Every live object of the scene (prefabs and other assets left out), roots first.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var result = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
                if (Object.Alive(root) && !root.m_asset) AddTree(root.transform, result);
            return result;
        }

        private static void AddTree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.m_children) if (Object.Alive(child.gameObject)) AddTree(child, result);
        }

        private static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList();
        }

        public static void Frame(float dt)
        {
            s_frame++;
            Time.Advance(dt);
            Input.NextFrame();
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (!mb.m_started && Runs(mb)) { mb.m_started = true; Messages.Send(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.m_started && Runs(mb)) Messages.Send(mb, "Update", null, false);
            RunInvokes();
            RunCoroutines();
            SendMouseOver();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (Object.Alive(c) && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate(Time.deltaTime);
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.m_started && Runs(mb)) Messages.Send(mb, "LateUpdate", null, false);
            EndOfFrame();
        }

        private static Collider s_mouseOver;

        /// <summary>OnMouseEnter and OnMouseExit on the collider under the mouse, seen by the main camera.</summary>
        private static void SendMouseOver()
        {
            // Only OnMouseEnter and OnMouseExit are sent; Unity also sends OnMouseOver on every
            // frame the pointer stays on a collider, and the mouse down, up and drag messages.
            Camera cam = Camera.main;
            Collider over = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
                over = hit.collider;
            if (over == s_mouseOver) return;
            if (s_mouseOver != null) s_mouseOver.gameObject.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
            s_mouseOver = over;
            if (over != null) over.gameObject.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return Object.Alive(mb) && !mb.m_pendingDestroy && !mb.gameObject.m_pendingDestroy && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void EndOfFrame()
        {
            for (int i = 0; i < s_destroyQueue.Count; i++)
            {
                var (obj, time) = s_destroyQueue[i];
                s_destroyQueue[i] = (obj, time - Time.deltaTime);
            }
            foreach (var entry in s_destroyQueue.Where(e => e.time <= 0).ToList())
            {
                s_destroyQueue.Remove(entry);
                if (Object.Alive(entry.obj)) DestroyNow(entry.obj);
            }
            if (s_pendingLevel != null) LoadLevelNow();
        }

        public static void QueueDestroy(Object obj, float t)
        {
            if (t <= 0) obj.m_pendingDestroy = true;
            s_destroyQueue.Add((obj, t));
        }

        public static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.Activate(false);
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
                DestroyComponents(go);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_roots.Remove(go);
                go.m_destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.gameObject.activeInHierarchy) c.OnDeactivated();
                if (c is MonoBehaviour mb && mb.m_awoken) Messages.Send(mb, "OnDestroy", null, false);
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            DestroyComponents(go);
            go.m_destroyed = true;
        }

        private static void DestroyComponents(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken) Messages.Send(mb, "OnDestroy", null, false);
                c.m_destroyed = true;
            }
        }

        private static void LoadLevelNow()
        {
            string level = s_pendingLevel;
            AsyncOperation op = s_pendingOperation;
            s_pendingLevel = null;
            s_pendingOperation = null;
            foreach (GameObject root in s_roots.ToArray())
                if (Object.Alive(root) && !root.m_keepOnLoad && !root.m_asset) DestroyNow(root);
            Application.s_loadedLevelName = level;
            // A level name with no builder loads as an empty scene with a log line; Unity refuses
            // to load a scene that is not in the build settings and logs an error.
            if (Host.s_scenes.TryGetValue(level, out Action build)) build();
            else Debug.Log("Scene '" + level + "' has no builder; loaded empty.");
            foreach (GameObject root in s_roots.ToArray())
                if (Object.Alive(root) && root.m_keepOnLoad)
                    foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
                        Messages.Send(mb, "OnLevelWasLoaded", 0, true);
            if (op != null) op.m_done = true;
        }

        public static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_invokes.Add(new Invocation { Owner = owner, Method = method, Due = Time.time + delay });
        }

        public static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(inv) || inv.Due > Time.time) continue;
                s_invokes.Remove(inv);
                if (!Object.Alive(inv.Owner)) { s_invokes.Remove(inv); continue; }
                Messages.Send(inv.Owner, inv.Method, null, false);
            }
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            Step(co);
            if (!co.m_done) s_coroutines.Add(co);
            return co;
        }

        public static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == owner) co.m_stopped = true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_stopped || !Object.Alive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (!Ready(co)) continue;
                Step(co);
                if (co.m_done) s_coroutines.Remove(co);
            }
        }

        private static void Finish(Coroutine co) { co.m_done = true; s_coroutines.Remove(co); }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case int frame: return s_frame >= frame;
                case float due: return Time.time >= due;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.m_done;
                default: return true;
            }
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            while (co.m_stack.Count > 0)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                // A coroutine that throws is logged and ends, as in Unity.
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { co.m_stack.Pop(); continue; }
                if (co.m_stopped) break;
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (current is WaitForSeconds w) co.m_wait = Time.time + w.m_seconds;
                else if (current is WWW || current is AsyncOperation || current is Coroutine) co.m_wait = current;
                else co.m_wait = s_frame + 1;
                return;
            }
            co.m_done = true;
        }

        public static void Clear()
        {
            foreach (GameObject root in s_roots.ToArray()) if (Object.Alive(root)) DestroyNow(root);
            s_roots.Clear();
            foreach (Object asset in s_assets) asset.m_destroyed = true;
            s_assets.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_pendingLevel = null;
            if (s_pendingOperation != null) s_pendingOperation.m_done = true;
            s_pendingOperation = null;
            s_frame = 0;
            s_mouseOver = null;
        }
    }
}

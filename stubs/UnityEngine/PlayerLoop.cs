// Engine stand-in: the scene and the frame loop that Unity's player runs (messages, coroutines, end-of-frame Destroy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static int s_CreatingAssets;

        /// <summary>Every exception that a message or a coroutine threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> Roots { get { return s_Roots.ToArray(); } }

        /// <summary>Runs one frame of the given length in unscaled seconds.</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            // No cap is applied here. Unity clamps deltaTime to Time.maximumDeltaTime, so one long
            // frame here moves Time.time forward by the full scaled length.
            Time.deltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            // Only Start, Update and LateUpdate are sent each frame. Unity also runs FixedUpdate
            // steps of Time.fixedDeltaTime, which this loop never sends.
            foreach (var c in s_Components.ToArray())
            {
                if (!Running(c)) continue;
                if (!c.m_Started) { c.m_Started = true; Send(c, "Start"); }
                if (Running(c)) Send(c, "Update");
            }
            TickCoroutines(false);
            foreach (var c in s_Components.ToArray())
                if (Running(c) && c.m_Started) Send(c, "LateUpdate");
            TickCoroutines(true);
            DestroyDue();
        }

        /// <summary>Runs frames of at most step seconds until the given time has passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) Frame(Math.Min(step, seconds - t));
        }

        /// <summary>Destroys the whole scene and the ScriptableObjects made at run time, and sets the clock back (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in s_Roots.ToArray()) go.DestroyNow();
            s_Roots.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            Exceptions.Clear();
            // ScriptableObjects made at run time (the save) go; the loaded tables stay cached
            ScriptableObject.DestroyCreated(Resources.IsCached);
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
        }

        /// <summary>Sends OnApplicationQuit to the scene, as Unity does when the player closes.</summary>
        public static void Quit()
        {
            foreach (var c in s_Components.ToArray()) if (!c.m_Destroyed) Send(c, "OnApplicationQuit");
        }

        static bool Running(Component c)
        {
            if (c.m_Destroyed || c.gameObject == null || c.gameObject.m_IsAsset || !c.gameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        static void TickCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Coroutines.Count == 0 || mb.m_Destroyed) continue;
                foreach (var co in mb.m_Coroutines.ToArray()) co.Tick(endOfFrame);
            }
        }

        static void DestroyDue()
        {
            var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) s_DestroyQueue.Remove(p);
            foreach (var p in due) p.Key.DestroyNow();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            var stack = new Stack<Transform>();
            foreach (var r in Enumerable.Reverse(s_Roots.ToArray())) stack.Push(r.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.m_Destroyed) continue;
                yield return t.gameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static void Register(Component c) { if (!s_Components.Contains(c)) s_Components.Add(c); }

        /// <summary>Makes a subtree live (registered, messages) or a prefab asset.</summary>
        internal static void SetAssetKind(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (var c in go.m_Components)
                if (asset) s_Components.Remove(c); else Register(c);
            foreach (var child in go.transform.m_Children) SetAssetKind(child.gameObject, asset);
        }

        /// <summary>Brings Awake/OnEnable/OnDisable in line with the active flags of a subtree.</summary>
        internal static void HierarchyChanged(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (go.activeInHierarchy) Activate(c); else Deactivate(c);
            }
            foreach (var child in go.transform.m_Children.ToArray()) HierarchyChanged(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            var go = c.gameObject;
            if (c.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
            if (!c.m_Enabled && go.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Enable(c);
        }

        internal static void Deactivate(Component c)
        {
            if (c.m_Enabled) Disable(c);
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void Enable(Component c)
        {
            if (c.m_Enabled) return;
            if (!c.m_Awoken) { Activate(c); return; }
            c.m_Enabled = true;
            Send(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.m_Enabled) return;
            c.m_Enabled = false;
            Send(c, "OnDisable");
        }

        internal static void SendDestroy(Component c)
        {
            s_Components.Remove(c);
            if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void SendMessage(GameObject go, string method)
        {
            foreach (var c in go.m_Components.ToArray()) Send(c, method);
        }

        internal static void Call(Component c, string method) { Send(c, method); }

        static void Send(Component c, string method, params object[] args)
        {
            var m = Message(c.GetType(), method);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        /// <summary>Sends OnApplicationFocus(focus) to the scene.</summary>
        public static void Focus(bool focus)
        {
            foreach (var c in s_Components.ToArray()) if (Running(c)) Send(c, "OnApplicationFocus", focus);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!s_Messages.TryGetValue(type, out var map)) s_Messages[type] = map = new Dictionary<string, MethodInfo>();
            if (map.TryGetValue(name, out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return map[name] = m;
        }
    }
}

// Stand-in for the Unity engine (see README): the player loop that Unity runs, driven here by the host one frame at a time,
// with coroutines, Invoke, SendMessage, Instantiate, Destroy, Time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public const float frameTime = 1f / 60f;
        static float m_TimeScale = 1f;
        public static float timeScale { get => m_TimeScale; set => m_TimeScale = Math.Max(0f, value); }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Advances by a fixed step per frame rather than by the wall clock, unlike Unity's real
        /// time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float fixedDeltaTime { get; set; } = frameTime;
        /// <summary>
        /// Plain deltaTime in this stub; Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; internal set; }
        internal static float levelLoadTime;
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int lastStep = -1;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSecondsRealtime { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    /// <summary>The host's handle on the stand-in engine: run frames, build scenes, reset between tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool building;
        static bool inFrame;
        static string pendingScene;
        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does the stand-in.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool LogErrors = true;

        class InvokeEntry { public MonoBehaviour mb; public string method; public float at, repeat; }

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Runs one frame: Start, FixedUpdate, physics and triggers, Update, coroutines and invokes, LateUpdate, end of frame, destruction.</summary>
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame is already running");
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = Time.frameTime;
                Time.unscaledTime += Time.frameTime;
                // Every frame lasts exactly frameTime of unscaled time, whatever the wall clock
                // does. Unity measures each frame's real duration instead.
                Time.deltaTime = Time.frameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame while timeScale is
                // above zero, and fixedDeltaTime is never read. Unity runs them zero or more times
                // per frame to keep pace with fixedDeltaTime.
                if (Time.timeScale > 0f) { ForEachBehaviour("FixedUpdate"); Physics.Step(); }
                AI.NavMeshAgent.StepAll();
                Physics.DispatchContacts();
                ForEachBehaviour("Update");
                StepCoroutines(false);
                RunInvokes();
                ForEachBehaviour("LateUpdate");
                StepCoroutines(true);
                Input.EndFrame();
                ProcessDestroys();
            }
            finally { inFrame = false; }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; DoLoadScene(s); }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        /// <summary>Runs frames for this many seconds of unscaled time.</summary>
        public static void Run(float seconds) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / Time.frameTime - 1e-3)));
        /// <summary>Runs frames until the condition holds or the time runs out; answers the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (int i = 0; i < maxSeconds / Time.frameTime && !condition(); i++) Frame();
            return condition();
        }

        /// <summary>Builds objects as a scene does: Awake and OnEnable run after the whole build, once the inspector values are set.</summary>
        public static void Build(Action builder)
        {
            bool was = building;
            building = true;
            try { builder(); }
            finally { building = was; }
            if (!was) FlushAwake();
        }

        /// <summary>Drops every object, coroutine and scene, and restarts time; PlayerPrefs stay, as they do for the process.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); Errors.Clear();
            pendingScene = null; building = false;
            Time.time = Time.unscaledTime = Time.levelLoadTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
            Input.ResetAll();
            Physics.ResetAll();
            SceneManager.ResetActive();
        }

        static void FlushAwake()
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                        if (!mb.awoken && !mb.destroyed) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.m_Enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !building && c.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            void Walk(Transform t) { list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy)); foreach (var c in t.children.ToArray()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            if (building) return;
            foreach (var pair in before)
            {
                var go = pair.Key;
                bool now = go.activeInHierarchy;
                if (now == pair.Value || go.destroyed) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken) Activate(mb);
                        else if (mb.m_Enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.m_Enabled) Call(mb, "OnDisable");
                        StopAllCoroutines(mb);
                    }
                }
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            objects.ToArray().Where(go => !go.isPrefab && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = LiveBehaviours().Where(mb => !mb.started && mb.awoken && mb.m_Enabled && !mb.destroyed).ToList();
                if (todo.Count == 0) return;
                foreach (var mb in todo)
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc, Type argType = null)
        {
            var key = (type, name + (argType == null ? "" : "|" + argType.FullName), argc);
            if (methodCache.TryGetValue(key, out var mi)) return mi;
            mi = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != argc) continue;
                    if (argc == 1 && argType != null && !ps[0].ParameterType.IsAssignableFrom(argType)) continue;
                    if (argc == 1 && argType == null && ps[0].ParameterType.IsValueType) continue;
                    mi = m; break;
                }
            methodCache[key] = mi;
            return mi;
        }

        internal static void Call(MonoBehaviour mb, string name) => Invoke(mb, FindMethod(mb.GetType(), name, 0), null);
        internal static void Call(MonoBehaviour mb, string name, object arg) => Invoke(mb, FindMethod(mb.GetType(), name, 1, arg?.GetType()), new[] { arg });

        static void Invoke(MonoBehaviour mb, MethodInfo mi, object[] args)
        {
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Error(e.InnerException ?? e); }
        }

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            if (LogErrors) Console.Error.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>
        /// A message that no component receives is dropped silently. Unity's default
        /// RequireReceiver option logs an error in that case.
        /// </summary>
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                MethodInfo one = hasValue ? FindMethod(mb.GetType(), name, 1, value?.GetType()) : null;
                if (one != null) Invoke(mb, one, new[] { value });
                else Invoke(mb, FindMethod(mb.GetType(), name, 0), null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Error(new Exception("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"));
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastStep = Time.frameCount;
            co.wait = null;
            try
            {
                while (co.stack.Count > 0)
                {
                    var top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    var cur = top.Current;
                    if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.wait = cur;
                    if (cur is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                    else if (cur is WaitForSecondsRealtime wr) co.resumeAt = Time.unscaledTime + wr.seconds;
                    return;
                }
            }
            catch (Exception e) { Error(e); co.stack.Clear(); }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done || co.lastStep == Time.frameCount && !(endOfFrame && co.wait is WaitForEndOfFrame)) return false;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt - 1e-5f;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.unscaledTime >= co.resumeAt - 1e-5f;
                case Coroutine other: return !endOfFrame && other.done;
                // WaitForFixedUpdate falls here too, so such a coroutine resumes in the next
                // frame's Update phase. Unity resumes it right after the fixed update step.
                default: return !endOfFrame;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)mb && c.root == routine).ToArray()) { co.done = true; coroutines.Remove(co); }
        }
        internal static void StopCoroutine(MonoBehaviour mb, Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true; coroutines.Remove(routine);
        }
        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)mb).ToArray()) { co.done = true; coroutines.Remove(co); }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == (object)mb && i.method == method);
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-5f || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                Call(inv.mb, inv.method);
            }
        }

        // ---- Destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        static void ProcessDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (Time.time >= p.Value - 1e-5f) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = ActiveStates(go);
                foreach (var pair in all)
                    foreach (var mb in pair.Key.components.OfType<MonoBehaviour>().ToArray())
                        if (pair.Value && mb.awoken && mb.m_Enabled && !mb.destroyed) Call(mb, "OnDisable");
                foreach (var pair in all)
                    foreach (var mb in pair.Key.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                go.transform.m_Parent?.children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (var pair in all)
                {
                    pair.Key.destroyed = true;
                    foreach (var c in pair.Key.components) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
                    objects.Remove(pair.Key);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.m_Enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            StopAllCoroutines(mb);
            invokes.RemoveAll(i => i.mb == (object)mb);
        }

        // ---- lookups ----
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.isPrefab || !go.activeInHierarchy) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; if (type == typeof(GameObject)) continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static IEnumerable<T> Live<T>() where T : Component => FindObjects(typeof(T)).Cast<T>();

        // ---- scenes ----
        internal static void RequestScene(string name)
        {
            // Outside a frame the scene loads at once, within the call. Unity's LoadScene never
            // completes immediately and finishes in the following frame.
            if (inFrame) pendingScene = name; else DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            var builder = SceneManager.Builder(name);
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy && !go.isPrefab && !go.destroyed) DestroyNow(go);
            pendingDestroy.RemoveAll(p => p.Key.destroyed);
            SceneManager.SetActive(name);
            Time.levelLoadTime = Time.time;
            int first = objects.Count;
            Build(() =>
            {
                builder();
                // An inactive root object built by the scene becomes a prefab: it is skipped by
                // updates and lookups and survives later scene loads. In Unity, an inactive root
                // object in a scene still belongs to that scene and is unloaded with it.
                foreach (var go in objects.Skip(first))
                    if (go.transform.parent == null && !go.activeSelf) MarkPrefab(go);
            });
            SceneManager.Loaded(name);
        }

        static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform c in go.transform) MarkPrefab(c.gameObject);
        }

        /// <summary>Marks an inactive template as a prefab asset: it is not in the scene and outlives scene loads.</summary>
        public static GameObject Prefab(GameObject template)
        {
            template.SetActive(false);
            MarkPrefab(template);
            return template;
        }
    }
}

// Stand-in for the game engine's player loop: the scripts' lifecycle (Awake, OnEnable, Start,
// Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, found by name as the engine does),
// coroutines, Invoke, simulated time, Destroy at the end of the frame, Instantiate and scene
// loading from the layouts that the host registers. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<Scene> Loaded = new List<Scene>();
        internal static Scene DontDestroyScene = new Scene(0, "DontDestroyOnLoad");
        internal static Scene? ActiveScene;
        static int nextHandle = 1;
        static bool building;
        static Scene? buildingScene;
        static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        static readonly List<(Scene? scene, string name, LoadSceneMode mode, AsyncOperation op)> SceneRequests = new List<(Scene?, string, LoadSceneMode, AsyncOperation)>();
        static readonly List<(Object obj, float at)> DestroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<Invocation> Invocations = new List<Invocation>();
        static List<Action> nextFrame = new List<Action>();
        internal static readonly List<WWW> Requests = new List<WWW>();

        /// <summary>Raised once at the end of every frame, after all Updates and coroutines.</summary>
        public static event Action FrameEnd;

        /// <summary>The host registers the layout of each scene under its name.</summary>
        public static void RegisterScene(string name, Action builder) => Builders[name] = builder;

        public static bool HasLayout(string name) => Builders.ContainsKey(name);

        /// <summary>Builds objects outside any scene (prefabs, Resources): their scripts run only in their copies.</summary>
        public static T BuildAsset<T>(Func<T> builder)
        {
            var (wasBuilding, wasScene) = (building, buildingScene);
            building = true;
            buildingScene = null;
            try { return builder(); }
            finally { (building, buildingScene) = (wasBuilding, wasScene); }
        }

        public static void NextFrame(Action a) => nextFrame.Add(a);

        /// <summary>True while something asked for is on its way: a web request, a scene load or a callback.</summary>
        public static bool Pending => Requests.Count > 0 || SceneRequests.Count > 0 || nextFrame.Count > 0 || Input.HasQueued;

        internal static Scene? SceneForNewObject() => building ? buildingScene : ActiveScene;

        internal static bool IsLive(GameObject go)
        {
            if (go == null || go.destroyed) return false;
            var s = go.transform.root.gameObject.sceneValue;
            return s.HasValue && (s.Value.handle == 0 || Loaded.Contains(s.Value));
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in All.ToArray())
                if (IsLive(go)) yield return go;
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
            => LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        internal static void Register(GameObject go) => All.Add(go);

        // ---- calls by name ----
        static readonly Dictionary<(Type, string, int), MethodInfo> MethodCache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int argc)
        {
            if (MethodCache.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return MethodCache[(type, name, argc)] = m;
        }

        /// <summary>Calls a method by name as the engine does (private ones too); null when it has none.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(target.GetType(), name, 0) : null);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                // Only Start and OnCollisionEnter become coroutines here when they return
                // IEnumerator; other messages' enumerators are dropped, although Unity also runs
                // messages such as OnTriggerEnter as coroutines.
                if (result is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name == "OnCollisionEnter")) StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message by name to every active, enabled script of the loaded scenes.</summary>
        public static void SendToAll(string method, params object[] args)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, method, args);
        }

        // ---- lifecycle ----
        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void Refresh(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed) return;
            bool on = mb.isActiveAndEnabled;
            if (on == mb.onEnabledState) return;
            mb.onEnabledState = on;
            // A Start still owed runs in a frame before the next command, as a frame runs before the next touch.
            if (on && !mb.started) NextFrame(() => { });
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        static MonoBehaviour[] Subtree(GameObject go) => go.GetComponentsInChildren<MonoBehaviour>(true);

        internal static void ActiveChanged(GameObject go)
        {
            if (building || !IsLive(go)) return;
            var list = Subtree(go);
            foreach (var mb in list) Wake(mb);
            foreach (var mb in list) Refresh(mb);
            foreach (var mb in list)
                if (!mb.gameObject.activeInHierarchy) StopCoroutines(mb);
        }

        internal static void EnabledChanged(Behaviour b, bool was)
        {
            if (b is MonoBehaviour mb && !building && IsLive(mb.gameObject)) Refresh(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !building && IsLive(c.gameObject))
            {
                Wake(mb);
                Refresh(mb);
            }
        }

        static void WakeAll(IEnumerable<GameObject> roots)
        {
            var list = roots.SelectMany(Subtree).ToArray();
            foreach (var mb in list) Wake(mb);
            foreach (var mb in list) Refresh(mb);
        }

        // ---- the frame ----
        public static void Step()
        {
            Requests.RemoveAll(r => r.isDone);
            Input.Advance();
            var actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in actions) a();

            foreach (var mb in LiveBehaviours())
                if (mb.isActiveAndEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }

            Physics.Step();
            // FixedUpdate runs exactly once per frame here and after Physics.Step; Unity runs it
            // zero or more times per frame to keep up with its fixed timestep and simulates
            // physics after it.
            ForEachActive("FixedUpdate");
            ForEachActive("Update");
            RunCoroutines();
            RunInvocations();
            ForEachActive("LateUpdate");
            FrameEnd?.Invoke();
            LoadScenes();
            RunDestroys();
            Time.frameCount++;
            // Unscaled time moves by the fixed step each frame here, where Unity follows real
            // time.
            Time.unscaledTime += Time.fixedStep;
            Time.time += Time.deltaTime;
        }

        static void ForEachActive(string method)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, method);
        }

        /// <summary>Runs frames until nothing asked for is pending; waits in real time for web answers.</summary>
        public static void RunUntilIdle(int maxFrames = 100000)
        {
            Step();
            for (int i = 0; i < maxFrames && Pending; i++) RunFrameWaitingForRequests();
        }

        /// <summary>Runs frames for the given span of game time (and for any answer still pending).</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) RunFrameWaitingForRequests();
            RunUntilIdle();
        }

        static void RunFrameWaitingForRequests()
        {
            var wait = DateTime.UtcNow.AddSeconds(30);
            while (Requests.Count > 0 && Requests.All(r => !r.isDone) && DateTime.UtcNow < wait) Thread.Sleep(2);
            Step();
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Advance(co);
            if (!co.done) Coroutines.Add(co);
            // One that waits for the next frame is owed it before the next command (a click's "yield return null"
            // resumes in the frame after the one that handles the click).
            if (!co.done && co.wait == null) NextFrame(() => NextFrame(() => { }));
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                co.wait = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                if (co.wait is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-4f;
                case Coroutine other: return other.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                // WaitForEndOfFrame falls into this case and resumes in the next frame after
                // Update, while Unity resumes it at the end of the same frame.
                default: return Time.frameCount >= co.resumeFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in Coroutines.Where(c => ReferenceEquals(c.owner, owner))) co.done = true;
        }

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at, repeat;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay, float repeat)
            => Invocations.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method)
            => Invocations.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));

        static void RunInvocations()
        {
            foreach (var inv in Invocations.ToArray())
            {
                if (inv.target.destroyed) { Invocations.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-4f) continue;
                if (inv.repeat > 0) inv.at += inv.repeat;
                else Invocations.Remove(inv);
                Call(inv.target, inv.method);
            }
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) DestroyQueue.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var item in DestroyQueue.ToArray())
            {
                if (Time.time + 1e-4f < item.at) continue;
                DestroyQueue.Remove(item);
                DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var mb in Subtree(go))
                {
                    if (mb.onEnabledState) { mb.onEnabledState = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                }
                foreach (var t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    All.Remove(t.gameObject);
                }
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabledState) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Instantiate ----
        static readonly MethodInfo Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false, Action<GameObject> place = null)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy;
            var wasBuilding = building;
            building = true;
            try
            {
                copy = CopyTree(source, map);
                foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
            }
            finally { building = wasBuilding; }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.sceneValue = null;
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
                if (worldPositionStays)
                {
                    var t = source.transform;
                    copy.transform.position = t.position;
                    copy.transform.rotation = t.rotation;
                }
            }
            else copy.sceneValue = building ? buildingScene : ActiveScene;
            place?.Invoke(copy);
            if (!building && IsLive(copy)) WakeAll(new[] { copy });
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, (Scene?)null) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue, hideFlags = source.hideFlags };
            Register(go);
            map[source] = go;
            foreach (var c in source.components)
            {
                // The copy is a shallow memberwise clone that keeps every field, private and
                // non-serialized ones included, and Remap then copies only arrays and generic
                // lists. Unity clones by serialization, so non-serialized fields start fresh and
                // nested serializable objects are deep-copied.
                var cc = (Component)Clone.Invoke(c, null);
                cc.gameObjectValue = go;
                if (cc is Behaviour b) b.awoken = b.started = b.onEnabledState = false;
                go.components.Add(cc);
                map[c] = cc;
            }
            var t = go.transform;
            t.parentValue = null;
            t.children = new List<Transform>();
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                if (type == typeof(Transform)) break;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v == null || f.FieldType.IsValueType || v is string) continue;
                    f.SetValue(c, RemapValue(v, map));
                }
            }
        }

        internal static object RemapValue(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Events.UnityEventBase e) return e.CopyFor(x => RemapValue(x, map));
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) != null) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(item == null ? null : RemapValue(item, map));
                return copy;
            }
            return v;
        }

        // ---- scenes ----
        internal static AsyncOperation RequestScene(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            SceneRequests.Add((null, name, mode, op));
            return op;
        }

        internal static AsyncOperation RequestUnload(Scene scene)
        {
            var op = new AsyncOperation();
            SceneRequests.Add((scene, scene.name, LoadSceneMode.Additive, op));
            return op;
        }

        static void LoadScenes()
        {
            while (SceneRequests.Count > 0)
            {
                var (unload, name, mode, op) = SceneRequests[0];
                SceneRequests.RemoveAt(0);
                if (unload.HasValue) Unload(unload.Value);
                else LoadNow(name, mode);
                op.isDone = true;
            }
        }

        static void Unload(Scene scene)
        {
            foreach (var go in All.Where(g => g.transform.parentValue == null && g.sceneValue.HasValue && g.sceneValue.Value.Equals(scene)).ToArray())
                DestroyNow(go);
            Loaded.Remove(scene);
            if (ActiveScene.HasValue && ActiveScene.Value.Equals(scene)) ActiveScene = Loaded.LastOrDefault();
        }

        /// <summary>Loads a scene at once from its registered layout (the host's start and the tests use it).</summary>
        public static void LoadNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in Loaded.ToArray()) Unload(s);
            var scene = new Scene(nextHandle++, name);
            Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || ActiveScene == null) ActiveScene = scene;
            if (Builders.TryGetValue(name, out var builder))
            {
                var (wasBuilding, wasScene) = (building, buildingScene);
                building = true;
                buildingScene = scene;
                try { builder(); }
                finally { (building, buildingScene) = (wasBuilding, wasScene); }
            }
            else Debug.Log("Scene '" + name + "' has no layout here: it loads as an empty scene.");
            WakeAll(All.Where(g => g.transform.parentValue == null && g.sceneValue.HasValue && g.sceneValue.Value.Equals(scene)).ToArray());
        }

        /// <summary>Clears every scene, object, queue and saved setting kept in memory (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in All.ToArray()) DestroyNow(go);
            All.Clear();
            Loaded.Clear();
            ActiveScene = null;
            SceneRequests.Clear();
            DestroyQueue.Clear();
            Coroutines.Clear();
            Invocations.Clear();
            nextFrame.Clear();
            Requests.Clear();
            FrameEnd = null;
            Input.Reset();
            Time.timeScale = 1;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 here, while Unity reports intermediate values while loading.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long in game time, so deltaTime is constant here, unlike
        /// Unity's measured frame time.
        /// </summary>
        internal const float fixedStep = 1f / 30f;
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime => fixedStep * timeScale;
        /// <summary>
        /// Scaled by timeScale in this stub; in Unity fixedDeltaTime is a setting of its own that
        /// timeScale does not change.
        /// </summary>
        public static float fixedDeltaTime => fixedStep * timeScale;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Where the scripts' log lines go; the host sends them to standard error.</summary>
        public static Action<string> Sink = line => Console.Error.WriteLine(line);

        public static void Log(object message) => Sink?.Invoke(message?.ToString());
        public static void LogWarning(object message) => Sink?.Invoke("Warning: " + message);
        public static void LogError(object message) => Sink?.Invoke("Error: " + message);
        public static void LogException(Exception ex) => Sink?.Invoke("Exception: " + ex);
    }
}

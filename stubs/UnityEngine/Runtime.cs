// Stand-in for the Unity engine's player loop (headless): messages, coroutines, invokes, destroy, scene switching, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Runtime
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>What the game prints for a person (scene changes, urls, quit).</summary>
        public static TextWriter Output = Console.Out;
        /// <summary>Engine log: Debug.Log and exceptions thrown by scripts.</summary>
        public static TextWriter Log = Console.Error;
        /// <summary>Builds a scene's objects; the Player sets it. False: no such scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Answers Resources.Load for prefab paths; the Player sets it.</summary>
        public static Func<string, Object> PrefabProvider;
        public static bool CreatingAssets;
        public static bool QuitRequested;
        public static string ActiveScene = string.Empty;
        public static int ExceptionCount;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static int loading;
        static string pendingScene;
        static float fixedTime;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        public static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToArray(); }

        internal static void Register(GameObject go) { live.Add(go); }

        public static bool Matches(GameObject go, string name)
        {
            if (!name.Contains("/")) return go.name == name;
            string path = PathOf(go);
            return name.StartsWith("/") ? path == name.Substring(1) : path == name || path.EndsWith("/" + name);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        public static void BeginLoad() { loading++; }
        public static void EndLoad()
        {
            if (--loading > 0) return;
            var list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var c in list) AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (loading > 0) pendingAwake.Add(c);
            else AwakeAndEnable(c);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (go.isAsset || now == wasActive) return;
            if (loading > 0) { if (now) pendingAwake.AddRange(Subtree(go).SelectMany(g => g.components)); return; }
            foreach (var g in Subtree(go).ToArray())
                foreach (var c in g.components.ToArray())
                {
                    if (now) AwakeAndEnable(c);
                    else if (c is MonoBehaviour mb)
                    {
                        if (mb.enabledValue && mb.awoken) Message(mb, "OnDisable");
                        StopCoroutines(mb, x => true);
                    }
                }
        }

        internal static void ParentChanged(GameObject go, bool wasActive) { ActiveChanged(go, wasActive); }

        // the objects under go (itself included) that are active in the hierarchy, or all of them when go is inactive
        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf)
                    foreach (var g in Subtree(t.gameObject)) yield return g;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue) AwakeAndEnable(mb);
            else if (mb.awoken) Message(mb, "OnDisable");
        }

        // ---- reflection messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            methods[(type, name)] = found = list.ToArray();
            return found;
        }

        public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Length > 0; }

        internal static object Message(MonoBehaviour mb, string name) { return Call(mb, name, null, true); }

        public static object Call(MonoBehaviour mb, string name, object value, bool quiet)
        {
            var ms = Find(mb.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? ms.FirstOrDefault();
            if (m == null)
            {
                if (!quiet) Log.WriteLine("no method " + name + " on " + mb.GetType().Name);
                return null;
            }
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, mb.GetType().Name + "." + name); return null; }
        }

        public static void Report(Exception e, string where)
        {
            ExceptionCount++;
            Log.WriteLine("exception in " + where + ": " + e);
        }

        static void Broadcast(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && Find(mb.GetType(), name).Length > 0) Message(mb, name);
        }

        // ---- the frame ----
        public static void Frame()
        {
            MainThread.RunPending();
            Time.BeginFrame();
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Message(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            MouseMessages();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        // ---- OnMouse* messages: the collider under the pointer (3D first, then 2D), as Unity finds it: the cameras
        // from the highest depth down (the main camera first among equals), the first camera that sees one wins ----
        static GameObject mouseTarget;

        static GameObject UnderPointer()
        {
            var main = Camera.main;
            foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth).ThenBy(c => c == main ? 0 : 1))
            {
                int mask = Physics.DefaultRaycastLayers & cam.cullingMask & cam.eventMask;
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, float.PositiveInfinity, mask)) return hit.collider.gameObject;
                var c2 = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition), mask);
                if (c2 != null) return c2.gameObject;
            }
            return null;
        }

        static void SendMouse(GameObject go, string name)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled && Has(mb, name)) Message(mb, name);
        }

        /// <summary>
        /// Only the left button's OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton are
        /// sent in this stub; Unity also sends OnMouseEnter, OnMouseOver and OnMouseExit as the
        /// pointer moves over colliders, and those never arrive here.
        /// </summary>
        static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0)) { mouseTarget = UnderPointer(); SendMouse(mouseTarget, "OnMouseDown"); }
            else if (Input.GetMouseButton(0)) SendMouse(mouseTarget, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                var target = mouseTarget;
                mouseTarget = null;
                SendMouse(target, "OnMouseUp");
                if (UnderPointer() == target) SendMouse(target, "OnMouseUpAsButton");
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // ---- scenes ----
        public static void RequestScene(string name) { pendingScene = name; }

        public static bool LoadSceneNow(string name)
        {
            if (SceneBuilder == null) return false;
            foreach (var go in live.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            destroys.RemoveAll(d => d.Key.destroyed);
            live.RemoveAll(g => g.destroyed);
            ActiveScene = name;
            Time.LevelLoaded();
            Output.WriteLine("scene: " + name);
            BeginLoad();
            bool ok;
            try { ok = SceneBuilder(name); }
            finally { EndLoad(); }
            if (!ok) Log.WriteLine("Scene '" + name + "' couldn't be loaded: it is not in the scene table");
            return ok;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.Value <= Time.time + 1e-5f).ToArray();
            destroys.RemoveAll(d => d.Value <= Time.time + 1e-5f);
            foreach (var d in due) DestroyNow(d.Key);
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole game object, unlike Unity, which refuses
        /// to destroy a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
            live.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && !c.gameObject.isAsset)
            {
                if (mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                if (mb.awoken) Message(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        public static void Quit()
        {
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed) Message(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationPause", paused, true);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Log.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; c.stack.Clear(); coroutines.Remove(c); }

        static void Step(Coroutine c)
        {
            c.wait = null; c.resumeAt = -1; c.resumeFrame = -1; c.endOfFrame = false; c.realtime = false;
            while (!c.done)
            {
                if (c.stack.Count == 0) { Finish(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e, c.owner.GetType().Name + " coroutine"); Finish(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                switch (y)
                {
                    case Coroutine other: c.wait = other; return;
                    case AsyncOperation op: c.wait = op; return;
                    case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: c.resumeAt = Time.realtimeSinceStartup + w.waitTime; c.realtime = true; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.resumeFrame = Time.frameCount + 1; return;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                bool ready;
                if (endOfFrame) ready = c.endOfFrame;
                else if (c.endOfFrame) ready = false;
                else if (c.wait is Coroutine w) ready = w.done;
                else if (c.wait is AsyncOperation op) ready = op.isDone;
                else if (c.resumeAt >= 0) ready = (c.realtime ? Time.realtimeSinceStartup : Time.time) >= c.resumeAt - 1e-5f;
                else ready = Time.frameCount >= c.resumeFrame;
                if (ready) Step(c);
            }
        }

        // ---- invokes ----
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-5f) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.method, null, false);
            }
        }

        // ---- Instantiate ----
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An Object that is neither a GameObject nor a Component is copied shallowly in
                // this stub, so its lists, arrays and other reference fields stay shared with the
                // original, unlike Unity, which copies the serialized fields into the clone.
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var added = new List<Component>();
            bool assets = CreatingAssets;
            CreatingAssets = false;
            BeginLoad();
            GameObject root;
            try
            {
                root = CloneTree(src, map, added);
                root.name = src.name + "(Clone)";
                foreach (var c in added) RemapFields(c, map, 0);
                if (parent != null)
                {
                    Vector3 p = src.transform.position; Quaternion r = src.transform.rotation;
                    root.transform.parentValue = parent;
                    parent.children.Add(root.transform);
                    if (worldStays) { root.transform.position = p; root.transform.rotation = r; }
                }
                if (at != null) { root.transform.position = at.Item1; root.transform.rotation = at.Item2; }
                foreach (var g in Subtree(root).ToArray()) pendingAwake.AddRange(g.components);
            }
            finally { CreatingAssets = assets; EndLoad(); }
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> added)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            CopyTransform(src.transform, go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)memberwiseClone.Invoke(c, null);
                n.NewId();
                n.gameObjectValue = go;
                if (n is MonoBehaviour mb) { mb.awoken = false; mb.started = false; behaviours.Add(mb); }
                go.components.Add(n);
                map[c] = n;
                added.Add(n);
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map, added);
                cg.transform.parentValue = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax; b.pivot = a.pivot; b.sizeDelta = a.sizeDelta;
            }
        }

        static bool EngineBase(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour); }

        static void RemapFields(object target, Dictionary<Object, Object> map, int depth)
        {
            for (var t = target.GetType(); t != null && t != typeof(object) && !EngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType == typeof(string) || f.IsLiteral) continue;
                    object v = f.GetValue(target);
                    object n = Remap(v, map, depth);
                    if (!ReferenceEquals(v, n)) f.SetValue(target, n);
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Delegate d:
                    Delegate result = null;
                    foreach (var part in d.GetInvocationList())
                    {
                        var target = part.Target is Object to && map.TryGetValue(to, out var nt) ? nt : part.Target;
                        var nd = ReferenceEquals(target, part.Target) || part.Method.IsStatic ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method);
                        result = Delegate.Combine(result, nd);
                    }
                    return result;
                case Array a when !a.GetType().GetElementType().IsPrimitive:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map, depth), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) nl.Add(Remap(x, map, depth));
                    return nl;
                default:
                    var type = v.GetType();
                    if (depth < 4 && type.IsClass && (type.IsSerializable || type.Assembly == typeof(Object).Assembly) && !(v is IEnumerable) && !(v is Type))
                    {
                        var copy = memberwiseClone.Invoke(v, null);
                        RemapFields(copy, map, depth + 1);
                        return copy;
                    }
                    return v;
            }
        }

        /// <summary>Forgets every object and timer: a fresh engine for the next start in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in live)
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            live.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); pendingAwake.Clear();
            loading = 0; pendingScene = null; fixedTime = 0; QuitRequested = false; ActiveScene = string.Empty;
            Time.Reset();
            Physics.Reset();
        }
    }

    /// <summary>
    /// The game's main thread as a task scheduler: task continuations that scripts attach (`ContinueWith`, `await`)
    /// while running on it are queued here and run at the start of the next frame, as Unity's main loop would see them.
    /// </summary>
    public sealed class MainThread : TaskScheduler
    {
        public static readonly MainThread Scheduler = new MainThread();
        readonly Queue<Task> queue = new Queue<Task>();

        protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }
        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

        /// <summary>Runs the queued continuations, including those they queue in turn.</summary>
        public static void RunPending()
        {
            while (true)
            {
                Task t;
                lock (Scheduler.queue) { if (Scheduler.queue.Count == 0) return; t = Scheduler.queue.Dequeue(); }
                Scheduler.TryExecuteTask(t);
            }
        }

        /// <summary>Runs work as the main thread: scripts' continuations come back to this thread.</summary>
        public static T Run<T>(Func<T> work)
        {
            var main = Task.Factory.StartNew(work, System.Threading.CancellationToken.None, TaskCreationOptions.None, Scheduler);
            while (!main.IsCompleted) { RunPending(); if (!main.IsCompleted) System.Threading.Thread.Sleep(1); }
            return main.Result;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame, realtime;
        internal object wait;
        internal float resumeAt = -1;
        internal int resumeFrame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// WaitForFixedUpdate gets no case of its own in Step, so a coroutine that yields it resumes on
    /// the next frame as after a null yield, unlike Unity, which resumes it after the next
    /// FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until - 1e-5f) return true;
                until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports fractional
        /// progress while an operation loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}

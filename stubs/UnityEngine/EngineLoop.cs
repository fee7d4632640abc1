// Stand-in for the game engine's player loop (frames, life cycle, messages, destroy queue), driven by the host: only what the game's scripts and the host call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const int FramesPerSecond = 60;

        // Every GameObject not destroyed yet (assets too), in creation order.
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, bool), (MethodInfo, int)> methods = new Dictionary<(Type, string, bool), (MethodInfo, int)>();
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static readonly TaskFactory factory = new TaskFactory(scheduler);
        static int building;
        static double fixedTime;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        public static void Step() => Run(Frame);

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * FramesPerSecond); i < n; i++) Step();
        }

        public static void Do(Action action) => Run(() => Guard(action));

        public static void Reset() => Run(() =>
        {
            for (int i = 0; i < 100 && Roots().Any(); i++)
                foreach (GameObject root in Roots()) DestroyNow(root);
            destroyQueue.Clear();
            invokes.Clear();
            Coroutines.Clear();
            Animator.Clear();
            Physics2D.Clear();
            SceneManager.Clear();
            GUI.labels.Clear();
            Time.Reset();
            Random.Reseed();
            fixedTime = 0;
        });

        // Every live object (active or not), parents before children.
        public static IEnumerable<GameObject> Objects => Roots().SelectMany(GameObject.Tree).ToList();

        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        static List<GameObject> Roots() => all.Where(g => g.transform.parent is null && g.IsLive).ToList();

        internal static void Register(GameObject go) => all.Add(go);

        static void Run(Action action)
        {
            Task task = factory.StartNew(action);
            scheduler.Pump();
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        static void Frame()
        {
            Time.BeginFrame();

            foreach (MonoBehaviour m in Behaviours())
                if (m.awoken && !m.started && m.isEnabled && m.go.IsLive && m.go.activeInHierarchy)
                {
                    m.started = true;
                    if (Call(m, "Start") is System.Collections.IEnumerator routine) m.StartCoroutine(routine);
                }

            fixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            // LateUpdate is never called in this stub; Unity calls it on every enabled behaviour
            // after Update, coroutines and animation.
            Each("Update");
            Coroutines.Tick();
            TickInvokes();
            Animator.Tick();
            GUI.labels.Clear();
            // OnGUI runs once per frame here, where Unity calls it at least twice a frame, for the
            // layout and repaint events, and again for each input event.
            Each("OnGUI");

            DestroyDue();
            SceneManager.LoadPending();
            DestroyDue();    // what the new scene's Awake destroyed goes before its Start, as in the engine
        }

        static List<MonoBehaviour> Behaviours() => Active<MonoBehaviour>();

        // The components of type T on live active objects, parents first.
        internal static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject root in all)
                if (root.transform.parentT is null && root.active && root.IsLive) Collect(root, list);
            return list;
        }

        static void Collect<T>(GameObject go, List<T> list) where T : Component
        {
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.children)
                if (child.go.active) Collect(child.go, list);
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && m.isEnabled && !m.destroyed && m.go.activeInHierarchy)
                    Call(m, method);
        }

        // --- Life cycle ---

        internal static void Added(Component c)
        {
            if (c is Behaviour b && building == 0 && c.go.IsLive && c.go.activeInHierarchy) Wake(b);
        }

        // Awake once, then OnEnable when enabled.
        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.isEnabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        static void Activate(GameObject root)
        {
            if (building > 0) return;
            foreach (GameObject g in GameObject.Tree(root))
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    if (!b.destroyed && g.activeInHierarchy) Wake(b);
        }

        static void Deactivate(GameObject root)
        {
            foreach (GameObject g in GameObject.Tree(root))
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b is MonoBehaviour m) Coroutines.StopAll(m);
                }
        }

        // A new object (Instantiate) starts its life: at once, or after the scene builder.
        internal static void Started(GameObject root)
        {
            if (root.IsLive && root.activeInHierarchy) Activate(root);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.IsLive) return;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        internal static void ParentChanged(GameObject go, bool was, bool wasLive)
        {
            bool before = was && wasLive, now = go.activeInHierarchy && go.IsLive;
            if (!before && now) Activate(go);
            else if (before && !now) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.go.IsLive || !b.go.activeInHierarchy) return;
            if (b.isEnabled && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
            else if (!b.isEnabled && b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
        }

        // Runs a scene builder: Awake and OnEnable wait until it returns, then run in creation order.
        internal static void Build(Action build)
        {
            for (int i = 0; i < 100 && Roots().Any(g => !g.kept); i++)
                foreach (GameObject root in Roots().Where(g => !g.kept)) DestroyNow(root);
            building++;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building--; }
            foreach (GameObject g in all.ToList())
                if (g.IsLive && g.activeInHierarchy)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                        if (!b.destroyed && g.activeInHierarchy) Wake(b);
        }

        // --- Destroy ---

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.go;
            // Unity also logs an error when asked to destroy an asset; this stub returns silently.
            if (go != null && !go.IsLive) return; // assets are not destroyed
            destroyQueue.Add((obj, Time.now + delay));
        }

        static void DestroyDue()
        {
            for (int i = 0; i < 100; i++)
            {
                var due = destroyQueue.Where(d => d.due <= Time.now + 1e-6).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.due <= Time.now + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = GameObject.Tree(go);
                Deactivate(go);
                foreach (GameObject g in tree)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                        if (b.awoken) Call(b, "OnDestroy");
                go.transform.Attach(null);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    all.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b is MonoBehaviour m) Coroutines.StopAll(m);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // --- Invoke, InvokeRepeating (scaled time) ---

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + delay, rate = rate });

        static void TickInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                for (int n = 0; n < 100 && i.due <= Time.now + 1e-6 && invokes.Contains(i); n++)
                {
                    // A disabled owner's call is skipped, and a one-shot invoke is dropped with
                    // it, where Unity still invokes methods on a disabled MonoBehaviour.
                    if (i.owner.isEnabled && !i.owner.destroyed && i.owner.go.activeInHierarchy) Call(i.owner, i.method);
                    if (i.rate > 0) i.due += i.rate;
                    else invokes.Remove(i);
                }
                if (i.owner.destroyed) invokes.Remove(i);
            }
        }

        // --- Messages, found by name (public or private, on the class or a base class) ---

        internal static void SendMessage(GameObject go, string method, object arg, bool hasArg)
        {
            // A message that no component answers passes silently; Unity's SendMessage by default
            // logs an error that it has no receiver.
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                Call(m, method, arg, hasArg);
        }

        internal static object Call(Component c, string method, object arg = null, bool hasArg = false)
        {
            var (info, parameters) = Find(c.GetType(), method, hasArg);
            if (info == null) return null;
            try
            {
                return info.Invoke(c, parameters == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        static (MethodInfo, int) Find(Type type, string method, bool hasArg)
        {
            if (methods.TryGetValue((type, method, hasArg), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo info = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags).Where(m => m.Name == method && m.GetParameters().Length <= 1).ToList();
                info = candidates.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[(type, method, hasArg)] = (info, info?.GetParameters().Length ?? 0);
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            string frame = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            // Logs an error with only the first stack frame, where Unity's Debug.LogException logs
            // the exception itself with its full trace.
            Debug.LogError("Exception: " + e.GetType().Name + ": " + e.Message + " " + frame);
        }

        // Runs tasks only on the thread that pumps it, in order, so that continuations come back to the loop.
        sealed class LoopScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            Thread thread;

            public override int MaximumConcurrencyLevel => 1;

            protected override void QueueTask(Task task) => queue.Enqueue(task);

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
                Thread.CurrentThread == thread && TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();

            public void Pump()
            {
                thread = Thread.CurrentThread;
                SynchronizationContext previous = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
                try { while (queue.TryDequeue(out Task task)) TryExecuteTask(task); }
                finally { SynchronizationContext.SetSynchronizationContext(previous); }
            }
        }

        // The engine's main-thread context: what is posted to it runs on the loop.
        static readonly LoopContext context = new LoopContext();

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => factory.StartNew(() => d(state));
        }
    }
}

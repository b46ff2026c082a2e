// Stand-in for UnityEngine (frame loop): EngineHost, Time, coroutines, Invoke, Input, 2D triggers and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Func<string, Object> resourceProvider;
        public static Action<string> sceneBuilder;
        public static Dictionary<string, string> urlRewrites = new Dictionary<string, string>();
        public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static string activeScene = "", pendingScene;
        internal static bool inFrame, atEnd;
        static Vector3? pendingTap;
        static GameObject pendingClick;
        static (GameObject target, Vector2 delta) pendingDrag;
        static string pendingGui;
        const float Step = 1f / 60f;

        public static void Reset(string dataDir, int seed)
        {
            World.Clear();
            Time.Reset();
            Input.Clear();
            Physics2DSim.contacts.Clear();
            EventSystem.current = null;
            EventSystem.selected = null;
            activeScene = ""; pendingScene = null; pendingTap = null; pendingClick = null; pendingDrag = default;
            inFrame = atEnd = false;
            Application.persistent = dataDir;
            Directory.CreateDirectory(dataDir);
            PlayerPrefs.Load();
            Resources.Clear();
            Random.InitState(seed);
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1;
            Application.targetFrameRate = -1;
            Application.runInBackground = false;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public static void LoadScene(string name)
        {
            foreach (var r in World.roots.ToArray()) if (!r.go.dontDestroy) World.DestroyNow(r.go);
            activeScene = name;
            // like Unity's scene load: the objects are all made first, then they wake up
            World.suspend++;
            try { sceneBuilder?.Invoke(name); }
            finally { World.suspend--; }
            World.SyncAll();
        }

        public static void Frame()
        {
            inFrame = true; atEnd = false;
            Time.Advance(Step);
            Input.Begin(pendingTap);
            pendingTap = null;
            var click = pendingClick;
            pendingClick = null;
            var drag = pendingDrag;
            pendingDrag = default;
            EventSystem.selected = click;

            foreach (var b in World.behaviours.ToArray())
                if (!b.destroyed && b.onState && !b.started) { b.started = true; Lifecycle.Call(b, "Start", null); }

            Time.fixedAccum += Time.deltaTime;
            while (Time.fixedAccum >= Time.fixedDeltaTime - 1e-7)
            {
                Time.fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Each("FixedUpdate"); } finally { Time.inFixed = false; }
            }
            if (click != null) EventSystem.Dispatch(click, true);
            if (drag.target != null) EventSystem.Drag(drag.target, drag.delta, true);
            RunInvokes();
            Each("Update");
            Coroutines.Tick();
            Each("LateUpdate");
            GUI.pressed = pendingGui;
            GUI.hit = false;
            pendingGui = null;
            try { Each("OnGUI"); } finally { GUI.pressed = null; }
            Physics2DSim.Step();

            atEnd = true;
            Coroutines.EndOfFrame();
            foreach (var d in World.pendingDestroy.ToArray())
                if (Time.timeD >= d.due - 1e-6) { World.pendingDestroy.Remove(d); World.DestroyNow(d.obj); }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
            Input.End();
            EventSystem.selected = null;
            inFrame = false;
        }

        static void Each(string method)
        {
            foreach (var b in World.behaviours.ToArray())
                if (!b.destroyed && b.onState && b.started && Lifecycle.Has(b, method)) Lifecycle.Call(b, method, null);
        }

        static void RunInvokes()
        {
            foreach (var inv in World.invokes.ToArray())
            {
                if (!World.invokes.Contains(inv) || Time.timeD < inv.due - 1e-6) continue;
                if (inv.rate > 0) inv.due += inv.rate; else World.invokes.Remove(inv);
                if (!inv.owner.destroyed) Lifecycle.Call(inv.owner, inv.method, null);
            }
        }

        public static void Wait(float seconds)
        {
            double target = Time.timeD + seconds;
            while (Time.timeD < target - 1e-6) Frame();
        }

        public static void Tap(Vector3 screenPos) { pendingTap = screenPos; }
        // the immediate-mode GUI button with this label is pressed in a frame's OnGUI; false if no button has it
        public static bool PressGUI(string label)
        {
            pendingGui = label;
            Frame();
            return GUI.hit;
        }

        public static bool Click(GameObject target)
        {
            pendingClick = target;
            return EventSystem.Dispatch(target, false);
        }

        // a drag of the object by delta screen pixels, in the next frame
        public static bool Drag(GameObject target, Vector2 delta)
        {
            pendingDrag = (target, delta);
            return EventSystem.Drag(target, delta, false);
        }

        public static void Quit()
        {
            Send("OnApplicationQuit", null);
            World.DestroyTrees(World.roots.Select(r => r.go).ToArray());
            PlayerPrefs.Save();
        }
        public static void Pause(bool paused) { Send("OnApplicationPause", new object[] { paused }); if (paused) PlayerPrefs.Save(); }
        public static void Focus(bool focused) => Send("OnApplicationFocus", new object[] { focused });
        static void Send(string method, object[] args)
        {
            foreach (var b in World.behaviours.ToArray())
                if (!b.destroyed && b.awoken && Lifecycle.Has(b, method)) Lifecycle.Call(b, method, args);
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD, fixedAccum;
        internal static bool inFixed;
        static float dt;
        internal static void Reset() { timeD = unscaledD = fixedAccum = 0; dt = 0; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1; inFixed = false; }
        /// <summary>
        /// Each frame adds the same step passed in by the host, so deltaTime and unscaledDeltaTime
        /// never change from frame to frame. In Unity they follow the real time that passed between
        /// frames.
        /// </summary>
        internal static void Advance(float step) { frameCount++; unscaledDeltaTime = step; dt = step * timeScale; timeD += dt; unscaledD += step; }
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        /// <summary>
        /// This only counts the summed frame steps and stands still between frames. In Unity it
        /// reads the real clock and keeps running even when no frame is drawn.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledD;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, eof;
        internal int readyFrame, eofFrame;
        internal double readyTime = -1;
        internal Func<bool> until;
        internal Coroutine waitingOn, inner;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal bool Ready => !done && waitingOn == null && !eof && Time.frameCount >= readyFrame
            && (readyTime < 0 || Time.timeD >= readyTime - 1e-6) && (until == null || until());

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            Coroutines.all.Remove(this);
            inner?.Stop();
        }

        void Finish()
        {
            Stop();
            foreach (var w in waiters.ToArray()) if (!w.done && w.waitingOn == this) { w.waitingOn = null; w.inner = null; w.Step(); }
        }

        // runs the routine up to its next yield and notes what it waits for
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!more) { Finish(); return; }
                if (done) return;
                readyTime = -1; until = null; eof = false; readyFrame = Time.frameCount + 1;
                switch (routine.Current)
                {
                    case WaitForSeconds w: readyTime = Time.timeD + w.seconds; return;
                    case WaitForEndOfFrame _: eof = true; eofFrame = EngineHost.inFrame && !EngineHost.atEnd ? Time.frameCount : Time.frameCount + 1; return;
                    case CustomYieldInstruction c: until = () => !c.keepWaiting; return;
                    case AsyncOperation op: until = () => op.isDone; return;
                    case Coroutine c:
                        if (c.done) continue;
                        waitingOn = c; c.waiters.Add(this); return;
                    case IEnumerator e:
                        var child = new Coroutine { owner = owner, routine = e };
                        owner.coroutines.Add(child); Coroutines.all.Add(child);
                        inner = child; waitingOn = child; child.waiters.Add(this);
                        child.Step();
                        if (child.done) { waitingOn = null; inner = null; continue; }
                        return;
                    default: return;
                }
            }
        }
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            owner.coroutines.Add(c);
            all.Add(c);
            c.Step();
            return c;
        }

        internal static void Tick() { foreach (var c in all.ToArray()) if (c.Ready) c.Step(); }
        internal static void EndOfFrame()
        {
            foreach (var c in all.ToArray())
                if (!c.done && c.eof && c.eofFrame <= Time.frameCount) { c.eof = false; c.Step(); }
        }
    }

    /// <summary>
    /// Began is the only phase, so no touch is ever reported as moving, stationary, ended or
    /// cancelled, unlike Unity's TouchPhase, which also has Moved, Stationary, Ended and Canceled.
    /// </summary>
    public enum TouchPhase { Began }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static bool down;
        /// <summary>
        /// The pointer position changes only on a tap or a Point call and otherwise keeps its last
        /// value. Unity tracks the real mouse every frame.
        /// </summary>
        static Vector3 mouse;
        static Touch[] touchList = new Touch[0];
        internal static void Clear() { down = false; mouse = Vector3.zero; touchList = new Touch[0]; }
        internal static void Begin(Vector3? tap)
        {
            if (tap == null) return;
            down = true;
            mouse = tap.Value;
            touchList = new[] { new Touch { fingerId = 0, position = tap.Value, phase = TouchPhase.Began, tapCount = 1 } };
        }
        internal static void End() { down = false; touchList = new Touch[0]; }
        internal static void Point(Vector3 pos) { mouse = pos; }

        /// <summary>
        /// Only button 0 can report a press, and only in the frame of a tap. In Unity every mouse
        /// button reports its own real presses.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static Vector3 mousePosition => mouse;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        // a phone has no keyboard: no key is ever pressed
        public static bool GetKeyDown(string name) => false;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
    }
    public sealed class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
    public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
    /// <summary>
    /// Nothing here moves the object or applies gravity, so a non-kinematic body stays where its
    /// transform puts it. In Unity a dynamic Rigidbody2D is moved by the physics simulation.
    /// </summary>
    public sealed class Rigidbody2D : Component { public bool isKinematic { get; set; } }

    // 2D triggers: colliders (one of them a trigger, one of them on a Rigidbody2D) that begin to overlap tell the scripts on both objects
    static class Physics2DSim
    {
        internal static Dictionary<(int, int), (Collider2D, Collider2D)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        struct Shape { public bool circle; public Vector2 c, ax, ay, half; public float r; }

        static Shape Of(Collider2D col)
        {
            var t = col.transform;
            var s = t.lossyScale;
            var sh = new Shape { c = t.TransformPoint(col.offset) };
            if (col is CircleCollider2D cc) { sh.circle = true; sh.r = cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
            else
            {
                var bc = (BoxCollider2D)col;
                var rot = t.rotation;
                sh.ax = ((Vector2)(rot * Vector3.right)).normalized;
                sh.ay = ((Vector2)(rot * Vector3.up)).normalized;
                sh.half = new Vector2(bc.size.x * Math.Abs(s.x) / 2, bc.size.y * Math.Abs(s.y) / 2);
            }
            return sh;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.circle && b.circle) return (a.c - b.c).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
            if (a.circle) return BoxCircle(b, a);
            if (b.circle) return BoxCircle(a, b);
            foreach (var n in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                float ra = Math.Abs(a.half.x * Vector2.Dot(a.ax, n)) + Math.Abs(a.half.y * Vector2.Dot(a.ay, n));
                float rb = Math.Abs(b.half.x * Vector2.Dot(b.ax, n)) + Math.Abs(b.half.y * Vector2.Dot(b.ay, n));
                if (Math.Abs(Vector2.Dot(b.c - a.c, n)) >= ra + rb) return false;
            }
            return true;
        }

        static bool BoxCircle(Shape box, Shape c)
        {
            var d = c.c - box.c;
            float x = Mathf.Clamp(Vector2.Dot(d, box.ax), -box.half.x, box.half.x), y = Mathf.Clamp(Vector2.Dot(d, box.ay), -box.half.y, box.half.y);
            return (c.c - (box.c + box.ax * x + box.ay * y)).sqrMagnitude < c.r * c.r;
        }

        /// <summary>
        /// Overlap is tested once per frame, and only the entering and leaving of trigger pairs is
        /// reported. OnTriggerStay2D and the collision messages for solid colliders are never sent.
        /// Unity sends all of them and steps physics at the fixed rate.
        /// </summary>
        internal static void Step()
        {
            var cols = World.colliders.Where(c => !c.destroyed && c.enabledF && c.go.activeInHierarchy).ToList();
            var shapes = cols.Select(Of).ToList();
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.go == b.go || !(a.isTrigger || b.isTrigger) || (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) || !Overlap(shapes[i], shapes[j])) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now[key] = (a, b);
                    if (!contacts.ContainsKey(key)) enters.Add((a, b));
                }
            var exits = contacts.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            contacts = now;
            foreach (var (a, b) in enters) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
            foreach (var (a, b) in exits) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
        }

        static void Send(Collider2D self, string method, Collider2D other)
        {
            if (self.destroyed || self.go.destroyed) return;
            foreach (var mb in self.go.comps.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && Lifecycle.Method(mb.GetType(), method, 1) != null) Lifecycle.Call(mb, method, new object[] { other });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string n;
        public string name => n;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { n = EngineHost.activeScene };
        // the new scene is made at the end of the frame
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
    }
}

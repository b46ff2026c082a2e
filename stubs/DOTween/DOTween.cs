// Stand-in for DOTween (DG.Tweening): tweens, sequences and eases driven by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, OutCirc, InBack, OutBack, OutBounce }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { }
    public interface IDOTweenInit { }

    public static class DOTween
    {
        sealed class InitResult : IDOTweenInit { }
        // Hidden object whose Update advances the tweens; rebuilt when the world was reset.
        internal sealed class Driver : MonoBehaviour { void Update() { Tick(); } }

        static readonly List<Tween> tweens = new List<Tween>();
        static Driver driver;

        /// <summary>
        /// The arguments are ignored and nothing is set up here; in DOTween they set recycling,
        /// safe mode and log behaviour.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            return new InitResult();
        }

        /// <summary>
        /// Empty here; in DOTween it sets the starting capacity of its tweener and sequence pools.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tw<float>(null, getter, setter, endValue, duration, Tw.Lf);
        }

        // Tweens only the alpha of a colour; r, g, b stay as they are at each step.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tw<float>(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, Tw.Lf);
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Driver>();
            }
            t.born = Time.time;
            tweens.Add(t);
        }

        // Tweens made during this frame wait for the next one.
        static void Tick()
        {
            float dt = Time.deltaTime;
            for (int i = 0, n = tweens.Count; i < n && i < tweens.Count; i++)
            {
                Tween t = tweens[i];
                if (t.killed || t.parent != null || !t.playing || t.born == Time.time) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                try { t.Step(dt); }
                catch (Exception e) { t.killed = true; Debug.Log("DOTween: tween killed by an error: " + e); }
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        internal static int KillTarget(object target, bool complete)
        {
            List<Tween> hit = tweens.FindAll(t => !t.killed && t.parent == null && ReferenceEquals(t.target, target));
            foreach (Tween t in hit) t.DoKill(complete);
            return hit.Count;
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored here: the wait runs on Time.deltaTime, which follows
        /// Time.timeScale, while in DOTween true makes the delay run on unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay);
            s.onComplete = callback;
            return s;
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal float duration, delay, pos, born;   // pos: time played over all loops, delay excluded
        internal int loops = 1;                      // -1: forever
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool autoKill = true, playing = true, backwards, killed, started, complete;
        internal TweenCallback onComplete;

        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool TargetGone { get { UnityEngine.Object o = target as UnityEngine.Object; return target != null && o == null; } }
        internal int LoopOf(float p) { return duration <= 0 ? 0 : p >= Full ? loops - 1 : (int)Math.Floor(p / duration); }
        internal float LoopPos(float p) { return duration <= 0 ? 0 : p >= Full ? duration : p - LoopOf(p) * duration; }

        // Moves to p (time over all loops) and shows it; OnComplete when the end is reached going forward.
        internal void Goto(float p)
        {
            float old = pos;
            pos = p;
            Render(old, p);
            if (p < Full) complete = false;
            else if (!complete) { complete = true; if (onComplete != null) onComplete(); }
        }

        internal abstract void Render(float from, float to);

        internal void Step(float dt)
        {
            if (!backwards && delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            Goto(Math.Clamp(pos + (backwards ? -dt : dt), 0, Full));
            if (killed) return;
            if (complete && !backwards) { if (autoKill) killed = true; else playing = false; }
            else if (backwards && pos <= 0) playing = false;
        }

        internal void DoKill(bool finish)
        {
            if (killed || parent != null) return;
            if (finish && loops >= 0 && !TargetGone) Goto(Full);
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Startup();
        internal abstract void Apply(float k);

        internal override void Render(float from, float to)
        {
            if (!started) { if (to < from) return; started = true; Startup(); }
            float t = duration <= 0 ? 1 : LoopPos(to) / duration;
            Apply(curve != null ? curve.Evaluate(t) : Eases.Eval(ease, t));
        }
    }

    // A tweener of any value: start read when it starts, value = lerp(start, end, eased time).
    internal sealed class Tw<T> : Tweener
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal Tw(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override void Startup() { start = get(); }
        internal override void Apply(float k) { set(lerp(start, end, k)); }
    }

    internal static class Tw
    {
        internal static float Lf(float a, float b, float k) { return a + (b - a) * k; }
        internal static Vector2 L2(Vector2 a, Vector2 b, float k) { return new Vector2(Lf(a.x, b.x, k), Lf(a.y, b.y, k)); }
        internal static Vector3 L3(Vector3 a, Vector3 b, float k) { return new Vector3(Lf(a.x, b.x, k), Lf(a.y, b.y, k), Lf(a.z, b.z, k)); }
        internal static Color LC(Color a, Color b, float k) { return new Color(Lf(a.r, b.r, k), Lf(a.g, b.g, k), Lf(a.b, b.b, k), Lf(a.a, b.a, k)); }
    }

    // A timeline of tweens and callbacks; nested tweens are owned by it and follow its time.
    public sealed class Sequence : Tween
    {
        internal sealed class Item { public float at; public Tween t; public TweenCallback cb; }
        internal readonly List<Item> items = new List<Item>();

        internal Sequence() { DOTween.Add(this); }

        internal Sequence Put(float at, Tween t, TweenCallback cb)
        {
            if (t != null)
            {
                if (t.parent != null || t.killed || t == this) return this;
                t.parent = this;
                at += t.delay;
                t.delay = 0;
                if (t.loops < 0) t.loops = 1;
                duration = Math.Max(duration, at + t.Full);
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, new Item { at = at, t = t, cb = cb });
            return this;
        }

        internal void Prepend(float interval)
        {
            foreach (Item it in items) it.at += interval;
            duration += interval;
        }

        internal override void Render(float from, float to)
        {
            started = true;
            if (duration <= 0) { Cycle(0, 0, true); return; }
            bool fw = to >= from;
            int lf = LoopOf(from), lt = LoopOf(to);
            float pf = LoopPos(from), pt = LoopPos(to);
            while (lf != lt && !killed)
            {   // a loop boundary: play to the loop's end, then rewind to its start (or the reverse going backwards)
                if (fw) { Cycle(pf, duration, true); Cycle(duration, 0, false); lf++; pf = 0; }
                else { Cycle(pf, 0, false); Cycle(0, duration, false); lf--; pf = duration; }
            }
            if (!killed && pt != pf) Cycle(pf, pt, fw);
        }

        // Moves the nested tweens whose span meets [a, b]; callbacks fire when passed going forward.
        void Cycle(float a, float b, bool fire)
        {
            if (b >= a)
            {
                for (int i = 0; i < items.Count && !killed; i++)
                {
                    Item it = items[i];
                    if (it.cb != null) { if (fire && (it.at > a || (it.at == 0 && a == 0)) && it.at <= b) it.cb(); }
                    else if (it.at <= b && it.at + it.t.Full >= a && !it.t.TargetGone) it.t.Goto(Math.Clamp(b - it.at, 0, it.t.Full));
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && !killed; i--)
                {
                    Item it = items[i];
                    if (it.t != null && it.t.started && it.at <= a && it.at + it.t.Full >= b && !it.t.TargetGone)
                        it.t.Goto(Math.Clamp(b - it.at, 0, it.t.Full));
                }
            }
        }
    }

    internal static class Eases
    {
        internal static float Eval(Ease e, float t)
        {
            const float s = 1.70158f;
            float u = t - 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return u * u * u + 1;
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - u * u));
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return u * u * ((s + 1) * u + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - u * u;   // OutQuad, DOTween's default
            }
        }
    }
}

// Stand-in for DOTween (DG.Tweening): the shortcut, settings and control extension methods that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float R(float v, bool snap) { return snap ? (float)Math.Round(v) : v; }
        static Vector3 R(Vector3 v, bool snap) { return snap ? new Vector3(R(v.x, true), R(v.y, true), R(v.z, true)) : v; }

        internal static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snap)
        {
            return new Tw<float>(target, get, x => set(R(x, snap)), end, duration, Tw.Lf);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tw<Vector3>(t, () => t.position, v => t.position = R(v, snapping), endValue, duration, Tw.L3);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tw<Vector3>(t, () => t.localPosition, v => t.localPosition = R(v, snapping), endValue, duration, Tw.L3);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tw<Vector3>(t, () => t.localScale, v => t.localScale = v, endValue, duration, Tw.L3);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // World rotation as euler angles; Fast takes the short way round on each axis.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = Tw.L3;
            if (mode == RotateMode.Fast)
                lerp = (a, b, k) => Tw.L3(a, new Vector3(a.x + Wrap(b.x - a.x), a.y + Wrap(b.y - a.y), a.z + Wrap(b.z - a.z)), k);
            return new Tw<Vector3>(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, lerp);
        }

        static float Wrap(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d <= -180 ? d + 360 : d;
        }

        // Turns by a relative amount, adding each step's change, so it mixes with other rotations.
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 done = new Vector3(0, 0, 0);
            return new Tw<Vector3>(t, () => new Vector3(0, 0, 0), v =>
            {
                t.Rotate(new Vector3(v.x - done.x, v.y - done.y, v.z - done.z));
                done = v;
            }, byValue, duration, Tw.L3);
        }

        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored in this stub, while DOTween uses
        /// resolution to sample curved paths and gizmoColor to draw the path in the editor.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] pts = (Vector3[])path.Clone();
            return new Tw<Vector3>(t, () => t.position, v => t.position = v, pts[pts.Length - 1], duration,
                (a, b, k) => PathAt(a, pts, pathType, k));
        }

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] pts = (Vector3[])path.Clone();
            return new Tw<Vector3>(t, () => t.localPosition, v => t.localPosition = v, pts[pts.Length - 1], duration,
                (a, b, k) => PathAt(a, pts, pathType, k));
        }

        // Point at fraction k of the path start → pts (by length), straight or Catmull-Rom between points.
        static Vector3 PathAt(Vector3 start, Vector3[] pts, PathType type, float k)
        {
            int n = pts.Length;
            Func<int, Vector3> P = i => i <= 0 ? start : pts[Math.Min(i, n) - 1];
            float[] len = new float[n];
            float total = 0;
            for (int i = 0; i < n; i++)
            {
                Vector3 a = P(i), b = P(i + 1);
                len[i] = (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
                total += len[i];
            }
            float d = k * total;
            int s = 0;
            while (s < n - 1 && d > len[s]) { d -= len[s]; s++; }
            float u = len[s] > 0 ? d / len[s] : 1;
            Vector3 p0 = P(s - 1), p1 = P(s), p2 = P(s + 1), p3 = P(s + 2);
            if (type == PathType.Linear) return Tw.L3(p1, p2, u);
            return new Vector3(CR(p0.x, p1.x, p2.x, p3.x, u), CR(p0.y, p1.y, p2.y, p3.y, u), CR(p0.z, p1.z, p2.z, p3.z, u));
        }

        static float CR(float p0, float p1, float p2, float p3, float u)
        {
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u * u + (3 * p1 - p0 - 3 * p2 + p3) * u * u * u);
        }

        // Kills the running tweens whose target is this object; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tw<Vector2>(t, () => t.anchoredPosition,
                v => t.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v, endValue, duration, Tw.L2);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.F(t, () => t.anchoredPosition.y, y => { Vector2 p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; },
                endValue, duration, snapping);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return new Tw<Color>(g, () => g.color, c => g.color = c, endValue, duration, Tw.LC);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return ShortcutExtensions.F(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration, false);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.parent == null) t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; t.curve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) t.curve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.parent == null) t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { return s.Put(s.duration, t, null); }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Put(atPosition, t, null); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.Put(s.duration, null, callback); }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Prepend(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end first (OnComplete fires).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed) t.playing = true;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && !t.killed) { t.backwards = false; t.playing = true; }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null && !t.killed) { t.backwards = true; t.playing = true; }
        }

        // Back to the start (the tweened values too), paused.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            // includeDelay is ignored in this stub; in DOTween it decides whether the delay is
            // rewound as well.
            if (t != null && !t.killed && t.parent == null) { if (t.pos > 0) t.Goto(0); t.backwards = false; t.playing = false; }
        }
    }
}

// Stand-in for DOTween (DG.Tweening, tween library): tweens run linearly on the engine's frames, with the settings, shortcuts and driver the game uses.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Any ease is accepted; every tween runs linear.
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// A tween: starts (reads its start value, applies relative/speed-based) on its first update,
    /// then writes its value every frame until its loops end, it is killed or its target is destroyed.
    /// </summary>
    public class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget, relative, speedBased, ignoreTimeScale, started, done;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;

        internal virtual void Startup()
        {
        }

        internal virtual void Apply(float t)
        {
        }

        internal virtual float Length()
        {
            return 0;
        }

        internal void Step(float dt)
        {
            if (done)
            {
                return;
            }
            if (hasTarget && target == null)
            {
                done = true;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (speedBased)
                {
                    duration = duration > 0 ? Length() / duration : 0;
                }
            }
            elapsed += dt;
            if (duration <= 0 || (loops > 0 && elapsed >= duration * loops))
            {
                Complete();
                return;
            }
            if (loops < 0)
            {
                elapsed %= 2 * duration;
            }
            int loop = (int)(elapsed / duration);
            float t = (elapsed - loop * duration) / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
        }

        internal void Complete()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(duration > 0 && loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            done = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
    }

    sealed class VectorTween : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        Vector3 start, end, given;
        internal bool snapping, angles;

        internal VectorTween(Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            this.get = get;
            this.set = set;
            this.end = end;
            given = end;
        }

        static float Wrap(float d)
        {
            return d - 360f * MathF.Floor((d + 180f) / 360f);
        }

        internal override void Startup()
        {
            start = get();
            if (relative)
            {
                end = start + end;
            }
            else if (angles)
            {
                end = start + new Vector3(Wrap(end.x - start.x), Wrap(end.y - start.y), Wrap(end.z - start.z));
            }
        }

        internal override float Length()
        {
            return (end - start).magnitude;
        }

        internal override void Apply(float t)
        {
            // Fast rotation turns the short way but ends on the angles asked for.
            Vector3 v = t >= 1 && angles ? given : start + (end - start) * t;
            set(snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v);
        }
    }

    sealed class ColorTween : Tweener
    {
        readonly Material mat;
        Color start, end;

        internal ColorTween(Material mat, Color end)
        {
            this.mat = mat;
            this.end = end;
        }

        internal override void Startup()
        {
            start = mat.color;
            if (relative)
            {
                end = new Color(start.r + end.r, start.g + end.g, start.b + end.b, start.a + end.a);
            }
        }

        internal override void Apply(float t)
        {
            mat.color = new Color(start.r + (end.r - start.r) * t, start.g + (end.g - start.g) * t,
                start.b + (end.b - start.b) * t, start.a + (end.a - start.a) * t);
        }
    }

    /// <summary>
    /// Runs from the start value through the waypoints: at constant speed along the path, or
    /// (byTime, used by shakes) one equal slice of time per point.
    /// </summary>
    sealed class PathTween : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3[] waypoints;
        readonly bool byTime;
        Vector3[] pts;
        float[] dist;

        internal PathTween(Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints, bool byTime)
        {
            this.get = get;
            this.set = set;
            this.waypoints = waypoints;
            this.byTime = byTime;
        }

        internal override void Startup()
        {
            pts = new Vector3[waypoints.Length + 1];
            dist = new float[pts.Length];
            pts[0] = get();
            for (int i = 1; i < pts.Length; i++)
            {
                pts[i] = relative ? pts[0] + waypoints[i - 1] : waypoints[i - 1];
                dist[i] = dist[i - 1] + (byTime ? 1 : (pts[i] - pts[i - 1]).magnitude);
            }
        }

        internal override float Length()
        {
            return byTime ? 0 : dist[dist.Length - 1];
        }

        internal override void Apply(float t)
        {
            float d = t * dist[dist.Length - 1];
            int i = 1;
            while (i < pts.Length - 1 && dist[i] < d)
            {
                i++;
            }
            if (i >= pts.Length)
            {
                set(pts[0]);
                return;
            }
            float seg = dist[i] - dist[i - 1];
            float f = seg > 0 ? Math.Clamp((d - dist[i - 1]) / seg, 0, 1) : 1;
            set(pts[i - 1] + (pts[i] - pts[i - 1]) * f);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static T Add<T>(T t, UnityEngine.Object target, float duration) where T : Tween
        {
            if (driver == null)
            {
                // No driver (first use, or the engine was shut down): nothing left can run.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            t.target = target;
            t.hasTarget = !ReferenceEquals(target, null);
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// Nothing pauses tweens here, so every live tween is already playing: none is started.
        /// </summary>
        public static int PlayAll()
        {
            return 0;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.done && ReferenceEquals(t.target, target))
                {
                    if (complete && t.loops > 0)
                    {
                        t.Complete();
                    }
                    t.done = true;
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            Exception error = null;
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    t.Step(t.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    error = error ?? e;
                    t.done = true;
                }
            }
            tweens.RemoveAll(t => t.done);
            if (error != null)
            {
                // A failing tween or callback stops only itself; the first error reaches the engine's log.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Tween { ignoreTimeScale = ignoreTimeScale, onComplete = callback }, null, delay);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new VectorTween(() => target.position, v => target.position = v, endValue) { snapping = snapping }, target, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new VectorTween(() => target.localPosition, v => target.localPosition = v, endValue) { snapping = snapping }, target, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new VectorTween(() => new Vector3(0, target.localPosition.y, 0), v =>
            {
                Vector3 p = target.localPosition;
                p.y = v.y;
                target.localPosition = p;
            }, new Vector3(0, endValue, 0)) { snapping = snapping }, target, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new VectorTween(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue) { angles = mode == RotateMode.Fast }, target, duration);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so the path is always
            // straight segments between the points. DOTween would curve a CatmullRom or
            // CubicBezier path.
            return DOTween.Add(new PathTween(() => target.position, v => target.position = v, (Vector3[])path.Clone(), false), target, duration);
        }

        /// <summary>
        /// The fixed seed gives every run of the game the same series of shake offsets. DOTween
        /// draws them from the engine's random generator, so its shakes differ between runs.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(1);

        /// <summary>
        /// Shakes the local position around where it starts, about vibrato times a second, the
        /// offsets shrinking to nothing when fadeOut; it ends where it started.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored. Each offset takes a fully random direction and
            // is never rounded, whereas DOTween uses randomness to limit how far each new
            // direction turns.
            int n = Math.Max(2, (int)MathF.Round(vibrato * duration));
            Vector3[] offsets = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 d = new Vector3((float)shakeRandom.NextDouble() * 2 - 1, (float)shakeRandom.NextDouble() * 2 - 1, (float)shakeRandom.NextDouble() * 2 - 1);
                float m = d.magnitude;
                offsets[i] = m > 0.0001f ? d * (strength * (fadeOut ? 1 - (float)i / (n - 1) : 1) / m) : new Vector3(strength, 0, 0);
            }
            return DOTween.Add(new PathTween(() => target.localPosition, v => target.localPosition = v, offsets, true) { relative = true }, target, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Add(new ColorTween(target, endValue), target, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// The ease is dropped. DOTween itself eases every tween, with OutQuad unless another ease
        /// is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// loops: -1 repeats forever; 0 counts as 1.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (!t.started)
            {
                t.relative = isRelative;
            }
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started)
            {
                t.speedBased = isSpeedBased;
            }
            return t;
        }
    }
}

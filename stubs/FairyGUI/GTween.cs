// Stand-in for FairyGUI (UI library): GTween, GTweener, TweenValue, EaseType — tweens and delayed calls on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void GTweenCallback();
    public delegate void GTweenCallback1(GTweener tweener);

    /// <summary>
    /// Only two eases exist here. FairyGUI's EaseType offers many more.
    /// </summary>
    public enum EaseType { Linear, QuadOut }

    public class TweenValue
    {
        public float x, y, z;

        public Vector3 vec3 => new Vector3(x, y, z);

        internal void Set(float xv, float yv, float zv)
        {
            x = xv;
            y = yv;
            z = zv;
        }
    }

    public static class GTween
    {
        static readonly List<GTweener> active = new List<GTweener>();

        public static GTweener DelayedCall(float delay) => Add(new GTweener(delay, Vector3.zero, Vector3.zero));

        public static GTweener To(float startValue, float endValue, float duration) =>
            Add(new GTweener(duration, new Vector3(startValue, 0, 0), new Vector3(endValue, 0, 0)));

        public static GTweener To(Vector3 startValue, Vector3 endValue, float duration) =>
            Add(new GTweener(duration, startValue, endValue));

        static GTweener Add(GTweener t)
        {
            active.Add(t);
            return t;
        }

        // Once a frame (from the Stage's driver); a tween starts moving on the frame after it was made.
        internal static void Update()
        {
            foreach (var t in active.ToArray())
                if (!t.killed && t.startFrame != Time.frameCount) t.Advance(Time.deltaTime);
            active.RemoveAll(t => t.killed);
        }
    }

    public class GTweener
    {
        readonly float duration;
        readonly Vector3 start, end;
        float elapsed, timeScale = 1;
        EaseType ease = EaseType.QuadOut;
        GTweenCallback onComplete0;
        GTweenCallback1 onComplete1, onUpdate;
        object _target;
        internal readonly int startFrame = Time.frameCount;
        internal bool killed;
        internal Action<GTweener> apply;

        internal GTweener(float duration, Vector3 start, Vector3 end)
        {
            this.duration = duration;
            this.start = start;
            this.end = end;
            value.Set(start.x, start.y, start.z);
        }

        public TweenValue value { get; } = new TweenValue();

        public GTweener OnComplete(GTweenCallback callback)
        {
            onComplete0 = callback;
            return this;
        }

        public GTweener OnComplete(GTweenCallback1 callback)
        {
            onComplete1 = callback;
            return this;
        }

        public GTweener OnUpdate(GTweenCallback1 callback)
        {
            onUpdate = callback;
            return this;
        }

        public GTweener SetEase(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public GTweener SetTarget(object target)
        {
            _target = target;
            return this;
        }

        internal GTweener SetTimeScale(float scale)
        {
            timeScale = scale;
            return this;
        }

        internal void Kill()
        {
            killed = true;
        }

        internal void Advance(float dt)
        {
            if (_target is GObject g && g.isDisposed)
            {
                killed = true;
                return;
            }
            elapsed += dt * timeScale;
            bool done = elapsed >= duration - 1e-4f;
            float t = done || duration <= 0 ? 1 : elapsed / duration;
            if (ease == EaseType.QuadOut) t = t * (2 - t);
            var v = start + (end - start) * t;
            value.Set(v.x, v.y, v.z);
            if (done) killed = true;
            Call(() => apply?.Invoke(this));
            Call(() => onUpdate?.Invoke(this));
            if (!done) return;
            Call(() => onComplete0?.Invoke());
            Call(() => onComplete1?.Invoke(this));
        }

        // A failing callback is logged, as Unity logs a failing Update, and the other tweens go on.
        static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }
}

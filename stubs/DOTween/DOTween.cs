// Stand-in for DOTween (not the real library): float and Vector3 tweens run by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCirc
    }

    public static class DOTween
    {
        private static readonly List<Tweener> running = new List<Tweener>();

        static DOTween()
        {
            EngineLoop.Tick += Update;
            EngineLoop.Resetting += Clear;
        }

        // Nothing to set up: the stand-in has no pooling, safe mode or logging options.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(new Tweener(duration, () => from = getter(),
                e => setter(e >= 1f ? endValue : from + (endValue - from) * e)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return Add(new Tweener(duration, () => from = getter(),
                e => setter(e >= 1f ? endValue : from + (endValue - from) * e)));
        }

        // Killed tweens stop where they are and never run OnComplete, unless complete is true:
        // then each first jumps to its end value and runs its OnComplete.
        public static void KillAll(bool complete = false)
        {
            Tweener[] killed = running.ToArray();
            running.Clear();
            if (complete)
            {
                foreach (Tweener tween in killed)
                {
                    tween.Advance(float.MaxValue);
                    tween.Complete();
                }
            }
        }

        // Kills every tween; the stand-in keeps no other state to reset.
        public static void Clear()
        {
            KillAll();
        }

        private static Tweener Add(Tweener tween)
        {
            running.Add(tween);
            return tween;
        }

        private static void Update()
        {
            float step = Time.deltaTime;
            // A copy, since setters and callbacks may start or kill tweens.
            foreach (Tweener tween in running.ToArray())
            {
                if (!running.Contains(tween))
                {
                    continue; // killed earlier in this update
                }
                // Remove fails if the setter killed the tween, which then does not complete.
                if (tween.Advance(step) && running.Remove(tween))
                {
                    tween.Complete();
                }
            }
        }
    }

    public sealed class Tweener
    {
        private readonly float duration;
        private readonly Action readStart;    // reads the start value from the getter
        private readonly Action<float> apply; // sets the value for an eased fraction
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;
        private float elapsed;
        private bool started;

        internal Tweener(float duration, Action readStart, Action<float> apply)
        {
            this.duration = duration;
            this.readStart = readStart;
            this.apply = apply;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Moves the tween on by one frame step; returns true once it has reached the end value.
        internal bool Advance(float step)
        {
            if (!started)
            {
                // As in DOTween, the start value is read on the tween's first update.
                readStart();
                started = true;
            }
            elapsed += step;
            float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            apply(t >= 1f ? 1f : Evaluate(ease, t));
            return t >= 1f;
        }

        internal void Complete()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (float)((1 - Math.Sqrt(1 - 4.0 * t * t)) / 2)
                        : (float)((Math.Sqrt(1 - Math.Pow(2 - 2.0 * t, 2)) + 1) / 2);
                default: // OutQuad
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}

// Stand-in for DOTween (DG.Tweening), not DOTween's code: the tweens the game starts, driven by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A running tween: waits its delay, then moves its value from what it is at that moment to the end value over the
    /// duration, then calls OnComplete. Runs on scaled time unless SetUpdate(true).
    /// </summary>
    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();

        internal bool isIndependentUpdate;
        internal float delay;
        internal TweenCallback onComplete;

        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private bool started;
        private float elapsed;

        static Tween()
        {
            Host.FrameUpdated += UpdateAll;
            Host.Resetting += running.Clear;
        }

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            running.Add(this);
        }

        private static void UpdateAll(float scaledDeltaTime, float unscaledDeltaTime)
        {
            // A copy: callbacks may start new tweens, which begin moving on the next frame.
            foreach (Tween tween in running.ToArray())
            {
                if (tween.target == null)
                {
                    running.Remove(tween);
                }
                else if (tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : scaledDeltaTime))
                {
                    running.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }

        /// <summary>Advances by dt; true once the end value is reached.</summary>
        private bool Step(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return false;
                }
                dt = -delay;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            apply(t);
            return t >= 1f;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
            : base(target, duration, begin, apply)
        {
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration, () => from = target.localScale, t => target.localScale = Vector3.Lerp(from, to, t));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            Color from = endValue;
            return new Tweener(target, duration, () => from = target.color, t => target.color = Color.Lerp(from, endValue, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

// Stand-in for the DOTween plug-in (DG.Tweening): tweens and sequences stepped in game time by a hidden
// persistent object; a tween captures its start value when it starts, eases to the end value, then runs OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, OutQuint, OutExpo, OutBounce }

    public enum RotateMode { Fast }

    public enum ScrambleMode { None, Numerals }

    public enum PathType { CatmullRom }

    public enum PathMode { Sidescroller2D }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float delay, duration, time;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal bool started, done, killed, sequenced;

        // Puts the tween at t seconds after it was made (delay included); true once it has ended.
        internal bool Goto(float t)
        {
            time = t;
            if (done)
                return true;
            if (t < delay)
                return false;
            if (!started)
            {
                started = true;
                Begin();
                if (onStart != null)
                    onStart();
            }
            float p = t - delay >= duration ? 1f : (t - delay) / duration;
            Apply(p >= 1f ? 1f : Eased(p));
            if (p < 1f)
                return false;
            done = true;
            if (onComplete != null)
                onComplete();
            return true;
        }

        internal virtual void Begin() { }

        internal abstract void Apply(float p);

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return p * (2f - p);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - p, 5);
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * p);
                case Ease.OutBounce:
                    if (p < 1f / 2.75f) return 7.5625f * p * p;
                    if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return p;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;

        internal override void Begin() { begin(); }

        internal override void Apply(float p) { apply(p); }
    }

    public sealed class Sequence : Tween
    {
        internal List<Tween> items = new List<Tween>();
        internal List<float> starts = new List<float>();

        internal Sequence() { ease = Ease.Linear; }

        internal override void Apply(float p)
        {
            float t = p >= 1f ? float.MaxValue : p * duration;
            for (int i = 0; i < items.Count; i++)
                if (t >= starts[i])
                    items[i].Goto(t - starts[i]);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenRunner.Add(new Sequence());
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            return TweenRunner.Add(new Tweener { target = target, duration = duration, begin = begin, apply = apply });
        }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in TweenRunner.tweens.ToArray())
            {
                if (t.killed || t.sequenced || !ReferenceEquals(t.target, target))
                    continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            t.sequenced = true;
            s.starts.Add(s.duration);
            s.items.Add(t);
            s.duration += t.delay + t.duration;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end values and run OnComplete before the tween goes.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed)
                return;
            if (complete)
                t.Goto(float.MaxValue);
            t.killed = true;
        }
    }

    // The hidden object whose Update steps every running tween by Time.deltaTime; tweens made during a step
    // start on the next frame, and a tween whose target was destroyed is dropped without its callbacks.
    internal class TweenRunner : MonoBehaviour
    {
        internal static List<Tween> tweens = new List<Tween>();
        static TweenRunner instance;

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.sequenced)
                    continue;
                if (!ReferenceEquals(t.target, null) && t.target == null)
                    t.killed = true;
                else if (t.Goto(t.time + dt))
                    t.killed = true;
            }
            tweens.RemoveAll(t => t.killed || t.sequenced);
        }
    }
}

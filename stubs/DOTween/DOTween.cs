// Stand-in for DOTween (DG.Tweening): a small working replacement. Transform.DORotate and DOMoveX
// start tweens that run over their duration on the engine's frame loop (stepped at the end of each
// frame by Time.deltaTime, eased OutQuad by default, as DOTween does); a tween whose target is
// destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        public bool IsActive() => DOTween.Running.Contains(this);
        public bool IsComplete() => elapsed >= duration;

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween SetEase(Ease value) { ease = value; return this; }

        public void Kill(bool complete = false)
        {
            if (!DOTween.Running.Remove(this)) return;
            if (complete) Finish();
        }

        public void Complete() => Kill(true);

        /// <summary>Sets the tweened value at eased progress e (0 to 1).</summary>
        internal abstract void Apply(float e);

        internal void Finish()
        {
            elapsed = duration;
            if (target) Apply(1);
            onComplete?.Invoke();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        internal override void Apply(float e) => apply(e);
    }

    /// <summary>Runs the tweens: each frame end advances them by Time.deltaTime.</summary>
    public static class DOTween
    {
        internal static readonly List<Tween> Running = new List<Tween>();

        internal static Tweener Start(Tweener t)
        {
            Running.Add(t);
            // Subscribed afresh each time, so a reset engine (which drops its handlers) still steps tweens.
            Engine.FrameEnd -= Step;
            Engine.FrameEnd += Step;
            return t;
        }

        public static int KillAll(bool complete = false)
        {
            var all = Running.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }

        static void Step()
        {
            foreach (var t in Running.ToArray())
            {
                if (!Running.Contains(t)) continue;
                if (!t.target) { Running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed >= t.duration)
                {
                    Running.Remove(t);
                    t.Finish();
                }
                else t.Apply(Tween.Evaluate(t.ease, t.elapsed / t.duration));
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Turns the transform's world rotation to endValue (Euler degrees).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = target.rotation;
            Vector3 fromEuler = target.eulerAngles;
            Quaternion to = Quaternion.Euler(endValue);
            return DOTween.Start(new Tweener(target, duration, e =>
            {
                switch (mode)
                {
                    case RotateMode.FastBeyond360: target.rotation = Quaternion.Euler(fromEuler + (endValue - fromEuler) * e); break;
                    case RotateMode.WorldAxisAdd: target.rotation = Quaternion.Euler(endValue * e) * from; break;
                    case RotateMode.LocalAxisAdd: target.rotation = from * Quaternion.Euler(endValue * e); break;
                    default: target.rotation = Quaternion.Slerp(from, to, e); break;
                }
            }));
        }

        /// <summary>Moves the transform's world x to endValue.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.position.x;
            return DOTween.Start(new Tweener(target, duration, e =>
            {
                float x = from + (endValue - from) * e;
                if (snapping) x = (float)Math.Round(x);
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }));
        }
    }
}

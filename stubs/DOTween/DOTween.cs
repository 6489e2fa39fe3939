// Stand-in for DOTween (DG.Tweening): a small working replacement. Transform.DORotate and DOMoveX
// start tweens that run over their duration on the engine's frame loop (stepped at the end of each
// frame by Time.deltaTime, eased OutQuad, as DOTween does by default); a tween whose target is
// destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;

        /// <summary>Sets the tweened value at eased progress e (0 to 1).</summary>
        internal abstract void Apply(float e);

        internal void Finish()
        {
            if (target) Apply(1);
        }

        internal static float Evaluate(float t) => 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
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
                else t.Apply(Tween.Evaluate(t.elapsed / t.duration));
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Turns the transform's world rotation to endValue (Euler degrees).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = target.rotation;
            Quaternion to = Quaternion.Euler(endValue);
            return DOTween.Start(new Tweener(target, duration, e =>
            {
                target.rotation = Quaternion.Slerp(from, to, e);
            }));
        }

        /// <summary>Moves the transform's world x to endValue.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.position.x;
            return DOTween.Start(new Tweener(target, duration, e =>
            {
                float x = from + (endValue - from) * e;
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }));
        }
    }
}

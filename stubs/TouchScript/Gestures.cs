// Stand-in for TouchScript (TouchScript, TouchScript.Gestures, TouchScript.Gestures.UI): a small
// working replacement. The touches that the host feeds in through UnityEngine.Input are followed
// frame by frame (at the end of each frame) and handed to every enabled gesture of the loaded
// scenes (no hit test on the gesture's object): a flick is one touch that moved at least
// MinDistance (cm) in its last FlickTime seconds and was lifted (Flicked); a transform is two
// touches, DeltaScale the ratio of their spreads between frames (Transformed). Subclasses
// (UIGesture) get touchesBegan/Moved/Ended and setState as in TouchScript.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TouchScript.Gestures;

namespace TouchScript
{
    public class TouchPoint
    {
        internal TouchPoint(int id, Vector2 position)
        {
            Id = id;
            Position = PreviousPosition = position;
        }

        public int Id { get; }
        public Vector2 Position { get; internal set; }
        /// <summary>Where the touch was before its last move.</summary>
        public Vector2 PreviousPosition { get; internal set; }
    }

    /// <summary>Follows Input's touches and hands them to the enabled gestures once a frame.</summary>
    static class TouchManager
    {
        static readonly Dictionary<int, TouchPoint> Touches = new Dictionary<int, TouchPoint>();
        static readonly List<Gesture> Gestures = new List<Gesture>();

        internal static void Add(Gesture g)
        {
            if (!Gestures.Contains(g)) Gestures.Add(g);
            // Subscribed afresh each time, so a reset engine (which drops its handlers) still delivers.
            Engine.FrameEnd -= Process;
            Engine.FrameEnd += Process;
        }

        internal static void Remove(Gesture g) => Gestures.Remove(g);

        static void Process()
        {
            var began = new List<TouchPoint>();
            var moved = new List<TouchPoint>();
            var ended = new List<TouchPoint>();
            var seen = new HashSet<int>();
            foreach (var t in Input.touches)
            {
                seen.Add(t.fingerId);
                if (!Touches.TryGetValue(t.fingerId, out var tp))
                {
                    tp = Touches[t.fingerId] = new TouchPoint(t.fingerId, t.position);
                    began.Add(tp);
                }
                else if (tp.Position.x != t.position.x || tp.Position.y != t.position.y)
                {
                    tp.PreviousPosition = tp.Position;
                    tp.Position = t.position;
                    moved.Add(tp);
                }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) ended.Add(tp);
            }
            // A finger that the frame no longer lists has been lifted.
            ended.AddRange(Touches.Values.Where(tp => !seen.Contains(tp.Id)));
            foreach (var tp in ended) Touches.Remove(tp.Id);

            Gestures.RemoveAll(g => !g);
            foreach (var g in Gestures.ToArray())
                if (g && g.isActiveAndEnabled) g.Deliver(began, moved, ended);
        }
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState { Possible, Began, Changed, Ended, Failed, Recognized = Ended }

        readonly List<TouchPoint> activeTouches = new List<TouchPoint>();
        Vector2 cachedScreenPosition, cachedPreviousScreenPosition;

        public GestureState State { get; private set; }
        public int NumTouches => activeTouches.Count;
        public IList<TouchPoint> ActiveTouches => activeTouches.AsReadOnly();

        /// <summary>The centre of the active touches (or where the last ones were lifted).</summary>
        public Vector2 ScreenPosition => activeTouches.Count == 0 ? cachedScreenPosition : Centre(t => t.Position);
        public Vector2 PreviousScreenPosition => activeTouches.Count == 0 ? cachedPreviousScreenPosition : Centre(t => t.PreviousPosition);

        Vector2 Centre(Func<TouchPoint, Vector2> of)
        {
            var sum = Vector2.zero;
            foreach (var t in activeTouches) sum = sum + of(t);
            return sum * (1f / activeTouches.Count);
        }

        protected virtual void OnEnable() => TouchManager.Add(this);

        protected virtual void OnDisable()
        {
            TouchManager.Remove(this);
            activeTouches.Clear();
            ResetState();
        }

        protected virtual void OnDestroy() => TouchManager.Remove(this);

        bool Terminal => State == GestureState.Ended || State == GestureState.Failed;

        internal void Deliver(List<TouchPoint> began, List<TouchPoint> moved, List<TouchPoint> ended)
        {
            var mine = began.Where(t => !activeTouches.Contains(t)).ToList();
            activeTouches.AddRange(mine);
            if (mine.Count > 0 && !Terminal) touchesBegan(mine);

            var myMoved = moved.Where(activeTouches.Contains).ToList();
            if (myMoved.Count > 0 && !Terminal) touchesMoved(myMoved);

            var myEnded = ended.Where(activeTouches.Contains).ToList();
            if (myEnded.Count > 0)
            {
                cachedScreenPosition = ScreenPosition;
                cachedPreviousScreenPosition = PreviousScreenPosition;
                foreach (var t in myEnded) activeTouches.Remove(t);
                if (!Terminal) touchesEnded(myEnded);
            }

            if (activeTouches.Count == 0 && Terminal) ResetState();
        }

        void ResetState()
        {
            if (State == GestureState.Possible) return;
            State = GestureState.Possible;
            reset();
        }

        /// <summary>Moves the gesture to a new state and raises its events; false when the move is not allowed.</summary>
        protected bool setState(GestureState value)
        {
            if (Terminal && value != GestureState.Possible) return false;
            if (value == State && value != GestureState.Changed) return false;
            if (value == GestureState.Changed && State == GestureState.Possible) value = GestureState.Began;
            State = value;
            switch (value)
            {
                case GestureState.Possible: reset(); break;
                case GestureState.Began: onBegan(); break;
                case GestureState.Changed: onChanged(); break;
                case GestureState.Ended: onRecognized(); break;
            }
            return true;
        }

        protected virtual void touchesBegan(IList<TouchPoint> touches) { }
        protected virtual void touchesMoved(IList<TouchPoint> touches) { }
        protected virtual void touchesEnded(IList<TouchPoint> touches) { }
        protected virtual void touchesCancelled(IList<TouchPoint> touches) { }
        protected virtual void reset() { }
        protected virtual void onBegan() { }
        protected virtual void onChanged() { }
        protected virtual void onRecognized() { }
    }

    /// <summary>One touch moved quickly and lifted.</summary>
    public class FlickGesture : Gesture
    {
        /// <summary>Seconds before the lift in which the movement is measured.</summary>
        public float FlickTime = 0.1f;
        /// <summary>Centimetres the touch must cover in that time.</summary>
        public float MinDistance = 1f;

        readonly List<(float time, Vector2 delta)> moves = new List<(float, Vector2)>();

        public event EventHandler<EventArgs> Flicked;

        protected override void touchesBegan(IList<TouchPoint> touches)
        {
            base.touchesBegan(touches);
            if (NumTouches > 1) setState(GestureState.Failed);
            else moves.Clear();
        }

        protected override void touchesMoved(IList<TouchPoint> touches)
        {
            base.touchesMoved(touches);
            moves.Add((Time.unscaledTime, ScreenPosition - PreviousScreenPosition));
        }

        protected override void touchesEnded(IList<TouchPoint> touches)
        {
            base.touchesEnded(touches);
            if (NumTouches > 0) return;
            float now = Time.unscaledTime;
            var total = Vector2.zero;
            foreach (var m in moves)
                if (m.time > now - FlickTime - 1e-4f)
                    total = total + m.delta;
            float dpi = Screen.dpi > 0 ? Screen.dpi : 96;
            if (total.magnitude < MinDistance * dpi / 2.54f)
            {
                setState(GestureState.Failed);
                return;
            }
            setState(GestureState.Recognized);
        }

        protected override void onRecognized() => Flicked?.Invoke(this, EventArgs.Empty);

        protected override void reset() => moves.Clear();
    }

    /// <summary>Two touches: pinching in screen space.</summary>
    public class ScreenTransformGesture : Gesture
    {
        public event EventHandler<EventArgs> Transformed;

        /// <summary>New spread of the touches over the old one.</summary>
        public float DeltaScale { get; private set; } = 1;

        protected override void touchesMoved(IList<TouchPoint> touches)
        {
            base.touchesMoved(touches);
            if (NumTouches < 2) return;
            TouchPoint a = ActiveTouches[0], b = ActiveTouches[1];
            Vector2 oldSpan = a.PreviousPosition - b.PreviousPosition, newSpan = a.Position - b.Position;
            float oldSpread = oldSpan.magnitude, newSpread = newSpan.magnitude;
            DeltaScale = oldSpread > 0 && newSpread > 0 ? newSpread / oldSpread : 1;
            setState(State == GestureState.Possible ? GestureState.Began : GestureState.Changed);
        }

        protected override void touchesEnded(IList<TouchPoint> touches)
        {
            base.touchesEnded(touches);
            if (NumTouches < 2 && (State == GestureState.Began || State == GestureState.Changed)) setState(GestureState.Ended);
        }

        protected override void onBegan()
        {
            Transformed?.Invoke(this, EventArgs.Empty);
        }

        protected override void onChanged() => Transformed?.Invoke(this, EventArgs.Empty);

        protected override void reset()
        {
            DeltaScale = 1;
        }
    }
}

namespace TouchScript.Gestures.UI
{
    /// <summary>A gesture that passes its touches on to subclasses (the UI forwarding of TouchScript is not needed).</summary>
    public class UIGesture : Gesture
    {
    }
}

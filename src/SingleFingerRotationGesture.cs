/*
 * Turns the shared player object around its Y axis while one finger drags in a circle around the
 * screen centre. touchesBegan fails any gesture that starts with more than one touch. The first
 * move changes the state from Possible to Began, and later moves report Changed. touchesEnded
 * reports Ended only if the finger moved, so a tap without movement fails.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System.Collections.Generic;
using TouchScript;
using TouchScript.Gestures.UI;
using com.game.sybero;

public class SingleFingerRotationGesture : UIGesture
{
    public float rotation;

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    protected override void touchesBegan(IList<TouchPoint> touches)
    {
        base.touchesBegan(touches);
        if (touches.Count > 1) setState(GestureState.Failed);
    }

    protected override void touchesMoved(IList<TouchPoint> touches)
    {
        base.touchesMoved(touches);
        if (State == GestureState.Possible) setState(GestureState.Began);
        else setState(GestureState.Changed);
        // Only the first touch is used; touchesBegan has already failed gestures with more than
        // one.
        var e = touches.GetEnumerator();
        e.MoveNext();
        var t = e.Current;
        var screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
        var newVector = t.Position;
        var oldVector = t.PreviousPosition;
        // Angle swept around the screen centre since the last frame. For a finger going from
        // straight right of centre (angle 0) to straight above it (angle π/2), dRad is π/2.
        var dRad = Mathf.Atan2(newVector.y - screenCenter.y, newVector.x - screenCenter.x) -
                   Mathf.Atan2(oldVector.y - screenCenter.y, oldVector.x - screenCenter.x);
        // 57.29578 converts radians to degrees, so the π/2 example turns the player 90 degrees
        // about Y. The player must already exist on the shared instance when a move arrives.
        PokemonDemo.Instance.player.transform.Rotate(new Vector3(
            PokemonDemo.Instance.player.transform.localRotation.x, 57.29578f * dRad,
            PokemonDemo.Instance.player.transform.localRotation.z));
    }

    protected override void touchesEnded(IList<TouchPoint> touches)
    {
        base.touchesEnded(touches);
        if (State == GestureState.Changed) setState(GestureState.Ended);
        else setState(GestureState.Failed);
    }

    protected override void touchesCancelled(IList<TouchPoint> touches)
    {
        base.touchesCancelled(touches);
        setState(GestureState.Failed);
    }
}

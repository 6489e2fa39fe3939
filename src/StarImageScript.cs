/*
 * Forwards OnAnimEndEvent to one registered callback. Setting a new callback replaces the old one,
 * and with none set the call does nothing.
 */
using UnityEngine;

public class StarImageScript : MonoBehaviour
{
    public delegate void AnimEnd();
    AnimEnd animEndDelegate;

    public void SetAnimEndDelegate(AnimEnd animEnd)
    {
        animEndDelegate = animEnd;
    }

    public void OnAnimEndEvent()
    {
        if (animEndDelegate != null)
        {
            animEndDelegate();
        }
    }
}

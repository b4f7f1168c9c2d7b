/*
 * Passes an animation event that calls Crouch on to OnCrouch subscribers; with none, nothing
 * happens.
 */
using System;
using UnityEngine;

public class HlbAnimationEvent : MonoBehaviour
{
    public event Action OnCrouch;
    public void Crouch()
    {
        OnCrouch?.Invoke();
    }
}

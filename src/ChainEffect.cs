/*
 * Pooled effect that links two transforms with lines and particles, and also runs in edit mode.
 * Each Update drops a follow target whose object went inactive, shows the lines only when both
 * targets remain, and pins FromPs and ToPs to their targets. It also moves the line ends there and
 * steps the alpha toward TargetAlpha. PlayOneShot fades from 1 to 0 over a duration, and ShowLoop
 * fades toward 1 or 0 at a given speed. Reaching alpha 0 with a target of 0 sends the object back
 * to the pool.
 */
using System;
using Lean.Pool;
using UnityEngine;
using ALRARO;

[ExecuteInEditMode()]
public class ChainEffect : MonoBehaviour, IPoolable
{
    public Transform Follow0;
    public Transform Follow1;

    public ParticleSystem FromPs;
    public ParticleSystem ToPs;

    public LineRenderer[] Lines;
    public float TargetAlpha;

    private float _currentAlpha;
    private float _fadeSpeed;

    private bool _loopOrOneShot;

    private void Update()
    {
        if (Follow0 && !Follow0.gameObject.activeInHierarchy)
        {
            Follow0 = null;
        }

        if (Follow1 && !Follow1.gameObject.activeInHierarchy)
        {
            Follow1 = null;
        }

        foreach (var line in Lines)
        {
            line.enabled = Follow0 && Follow1;
        }

        if (Follow0 && FromPs)
        {
            FromPs.transform.position = Follow0.position;
        }

        if (Follow1 && ToPs)
        {
            ToPs.transform.position = Follow1.position;
        }

        if (Follow1)
        {
            foreach (var line in Lines)
            {
                // Line point 0 tracks Follow1 and the last point tracks Follow0, so lines run from
                // Follow1 to Follow0.
                line.SetPosition(0, Follow1.position);
            }
        }

        if (Follow0)
        {
            foreach (var line in Lines)
            {
                line.SetPosition(line.positionCount - 1, Follow0.position);
            }
        }

        // _fadeSpeed is alpha per unit of WbtTree.GeneralDeltaTime. A one-shot of 0.5 gives speed
        // 2, fading 1 to 0 in 0.5 units.
        _currentAlpha = Mathf.MoveTowards(_currentAlpha, TargetAlpha, _fadeSpeed * WbtTree.GeneralDeltaTime);
        SetAlpha(_currentAlpha);
        // OnSpawn leaves alpha at 0. If TargetAlpha is still 0 at the first Update, the effect
        // despawns that frame, so call PlayOneShot or ShowLoop(true) first.
        if (Math.Abs(_currentAlpha - TargetAlpha) < float.Epsilon && TargetAlpha == 0f)
        {
            AlraroPool.Despawn(gameObject, 0f);
        }
    }

    public void PlayOneShot(float duration)
    {
        _loopOrOneShot = false;
        if (Follow0 && FromPs)
        {
            FromPs.transform.position = Follow0.position;
            FromPs.Play(true);
        }

        if (Follow1 && ToPs)
        {
            ToPs.transform.position = Follow1.position;
            ToPs.Play(true);
        }

        TargetAlpha = 0f;
        _currentAlpha = 1f;
        // A duration of 0 gives infinite speed; MoveTowards then jumps straight to 0 on the next
        // Update.
        _fadeSpeed = 1f / duration;
    }

    public void ShowLoop(bool show, float fadeSpeed)
    {
        _loopOrOneShot = true;
        TargetAlpha = show ? 1 : 0;
        _fadeSpeed = fadeSpeed;
    }

    private void SetAlpha(float alpha)
    {
        foreach (var line in Lines)
        {
            // Colors are structs, so each one is copied, changed and assigned back.
            var c = line.startColor;
            c.a = alpha;
            line.startColor = c;

            c = line.endColor;
            c.a = alpha;
            line.endColor = c;
        }
    }

    public void OnSpawn()
    {
        _currentAlpha = 0f;
        SetAlpha(_currentAlpha);
    }

    public void OnDespawn()
    {
    }
}

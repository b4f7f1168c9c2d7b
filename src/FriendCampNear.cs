/*
 * Shows and hides a camp visual that copies a follow target's position each frame. Fading sets a
 * tint alpha and a _Scope value on every child render setter. A version counter, bumped by FadeIn,
 * Show and FadeOut, lets a fade-out tween change alpha and deactivate the object only while no
 * later call has replaced it.
 */
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using ALRARO;

public class FriendCampNear : MonoBehaviour
{
    private AlraroRenderDataSetter[] _allSetter;
    private const float FadeDuration = 1;
    private Transform _follow;
    private int _fadeOutVersion;

    private void Awake()
    {
        _allSetter = GetComponentsInChildren<AlraroRenderDataSetter>();
    }

    private void Update()
    {
        // With no follow target, the camp stays where it was placed; only position is copied, so
        // its own rotation is kept.
        if (_follow)
        {
            transform.position = _follow.position;
        }
    }

    public void FadeIn()
    {
        _fadeOutVersion++;
        SetAlpha(0);
        gameObject.SetActive(true);
        
        WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, FadeDuration, SetAlpha);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        _fadeOutVersion++;
        SetAlpha(1);
        gameObject.SetActive(true);
    }
    
    public void FadeOut()
    {
        SetAlpha(1);
        // Capturing the new value ties both callbacks to this fade-out: if FadeOut sets version 4
        // and Show then bumps it to 5, the tween stops changing alpha and never deactivates the
        // object.
        var version = ++_fadeOutVersion;

        WbtDOTween.Float(WbtTree.ScaleType.General, 1, 0, FadeDuration, a =>
            {
                if (version == _fadeOutVersion) SetAlpha(a);
            })
            .OnComplete(() =>
            {
                if (version == _fadeOutVersion) gameObject.SetActive(false);
            });
    }

    private void SetAlpha(float a)
    {
        foreach (var setter in _allSetter)
        {
            setter.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, a));
            setter.SetRuntimeMultiplier("_Scope", Utility.Remap(a, 0, 1, 5, 1));
        }
    }

    public void SetFollow(Transform follow)
    {
        // Passing null stops the per-frame following in Update.
        _follow = follow;
    }
}

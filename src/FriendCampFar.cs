/*
 * Shows and hides a camp visual that moves with a chosen transform through a ParentConstraint.
 * Fading pushes a tint alpha and a _Scope value into every child render setter. FadeIn, Show and
 * FadeOut each bump a version counter, and a fade-out tween keeps working only while its captured
 * version is still current.
 */
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using ALRARO;

public class FriendCampFar : MonoBehaviour
{
    private ParentConstraint _constraint;
    private AlraroRenderDataSetter[] _allSetter;
    private const float FadeDuration = 1;
    private int _fadeOutVersion;

    private void Awake()
    {
        _allSetter = GetComponentsInChildren<AlraroRenderDataSetter>();
        _constraint = GetComponent<ParentConstraint>();
    }

    public void SetFollow(Transform t)
    {
        for (var i = 0; i < _constraint.sourceCount; i++)
        {
            _constraint.RemoveSource(0);
        }
        
        var src = new ConstraintSource {weight = 1f, sourceTransform = t};

        _constraint.AddSource(src);
        // The offsets are the current gap to the target, so the camp keeps its placed pose and
        // then follows the target's later motion and turning.
        _constraint.SetTranslationOffset(0, transform.position - t.position);
        _constraint.SetRotationOffset(0, transform.eulerAngles - t.eulerAngles);
    }

    public void FadeIn()
    {
        // Bumping the version stops a pending fade-out from changing alpha or deactivating the
        // object after this fade-in starts.
        _fadeOutVersion++;
        SetFadeEffect(0);
        gameObject.SetActive(true);
        
        WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, FadeDuration, SetFadeEffect);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public void Show()
    {
        _fadeOutVersion++;
        SetFadeEffect(1);
        gameObject.SetActive(true);
    }

    public void FadeOut()
    {
        // The fade-out always starts from full opacity, whatever alpha an earlier fade left.
        SetFadeEffect(1);
        var version = ++_fadeOutVersion;

        // The object is deactivated only when the fade finishes, unless it was shown again meanwhile.
        WbtDOTween.Float(WbtTree.ScaleType.General, 1, 0, FadeDuration, a =>
            {
                if (version == _fadeOutVersion) SetFadeEffect(a);
            })
            .OnComplete(() =>
            {
                if (version == _fadeOutVersion) gameObject.SetActive(false);
            });
    }

    private void SetFadeEffect(float a)
    {
        foreach (var setter in _allSetter)
        {
            setter.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, a));
            // _Scope is driven through Utility.Remap from the same alpha, with alpha 0..1 mapped
            // onto 5..1.
            setter.SetRuntimeMultiplier("_Scope", Utility.Remap(a, 0, 1, 5, 1));
        }
    }
}

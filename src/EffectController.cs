/*
 * Shows, hides and fades a visual effect. Each public call first runs a one-time lookup of the
 * particle system, the render data setters in children and the listed renderers' materials. It
 * then drives activation, playback and a shared alpha. Fades tween alpha over 0.33 seconds through
 * ApplyAlpha, which writes it to every cached setter and material.
 */
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using ALRARO;
using static ALRARO.WbtTree;

public class EffectController : MonoBehaviour
{
    public ParticleSystemRenderer[] FadeParticleSystem;

    public string FadeParticleSystemColorPropertyName = "_Color";

    private Material[] _fadeParticleSystemMat;
    private AlraroRenderDataSetter[] _extraRenderDataSetter;
    private ParticleSystem _ps;
    private bool _inited;


    #region 公开的方法

    /// 渐出，并隐藏这个特效
    public void FadeOut()
    {
        TryInit();

        if (_ps)
        {
            _ps.Stop();
        }

        // Stopping halts emission, and the tween fades alpha from 1 to 0. The object itself is
        // left active.
        WbtDOTween.Float(
            ScaleType.General,
            1,
            0,
            0.33f,
            ApplyAlpha);
    }

    /// 播放
    public void Play(bool fadeIn = false)
    {
        TryInit();

        SetActive(true);
        if (_ps)
        {
            _ps.Play(true);
        }

        if (fadeIn)
        {
            ApplyAlpha(0);
            WbtDOTween.Float(
                ScaleType.General,
                0,
                1,
                0.33f,
                ApplyAlpha);
            return;
        }

        ApplyAlpha(1);
    }

    /// 应用透明度
    private void ApplyAlpha(float alpha)
    {
        if (_extraRenderDataSetter != null)
        {
            foreach (AlraroRenderDataSetter rd in _extraRenderDataSetter)
            {
                // The colour is forced to white and only the alpha varies, so any tint held in
                // these properties is overwritten.
                rd.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, alpha));
            }
        }

        if (_fadeParticleSystemMat != null)
        {
            foreach (Material mat in _fadeParticleSystemMat)
            {
                mat.SetColor(FadeParticleSystemColorPropertyName, new Color(1, 1, 1, alpha));
            }
        }
    }

    /// 立即隐藏
    public void HideImmediately()
    {
        TryInit();
        SetActive(false);
    }

    #endregion


    private void SetActive(bool active)
    {
        Utility.SetActive(gameObject, active);
    }

    private void TryInit()
    {
        if (_inited)
        {
            return;
        }

        _inited = true;

        _ps = GetComponent<ParticleSystem>();

        // Passing true includes inactive children, so setters under hidden objects fade too.
        _extraRenderDataSetter = GetComponentsInChildren<AlraroRenderDataSetter>(true);
        _fadeParticleSystemMat = new Material[FadeParticleSystem.Length];
        for (int i = 0; i < _fadeParticleSystemMat.Length; i++)
        {
            // Renderer.material returns a per-renderer material instance, so fading one effect
            // does not change the shared material asset.
            _fadeParticleSystemMat[i] = FadeParticleSystem[i].material;
        }
    }
}

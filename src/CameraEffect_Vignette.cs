/*
 * Eases the URP vignette intensity between OffValue and OnValue, with separate rise and fall
 * durations chosen by Toggle. The multiplier scales the output without any easing.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(CameraManager))]
public class CameraEffect_Vignette : MonoBehaviour
{
    public float DurationFrom0To1 = 0.2f;
    public float DurationFrom1To0 = 1f;
    public float OnValue = 0.4f;
    public float OffValue;
    float _multiplier = 1f;
    CameraManager.SliderWrapper _slider;
    Vignette _vignette;

    private void Awake()
    {
        GetComponentInChildren<UnityEngine.Rendering.Volume>().profile.TryGet(out _vignette);
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0, TargetValue = 0
        };
        _multiplier = 1f;
    }
    private void Update()
    {
        _slider.Tick(ALRARO.WbtTree.MomentDeltaTime);
        _vignette.intensity.value = _slider.CurrentValue * _multiplier;
    }

    public void Toggle(bool onOrOff, float mul)
    {
        _slider.TargetValue = onOrOff ? OnValue : OffValue;
        // Durations are per full 0-to-1 swing: with 0.2 s the speed is 5 per second, so reaching
        // 0.4 takes 0.08 s, and turning off at 1 s takes 0.4 s to reach 0.
        _slider.MoveSpeed = 1f / (onOrOff ? DurationFrom0To1 : DurationFrom1To0);
        // The multiplier is applied on the next Update, so a new mul changes the intensity at
        // once.
        _multiplier = mul;
    }

    public void SetCenter(Vector2 center)
    {
        _vignette.center.value = center;
    }
}

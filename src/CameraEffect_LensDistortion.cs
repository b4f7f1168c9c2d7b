/*
 * Drives the URP lens distortion intensity from a 0..1 slider, remapped onto 0..MaxIntensity.
 * Trigger jumps the slider and sets its speed, and Update ticks the slider toward its target each
 * frame and applies it. MoveSpeed stays 0 until the first Trigger.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(CameraManager))]
public class CameraEffect_LensDistortion : MonoBehaviour
{
    public float MaxIntensity = 0.1f;
    public float BackTime = 0.8f;
    CameraManager.SliderWrapper _slider;
    LensDistortion _lensDistortion;
    private void Awake()
    {
        GetComponentInChildren<UnityEngine.Rendering.Volume>().profile.TryGet(out _lensDistortion);
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0, TargetValue = 0
        };
    }
    private void Update()
    {
        _slider.Tick(ALRARO.WbtTree.MomentDeltaTime);
        Apply();
    }

    void Apply()
    {
        float targetValue = EvroVel.Tool.Utility.Remap(_slider.CurrentValue, 0f, 1f, 0f, MaxIntensity);
        _lensDistortion.intensity.value = targetValue;
    }

    public void Trigger(float current, float target)
    {
        _slider.CurrentValue = current;
        _slider.TargetValue = target;
        // A full 0-to-1 sweep takes BackTime seconds; for example, BackTime 0.8 gives a speed of
        // 1.25 per second.
        _slider.MoveSpeed = 1f / BackTime;
        Apply();
    }

    public void SetCenter(Vector2 center)
    {
        _lensDistortion.center.value = center;
    }
}

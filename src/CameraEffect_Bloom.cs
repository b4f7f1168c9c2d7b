/*
 * Controls the URP Bloom intensity on the child Volume through a slider. Trigger sets the slider's
 * current and target values, and Update ticks it with the moment delta time. The slider's 0-to-1
 * value is remapped onto 0 to MaxIntensity.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using ALRARO;
using Object = UnityEngine.Object;

[RequireComponent(typeof(CameraManager))]
public class CameraEffect_Bloom : MonoBehaviour
{
    public float MaxIntensity = 0.3f;
    public float BackTime = 0.8f;
    
    private CameraManager.SliderWrapper _slider;
    private Bloom _bloom;
    
    private void Awake()
    {
        var volume = GetComponentInChildren<Volume>();
        volume.profile.TryGet(out _bloom);

        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0f,
            TargetValue = 0f
        };
    }
    
    private void Update()
    {
        _slider.Tick(WbtTree.MomentDeltaTime);
        Apply();
    }

    private void Apply()
    {
        // For example, a slider value of 0.5 with MaxIntensity 0.3 gives an intensity of 0.15.
        var intensity = Utility.Remap(_slider.CurrentValue, 0f, 1f, 0f, MaxIntensity);
        _bloom.intensity.value = intensity;
    }

    public void Trigger(float current, float target)
    {
        _slider.CurrentValue = current;
        _slider.TargetValue = target;
        // MoveSpeed is given in units per second, so BackTime 0.8 means a speed of 1.25.
        _slider.MoveSpeed = 1/ BackTime;
        // Applied right away, so the new current value shows this frame instead of waiting for
        // Update.
        Apply();
    }
}

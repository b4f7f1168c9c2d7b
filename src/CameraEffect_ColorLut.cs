/*
 * Blends a URP Color Lookup's contribution toward OnValue or OffValue through a slider. Update
 * ticks the slider each frame at a fixed rate of 1 / DurationFrom0To1. Init can replace the Color
 * Lookup found in the child Volume.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using ALRARO;

[RequireComponent(typeof(CameraManager))]
public class CameraEffect_ColorLut : MonoBehaviour
{
    public float DurationFrom0To1 = 0.2f;
    public float OnValue = 0.6f;
    public float OffValue;
    
    private CameraManager.SliderWrapper _slider;
    private ColorLookup _colorLookup;
    
    private void Awake()
    {
        var volume = GetComponentInChildren<Volume>();
        volume.profile.TryGet(out _colorLookup);

        // The speed is set once here; with 0.2 s it is 5 per second, so 0.6 is reached from zero
        // in 0.12 s.
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0f,
            TargetValue = 0f,
            MoveSpeed = 1f / DurationFrom0To1
        };
    }

    private void Update()
    {
        _slider.Tick(WbtTree.MomentDeltaTime);

        _colorLookup.contribution.value = _slider.CurrentValue;
    }

    public void Init(ColorLookup colorLookup)
    {
        _colorLookup = colorLookup;
    }

    public void Toggle(bool onOrOff)
    {
        // Only the target changes; Update carries the contribution there.
        _slider.TargetValue = onOrOff ? OnValue : OffValue;
    }
}

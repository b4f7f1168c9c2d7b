/*
 * Fades a radial blur. Trigger snaps the blend to 1 and sets the blur's centre and spread, then
 * Update eases the blend back toward its target of 0 every frame.
 */
using UnityEngine;
using UnityEngine.Rendering;
public class CameraEffect_RadialBlur : MonoBehaviour
{
       
    private const float DurationFrom0To1 = 0.35f;
        
    CameraManager.SliderWrapper _slider;
    RadialBlur _radialBlur;
        
    private void Awake()
    {
        GetComponentInChildren<Volume>().profile.TryGet(out _radialBlur);
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0, TargetValue = 0, MoveSpeed = 2.857143f
        };
    }

    private void Update()
    {
        _slider.Tick(ALRARO.WbtTree.MomentDeltaTime);
        _radialBlur.Blend01.value = _slider.CurrentValue;
    }

    public void Trigger(float expandFactor, Vector2 viewPos, float dampSpeedMultiplier = 1f)
    {
        _slider.CurrentValue = 1f;
        _radialBlur.ExpandFactor.value = expandFactor;
        _radialBlur.ExpandCenter.value = viewPos;
        // A multiplier of 0.5 halves the speed, which stretches the fade from 0.35 s to 0.7 s.
        _slider.MoveSpeed = dampSpeedMultiplier * 1f / DurationFrom0To1;
    }
}

/*
 * Fades a sprite mask's alpha in and out through a slider, using separate durations for fading in
 * and fading out. Callers toggle it with Toggle and can move and resize the mask with SetCenter.
 */
using UnityEngine;
using ALRARO;

[RequireComponent(typeof(CameraManager))]
public class CameraEffect_CheapFocus : MonoBehaviour
{
    public float DurationFrom0To1 = 0.1f;
    public float DurationFrom1To0 = 0.15f;
    public float DefaultAlpha = 0.25f;
    public SpriteRenderer _focusMaskRenderer;
    
    private CameraManager.SliderWrapper _slider;

    private void Awake()
    {
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0f,
            TargetValue = 0f
        };
    }

    private void Update()
    {
        _slider.Tick(WbtTree.MomentDeltaTime);
        _slider.CurrentValue = Mathf.MoveTowards(_slider.CurrentValue, _slider.TargetValue, _slider.MoveSpeed * WbtTree.MomentDeltaTime);
        // The color stays white; only alpha follows the slider.
        _focusMaskRenderer.color = new Color(1f, 1f, 1f, _slider.CurrentValue);
    }
    
    public void Toggle(bool onOrOff)
    {
        _slider.TargetValue = onOrOff ? DefaultAlpha : 0f;
        // The speed depends on direction; for example, fading in to 0.25 at 1 / 0.1 = 10 per
        // second takes 0.025 s.
        _slider.MoveSpeed = 1f / (onOrOff ? DurationFrom0To1 : DurationFrom1To0);
    }
    
    public void SetCenter(Vector2 center, Vector2 size)
    {
        // Places the mask in world space and sets the sprite's drawn size.
        _focusMaskRenderer.transform.position = center;
        _focusMaskRenderer.size = size;
    }
}

/*
 * Shakes every listed Cinemachine camera by writing one decaying amplitude into each camera's
 * noise component. Trigger sets the amplitude, and Update eases it toward 0 at 1 /
 * DurationFrom0To1 per second.
 */
using UnityEngine;

public class CameraEffect_Shake : MonoBehaviour
{
    [HideInInspector] public float DurationFrom0To1 = 1f;
        
    public Cinemachine.CinemachineVirtualCamera[] VirtualCams;
    Cinemachine.CinemachineBasicMultiChannelPerlin[] _perlins;
    CameraManager.SliderWrapper _slider;

    private void Awake()
    {
        _perlins = new Cinemachine.CinemachineBasicMultiChannelPerlin[VirtualCams.Length];
        for (int index = 0; index < _perlins.Length; index++)
        {
            _perlins[index] = VirtualCams[index].GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        }
        
        _slider = new CameraManager.SliderWrapper
        {
            CurrentValue = 0, TargetValue = 0, MoveSpeed = 1f / DurationFrom0To1
        };
    }

    private void Update()
    {
        _slider.Tick(ALRARO.WbtTree.MomentDeltaTime);
        foreach (var perlin in _perlins)
        {
            perlin.m_AmplitudeGain = _slider.CurrentValue;
        }
    }

    public void Trigger(float value)
    {
        // Noise is reseeded only when the shake is exactly at rest, so a retrigger during decay
        // keeps the running pattern.
        if (_slider.CurrentValue == 0)
        {
            foreach (var perlin in _perlins)
            {
                perlin.ReSeed();
            }
        }
        
        _slider.CurrentValue = value;
    }
}

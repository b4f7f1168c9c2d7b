/*
 * Holds tunable settings for a long bug: move speed, the sine-wave values copied into WaveMotion
 * by LongBugHelper.ApplyProfile, and the spacing and steering values given to StepRecorder and
 * LongBugSlotControl2.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "VeldaRia / Profile / LongBug")]
public class LongBugProfile : ScriptableObject
{
    [Header("Gameplay")]
    public float Speed = 6f;

    [Header("Wave")]
    public float Phase = 180f; // 移动角度
    public float VerticalFrequency = 360f;
    public float VerticalAmplitude = 3f;
    public float HorizontalFrequency = 720f;
    public float HorizontalAmplitude = 0.6f;
    
    [Header("Segment")]
    public float SlotInterval = 0.1f;
    public float SeekSpeed = 10f;
    public float SeekRatio = 2f;
    public float ArrivalDistance = 1.5f;
    public float MaxSteeringForce = 200f;
}

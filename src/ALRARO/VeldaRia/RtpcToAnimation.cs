/*
 * Drives the animator's Blend parameter from a Wwise RTPC. CurrentVolume jumps up to any louder
 * reading and then decays toward MIN each frame, and the decayed value is remapped from
 * MinVolume..MaxVolume for the animator. A particle is emitted on rises that reach
 * EmitParticleVolume, at most once per PsEmitCd seconds.
 */
using EvroVel.Tool;
using MoreMountains.Tools;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RtpcToAnimation : MonoBehaviour
    {
        public AK.Wwise.RTPC Rtpc;

        [Range(MIN, MAX)]
        public float MinVolume = -27;

        [Range(MIN, MAX)]
        public float MaxVolume = -15;

        public float RatioLerpK = 2;

        [Range(MIN, MAX)]
        public float EmitParticleVolume = -19;

        public float PsEmitCd = 0.1f;

        [Header("仅供测试")]
        [Range(MIN, MAX)]
        public float CurrentVolume = MIN;

        public float MaxVolumeDuringPlay = MIN;
        private const float MIN = -48;
        private const float MAX = 0;
        private static readonly int AnimatorParaBlend = Animator.StringToHash("Blend");
        public ParticleSystem Ps;
        private float _emitTimer;
        public float MinVolumeDuringPlay;
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            float audioProperty = HyAudio.GetGlobalValue(Rtpc);
            if (audioProperty > CurrentVolume)
            {
                CurrentVolume = audioProperty;
                // The held value decays every frame, so a steady reading at or above
                // EmitParticleVolume keeps passing it and emits about once per PsEmitCd.
                if (CurrentVolume >= EmitParticleVolume && _emitTimer <= 0)
                {
                    Ps.Emit(1);
                    _emitTimer = PsEmitCd;
                }
            }

            // Example: at 60 fps with RatioLerpK 2 the step is about 0.033, so −15 falls to about
            // −16.1 in one frame.
            CurrentVolume = Mathf.Lerp(CurrentVolume, MIN, RatioLerpK * Time.deltaTime);
            var ratio = Utility.ClampRemap(CurrentVolume, MinVolume, MaxVolume, 0, 1);
            _animator.SetFloat(AnimatorParaBlend, ratio);
            // The timer keeps counting below zero between emissions. Any value at or below zero
            // allows the next emission.
            _emitTimer -= Time.deltaTime;
        }
    }
}

// Stand-in for Cinemachine's pipeline components (Cinemachine 2): CinemachineComponentBase and the Perlin noise stage, holding their settings.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera => GetComponent<CinemachineVirtualCameraBase>();
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;

        internal Vector3 NoiseOffsets;

        // Picks a new noise pattern.
        public void ReSeed()
        {
            NoiseOffsets = new Vector3(
                UnityEngine.Random.Range(-1000f, 1000f),
                UnityEngine.Random.Range(-1000f, 1000f),
                UnityEngine.Random.Range(-1000f, 1000f));
        }
    }
}

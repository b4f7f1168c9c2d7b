// Stand-in for Cinemachine's CinemachineVirtualCamera and LensSettings (Cinemachine 2): lens, follow and pipeline components, no rendering.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings { OrthographicSize = 10f };

        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;

        // The pipeline components (noise and the like) live on the camera's own object here.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponent<T>();
        }

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var existing = GetComponent<T>();
            return existing != null ? existing : gameObject.AddComponent<T>();
        }

        // The body keeps the camera on its follow target (no damping), keeping its own depth;
        // a confiner on the camera then keeps the view inside its shape.
        internal override bool TryComputeState(out Vector3 position, out float orthographicSize)
        {
            var follow = Follow;
            if (follow != null)
            {
                var target = follow.position;
                transform.position = new Vector3(target.x, target.y, transform.position.z);
            }
            position = transform.position;
            orthographicSize = m_Lens.OrthographicSize;
            var confiner = GetComponent<CinemachineConfiner2D>();
            if (confiner != null && confiner.enabled)
            {
                position = confiner.Confine(position, orthographicSize);
            }
            return true;
        }
    }
}

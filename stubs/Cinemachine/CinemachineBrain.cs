// Stand-in for Cinemachine's CinemachineBrain (Cinemachine 2): each LateUpdate puts its Camera where the live virtual camera is.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera => GetComponent<Camera>();

        // Position x/y and orthographic size come from the top live virtual camera (blended through
        // mixing cameras); the Camera keeps its own depth and rotation. No blending over time.
        private void LateUpdate()
        {
            var cam = OutputCamera;
            if (cam == null)
            {
                return;
            }
            var vcam = CinemachineVirtualCameraBase.FindTopLiveCamera();
            if (vcam == null || !vcam.TryComputeState(out var position, out var orthographicSize))
            {
                return;
            }
            var camTransform = cam.transform;
            camTransform.position = new Vector3(position.x, position.y, camTransform.position.z);
            if (orthographicSize > 0f)
            {
                cam.orthographicSize = orthographicSize;
            }
        }
    }
}

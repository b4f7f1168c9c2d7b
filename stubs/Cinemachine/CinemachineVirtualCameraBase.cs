// Stand-in for Cinemachine's CinemachineVirtualCameraBase (Cinemachine 2): follow target, priority and the camera state the brain reads.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        private static readonly List<CinemachineVirtualCameraBase> s_all = new List<CinemachineVirtualCameraBase>();

        public int m_Priority = 10;
        public Transform m_Follow;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public virtual Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        internal bool IsLive => this && isActiveAndEnabled;

        public virtual void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        // Where the camera should be and its orthographic size; false when this camera has nothing to show.
        internal abstract bool TryComputeState(out Vector3 position, out float orthographicSize);

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            s_all.Add(this);
        }

        internal override void OnEngineDestroy()
        {
            s_all.Remove(this);
            base.OnEngineDestroy();
        }

        // The live camera with no camera above it and the highest priority (the later one on a tie).
        internal static CinemachineVirtualCameraBase FindTopLiveCamera()
        {
            s_all.RemoveAll(c => c == null);
            CinemachineVirtualCameraBase best = null;
            foreach (var cam in s_all)
            {
                if (!cam.IsLive)
                {
                    continue;
                }
                var parent = cam.transform.parent;
                if (parent != null && parent.GetComponentInParent<CinemachineVirtualCameraBase>() != null)
                {
                    continue;
                }
                if (best == null || cam.m_Priority >= best.m_Priority)
                {
                    best = cam;
                }
            }
            return best;
        }
    }
}

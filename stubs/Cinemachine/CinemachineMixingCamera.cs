// Stand-in for Cinemachine's CinemachineMixingCamera (Cinemachine 2): up to 8 child cameras blended by weight.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineMixingCamera : CinemachineVirtualCameraBase
    {
        public const int MaxCameras = 8;

        public float m_Weight0 = 0.5f;
        public float m_Weight1 = 0.5f;
        public float m_Weight2 = 0.5f;
        public float m_Weight3 = 0.5f;
        public float m_Weight4 = 0.5f;
        public float m_Weight5 = 0.5f;
        public float m_Weight6 = 0.5f;
        public float m_Weight7 = 0.5f;

        // The cameras on the direct children, in child order.
        public CinemachineVirtualCameraBase[] ChildCameras
        {
            get
            {
                var list = new List<CinemachineVirtualCameraBase>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var cam = transform.GetChild(i).GetComponent<CinemachineVirtualCameraBase>();
                    if (cam != null)
                    {
                        list.Add(cam);
                    }
                }
                return list.ToArray();
            }
        }

        public float GetWeight(CinemachineVirtualCameraBase vcam)
        {
            int index = IndexOf(vcam);
            if (index < 0)
            {
                Debug.LogError("CinemachineMixingCamera: Invalid child: " + (vcam != null ? vcam.name : "(null)"));
                return 0f;
            }
            return GetWeight(index);
        }

        public void SetWeight(CinemachineVirtualCameraBase vcam, float w)
        {
            int index = IndexOf(vcam);
            if (index < 0)
            {
                Debug.LogError("CinemachineMixingCamera: Invalid child: " + (vcam != null ? vcam.name : "(null)"));
                return;
            }
            SetWeight(index, w);
        }

        public float GetWeight(int index)
        {
            switch (index)
            {
                case 0: return m_Weight0;
                case 1: return m_Weight1;
                case 2: return m_Weight2;
                case 3: return m_Weight3;
                case 4: return m_Weight4;
                case 5: return m_Weight5;
                case 6: return m_Weight6;
                case 7: return m_Weight7;
                // An index outside 0 to 7 gives 0 here without a log, unlike Cinemachine, which
                // also logs an invalid-index error.
                default: return 0f;
            }
        }

        /// <summary>
        /// An index outside 0 to 7 is ignored here without a log, unlike Cinemachine, which logs an
        /// invalid-index error.
        /// </summary>
        public void SetWeight(int index, float w)
        {
            switch (index)
            {
                case 0: m_Weight0 = w; break;
                case 1: m_Weight1 = w; break;
                case 2: m_Weight2 = w; break;
                case 3: m_Weight3 = w; break;
                case 4: m_Weight4 = w; break;
                case 5: m_Weight5 = w; break;
                case 6: m_Weight6 = w; break;
                case 7: m_Weight7 = w; break;
            }
        }

        // A child is live while its weight is above zero and it is active and enabled.
        public bool IsLiveChild(CinemachineVirtualCameraBase vcam, bool dominantChildOnly = false)
        {
            int index = IndexOf(vcam);
            if (index < 0 || GetWeight(index) <= 0.0001f || !vcam.IsLive)
            {
                return false;
            }
            if (!dominantChildOnly)
            {
                return true;
            }
            var children = ChildCameras;
            for (int i = 0; i < children.Length && i < MaxCameras; i++)
            {
                if (i != index && children[i].IsLive && GetWeight(i) > GetWeight(index))
                {
                    return false;
                }
            }
            return true;
        }

        // The weighted mean of the live children's states.
        internal override bool TryComputeState(out Vector3 position, out float orthographicSize)
        {
            position = Vector3.zero;
            orthographicSize = 0f;
            float total = 0f;
            var children = ChildCameras;
            for (int i = 0; i < children.Length && i < MaxCameras; i++)
            {
                float w = GetWeight(i);
                if (w <= 0f || !children[i].IsLive || !children[i].TryComputeState(out var p, out var size))
                {
                    continue;
                }
                position += p * w;
                orthographicSize += size * w;
                total += w;
            }
            if (total <= 0f)
            {
                return false;
            }
            position /= total;
            orthographicSize /= total;
            return true;
        }

        private int IndexOf(CinemachineVirtualCameraBase vcam)
        {
            if (vcam == null)
            {
                return -1;
            }
            var children = ChildCameras;
            for (int i = 0; i < children.Length && i < MaxCameras; i++)
            {
                if (children[i] == vcam)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

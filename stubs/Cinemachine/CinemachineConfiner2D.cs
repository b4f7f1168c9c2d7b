// Stand-in for Cinemachine's CinemachineExtension and CinemachineConfiner2D (Cinemachine 2): keeps the camera's view inside a 2D shape's bounds.
using System;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineExtension : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera => GetComponent<CinemachineVirtualCameraBase>();
    }

    public class CinemachineConfiner2D : CinemachineExtension
    {
        public Collider2D m_BoundingShape2D;

        [NonSerialized] private bool _hasCache;
        [NonSerialized] private Bounds _cachedBounds;

        // The shape is read once and kept until this is called, as Cinemachine does.
        public void InvalidateCache()
        {
            _hasCache = false;
        }

        // The view (orthographic size, screen aspect) is kept inside the shape's bounds; centred when it is larger.
        internal Vector3 Confine(Vector3 position, float orthographicSize)
        {
            if (!_hasCache)
            {
                if (m_BoundingShape2D == null)
                {
                    return position;
                }
                var bounds = m_BoundingShape2D.bounds;
                if (bounds.size.x <= 0f || bounds.size.y <= 0f)
                {
                    return position;
                }
                _cachedBounds = bounds;
                _hasCache = true;
            }
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            var min = _cachedBounds.min;
            var max = _cachedBounds.max;
            position.x = halfWidth * 2f >= max.x - min.x ? _cachedBounds.center.x : Mathf.Clamp(position.x, min.x + halfWidth, max.x - halfWidth);
            position.y = halfHeight * 2f >= max.y - min.y ? _cachedBounds.center.y : Mathf.Clamp(position.y, min.y + halfHeight, max.y - halfHeight);
            return position;
        }
    }
}

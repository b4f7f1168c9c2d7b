// Stand-in for UnityEngine's Camera (Unity engine): screen, viewport and world conversions from the camera's transform; no rendering.
// Cameras are orthographic unless set otherwise, as every camera of this 2D game is.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> Cameras = new List<Camera>();

        private bool _orthographic = true;
        private float _orthographicSize = 5f;
        private float _fieldOfView = 60f;
        private float _aspect = -1f;

        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                for (int i = 0; i < Cameras.Count; i++)
                {
                    Camera c = Cameras[i];
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get => _orthographic;
            set => _orthographic = value;
        }

        public float orthographicSize
        {
            get => _orthographicSize;
            set => _orthographicSize = value;
        }

        public float fieldOfView
        {
            get => _fieldOfView;
            set => _fieldOfView = value;
        }

        // Pixel width over height unless set; ResetAspect goes back to the screen's ratio.
        public float aspect
        {
            get => _aspect > 0f ? _aspect : (float)pixelWidth / Math.Max(1, pixelHeight);
            set => _aspect = value;
        }

        public void ResetAspect()
        {
            _aspect = -1f;
        }

        /// <summary>
        /// Always the whole screen here, because this stub has no viewport rect; in Unity,
        /// pixelWidth and pixelHeight come from the camera's pixel rect and equal the screen size
        /// only when that rect covers the full screen.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = _orthographic ? _orthographicSize : MathF.Tan(_fieldOfView * 0.5f * MathF.PI / 180f) * position.z;
            float lx = (position.x - 0.5f) * 2f * halfH * aspect;
            float ly = (position.y - 0.5f) * 2f * halfH;
            Transform t = transform;
            Vector3 p = t.position, r = t.right, u = t.up, f = t.forward;
            return new Vector3(
                p.x + r.x * lx + u.x * ly + f.x * position.z,
                p.y + r.y * lx + u.y * ly + f.y * position.z,
                p.z + r.z * lx + u.z * ly + f.z * position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = t.position, r = t.right, u = t.up, f = t.forward;
            float dx = position.x - p.x, dy = position.y - p.y, dz = position.z - p.z;
            float lx = dx * r.x + dy * r.y + dz * r.z;
            float ly = dx * u.x + dy * u.y + dz * u.z;
            float lz = dx * f.x + dy * f.y + dz * f.z;
            float halfH = _orthographic ? _orthographicSize : MathF.Tan(_fieldOfView * 0.5f * MathF.PI / 180f) * lz;
            if (halfH == 0f)
            {
                return new Vector3(0.5f, 0.5f, lz);
            }
            return new Vector3(lx / (2f * halfH * aspect) + 0.5f, ly / (2f * halfH) + 0.5f, lz);
        }

        /// <summary>
        /// Private in this stub, while Unity's ScreenToViewportPoint and ViewportToScreenPoint are
        /// public methods.
        /// </summary>
        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            if (Cameras.FindIndex(c => ReferenceEquals(c, this)) < 0)
            {
                Cameras.Add(this);
            }
        }

        internal override void OnEngineDestroy()
        {
            Cameras.RemoveAll(c => ReferenceEquals(c, this));
            base.OnEngineDestroy();
        }
    }
}

// Stand-in for UnityEngine's 2D colliders (Unity engine): box, polygon and composite shapes in world space, registered for the Physics2D queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private bool _isTrigger;
        private Vector2 _offset;
        private bool _usedByComposite;

        public bool isTrigger
        {
            get => _isTrigger;
            set => _isTrigger = value;
        }

        public Vector2 offset
        {
            get => _offset;
            set => _offset = value;
        }

        public bool usedByComposite
        {
            get => _usedByComposite;
            set => _usedByComposite = value;
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // World AABB of the shape; empty (zero) while the collider is disabled or its object inactive, as in Unity.
        public Bounds bounds
        {
            get
            {
                if (!IsEnabledAndActive())
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                Shape2D s = Physics2D.Scratch(0);
                BuildShape(s);
                if (s.IsEmpty)
                {
                    Vector3 p = transform.position;
                    return new Bounds(p, Vector3.zero);
                }
                float z = transform.position.z;
                return new Bounds(new Vector3((s.MinX + s.MaxX) * 0.5f, (s.MinY + s.MaxY) * 0.5f, z),
                    new Vector3(s.MaxX - s.MinX, s.MaxY - s.MinY, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!IsLive())
            {
                return false;
            }
            Shape2D s = Physics2D.Scratch(0);
            BuildShape(s);
            return s.ContainsPoint(point.x, point.y);
        }

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            Physics2D.Register(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.Unregister(this);
            base.OnEngineDestroy();
        }

        internal bool IsEnabledAndActive()
        {
            return this != null && enabled && gameObject.activeInHierarchy;
        }

        // Takes part in queries and trigger contacts: enabled, active, not merged into a composite, and its body (if any) simulated.
        internal bool IsLive()
        {
            if (!IsEnabledAndActive())
            {
                return false;
            }
            if (_usedByComposite && !(this is CompositeCollider2D) && GetComponentInParent<CompositeCollider2D>() != null)
            {
                return false;
            }
            Rigidbody2D rb = attachedRigidbody;
            return rb == null || rb.simulated;
        }

        // Appends this collider's world-space paths to the shape (cleared first).
        internal void BuildShape(Shape2D s)
        {
            s.Clear();
            AppendPaths(s);
        }

        internal abstract void AppendPaths(Shape2D s);

        internal void AppendLocalPath(Shape2D s, Vector2[] localPoints)
        {
            if (localPoints == null || localPoints.Length == 0)
            {
                return;
            }
            Transform t = transform;
            s.BeginPath();
            for (int i = 0; i < localPoints.Length; i++)
            {
                Vector3 w = t.TransformPoint(new Vector3(localPoints[i].x + _offset.x, localPoints[i].y + _offset.y, 0f));
                s.Add(w.x, w.y);
            }
            s.EndPath();
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private static readonly Vector2[] Corners = new Vector2[4];
        private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get => _size;
            set => _size = value;
        }

        internal override void AppendPaths(Shape2D s)
        {
            float hx = _size.x * 0.5f, hy = _size.y * 0.5f;
            Vector2[] c = Corners;
            c[0] = new Vector2(-hx, -hy);
            c[1] = new Vector2(hx, -hy);
            c[2] = new Vector2(hx, hy);
            c[3] = new Vector2(-hx, hy);
            AppendLocalPath(s, c);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] _points = new Vector2[0];

        // Copies in and out, as Unity does, so callers never share the collider's array.
        public Vector2[] points
        {
            get => (Vector2[])_points.Clone();
            set => _points = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        internal override void AppendPaths(Shape2D s)
        {
            AppendLocalPath(s, _points);
        }
    }

    // The union of the colliders on its object and children that are marked usedByComposite
    // (all of them when none is marked); the geometry is always current, so GenerateGeometry has nothing to do.
    public class CompositeCollider2D : Collider2D
    {
        private static readonly List<Collider2D> Parts = new List<Collider2D>();

        public void GenerateGeometry()
        {
        }

        internal override void AppendPaths(Shape2D s)
        {
            List<Collider2D> parts = Parts;
            parts.Clear();
            bool anyMarked = false;
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
            {
                if (c is CompositeCollider2D || !c.IsEnabledAndActive())
                {
                    continue;
                }
                if (c.usedByComposite && !anyMarked)
                {
                    anyMarked = true;
                    parts.Clear();
                }
                if (!anyMarked || c.usedByComposite)
                {
                    parts.Add(c);
                }
            }
            foreach (Collider2D c in parts)
            {
                c.AppendPaths(s);
            }
            parts.Clear();
        }
    }
}

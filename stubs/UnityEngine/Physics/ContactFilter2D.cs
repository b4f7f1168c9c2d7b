// Stand-in for UnityEngine's ContactFilter2D and RaycastHit2D (Unity engine): query filter and query result values.
namespace UnityEngine
{
    /// <summary>
    /// Keeps only the trigger and layer-mask filters; Unity's ContactFilter2D can also filter by
    /// depth and normal angle, which this stub does not support.
    /// </summary>
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    public struct RaycastHit2D
    {
        private Collider2D _collider;
        private Vector2 _point;
        private Vector2 _normal;
        private float _distance;
        private float _fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
            _fraction = fraction;
        }

        public Collider2D collider => _collider;
        public Vector2 point
        {
            get => _point;
            set => _point = value;
        }
        public Vector2 normal
        {
            get => _normal;
            set => _normal = value;
        }
        public float distance
        {
            get => _distance;
            set => _distance = value;
        }
        public float fraction
        {
            get => _fraction;
            set => _fraction = value;
        }
        public Transform transform => _collider != null ? _collider.transform : null;
        public Rigidbody2D rigidbody => _collider != null ? _collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }
}

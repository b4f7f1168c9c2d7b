/*
 * Sizes this object's BoxCollider2D each frame to the box spanned by two marker transforms, using
 * their local positions. The box and both markers are also drawn as gizmos.
 */
using UnityEngine;

namespace _VeldaRia.Scripts
{
    public class OverrideBoxCollider : MonoBehaviour
    {
        [SerializeField]
        private Transform BoundMinPosition;

        [SerializeField]
        private Transform BoundMaxPosition;

        private BoxCollider2D _boxCollider;
        private void Awake()
        {
            _boxCollider = GetComponent<BoxCollider2D>();
            // Starts disabled. Update turns the collider on only when the markers span a positive
            // area.
            _boxCollider.enabled = false;
        }

        private void Update()
        {
            var maxPos = BoundMaxPosition.localPosition;
            var minPos = BoundMinPosition.localPosition;

            var size = maxPos - minPos;
            // A zero or inverted width or height disables the collider, though it is still resized
            // below.
            if (size.x <= 0 || size.y <= 0)
            {
                _boxCollider.enabled = false;
            }
            else
            {
                _boxCollider.enabled = true;
            }
            
            // Offset is the midpoint of the markers. Markers at (-1, 0) and (3, 2) give size (4,
            // 2) and offset (1, 1).
            var offset = 0.5f * (minPos + maxPos);

            _boxCollider.size = size;
            _boxCollider.offset = offset;
        }

        private void OnDrawGizmos()
        {
            // Before Awake has run, for example in edit mode, there is no cached collider and
            // nothing is drawn.
            if (!_boxCollider)
            {
                return;
            }
            
            Gizmos.DrawWireCube(_boxCollider.bounds.center,_boxCollider.bounds.size);
            
            Gizmos.DrawIcon(BoundMinPosition.position, "min", true, Color.magenta);
            Gizmos.DrawIcon(BoundMaxPosition.position, "max", true, Color.magenta);
        }
    }
}

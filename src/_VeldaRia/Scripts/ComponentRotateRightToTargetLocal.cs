/*
 * Each frame rotates this object about its z axis so its local right axis points toward Target,
 * using both objects' local positions.
 */
using UnityEngine;

namespace _VeldaRia.Scripts {
    public class ComponentRotateRightToTargetLocal : MonoBehaviour {
        public Transform Target;

        private void Update() {
            Vector3 dir = (Target.localPosition - transform.localPosition).normalized;
            float angle = Vector3.SignedAngle(Vector3.right, dir, Vector3.forward);
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }
}

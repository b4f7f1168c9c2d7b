/*
 * Stretches and rotates this transform so it spans from ScarfRoot toward ScarfTail, positioned at
 * the root.
 */
using Shared.Runtime;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class ScarfRender : MonoBehaviour
    {
        [SerializeField]
        private Transform ScarfRoot;
        
        [SerializeField]
        private Transform ScarfTail;

        [SerializeField]
        private float ScaleLength = 1.0f;

        [SerializeField]
        private float ScaleWidth = 1.0f;

        public void Refresh()
        {
            transform.position = ScarfRoot.position;
            Vector3 direction = ScarfRoot.position - ScarfTail.position;
            float length = ScaleLength * direction.magnitude;
            // Width shrinks as the scarf lengthens. Example: a distance of 3 with both scales at 1
            // gives length 3 and width 0.25.
            float width = ScaleWidth * 1.0f / (1.0f + direction.magnitude);
            // The z rotation follows the direction from tail to root.
            Vector3 angle = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

            transform.localScale = new Vector3(length, width, 1.0f);
            transform.localRotation = Quaternion.Euler(angle);
        }
    }
}

/*
 * Spins its transform at RotationSpeed degrees per second on each axis, in world or local space.
 * Each time it is enabled it first jumps to a random orientation.
 */
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts
{
    public class SimpleRotate : MonoBehaviour
    {
         [UnityEngine.Serialization.FormerlySerializedAsAttribute("m_RotationSpeed")]
        public Vector3 RotationSpeed;

         public Vector3 RandomOnEnable;


        public bool WorldSpace = true;

        private void OnEnable()
        {
            // Each axis starts between 0 and the matching RandomOnEnable value, so a zero
            // component leaves that axis at 0.
            var x = UnityEngine.Random.Range(0, RandomOnEnable.x);
            var y = UnityEngine.Random.Range(0, RandomOnEnable.y);
            var z = UnityEngine.Random.Range(0, RandomOnEnable.z);
            transform.eulerAngles = new Vector3(x, y, z);
        }

        void Update()
        {
            // Uses the game's scaled delta when a WbtTree instance exists, and Unity's frame time
            // otherwise.
            if (WbtTree.Instance)
            {
                transform.Rotate(RotationSpeed * WbtTree.GeneralDeltaTime, WorldSpace ? Space.World : Space.Self);
            }
            else
            {
                transform.Rotate(RotationSpeed * Time.deltaTime, WorldSpace ? Space.World : Space.Self);
            }
        }
    }
}

/*
 * Stores a platform's width, set in the inspector, and its world position, captured once in Awake.
 */
using UnityEngine;

namespace _VeldaRia.Scripts
{
    public class PlatformInfo : MonoBehaviour
    {
        public float Width;

        public Vector2 Position;

        private void Awake()
        {
            Position = transform.position;
        }
    }
}

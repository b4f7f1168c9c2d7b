/*
 * Casts a ray straight down from a given point, up to Distance, against LayerMask. It draws the
 * ray in yellow for debugging and reports where the ray first meets ground.
 */
using UnityEngine;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActorComponentFindGround : MonoBehaviour
    {
        public LayerMask LayerMask;
        public float Distance;

        public bool FindGround(Vector2 origin, out Vector2 groundPos)
        {
            var hitInfo = Physics2D.Raycast(origin, Vector2.down, Distance, LayerMask);
            Debug.DrawRay(origin, Vector2.down * Distance, Color.yellow);
            if (hitInfo)
            {
                // Hit distance is measured along the ray from origin, so this is the hit point:
                // origin (3,5) with a hit 2 below gives (3,3).
                groundPos = origin + hitInfo.distance * Vector2.down;
                return true;
            }

            groundPos = Vector2.zero;
            return false;
        }
    }
}

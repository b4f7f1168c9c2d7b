/*
 * Copies a LineRenderer's positions into the Points array and records how many were copied. It
 * does this once in Awake and, while EveryUpdate is set, every frame.
 */
using UnityEngine;

namespace _VeldaRia.Scripts
{
    public class WalkPath : MonoBehaviour
    {
        [SerializeField]
        public LineRenderer LineRenderer;

        public Vector3[] Points = new Vector3[10];

        public int Num;

        public bool EveryUpdate = true;
        private void Awake()
        {
            Num = GetPath(Points);
        }

        private void Update()
        {
            if (EveryUpdate)
            {
                Num = GetPath(Points);
            }
        }

        private int GetPath(Vector3[] points)
        {
            // GetPositions fills the array up to its length and returns the number written. With
            // the default ten slots, a longer line is cut to ten points.
            return LineRenderer.GetPositions(points);
        }
    }
}

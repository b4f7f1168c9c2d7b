using UnityEngine;

namespace _VeldaRia.Scripts
{
    /// <summary>
    /// Spreads the chain nodes evenly from the origin offset along the origin-to-target line.
    /// </summary>
    public class HammerChain : MonoBehaviour
    {
        public Transform Origin;
        public Transform Target;
        public int ChainNodeNum;
        public float StartOffset;
        public float EndOffset;

        [SerializeField]
        private Transform[] ChainNodes;

        private void Start()
        {
            // The serialized array length replaces the inspector count, so ChainNodeNum always
            // matches the array.
            ChainNodeNum = ChainNodes.Length;
        }

        private void Update()
        {
            var originPos = Origin.localPosition;
            var targetPos = Target.localPosition;
            var dir = (targetPos - originPos).normalized;
            originPos += StartOffset * dir;
            targetPos += EndOffset * dir;


            // Needs at least two nodes. With five nodes and a 4-unit span the spacing is 1,
            // putting the nodes at 0, 1, 2, 3 and 4 units past the offset origin. The nodes sit
            // under Origin, so the offset origin is StartOffset along the line in Origin's frame.
            var posOffset = (1f / (ChainNodeNum - 1)) * (targetPos - originPos);
            for (int i = 0; i < ChainNodeNum; i++)
            {
                ChainNodes[i].localPosition = StartOffset * dir + i * posOffset;
            }
        }
    }
}

/*
 * Steps 2D physics by script with the general node's scaled fixed step, so physics slows down with
 * that scale and freezes at zero.
 */
using UnityEngine;

namespace ALRARO
{
    public class WbtPhysics : MonoBehaviour
    {
        public static int Frame;

        private void Awake()
        {
            Physics2D.simulationMode = SimulationMode2D.Script;
        }

        private void FixedUpdate()
        {
            if (WbtTree.IsGeneralScaleNotZero())
            {
                Physics2D.Simulate(WbtTree.GeneralFixedDeltaTime);
            }
        }
    }
}

/*
 * Returns the pulled int widened to a float.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlValueIntToFloat : MonoBehaviour
    {
        public FlowInput2<int> Value;

        public float Execute()
        {
            return Value.Pull();
        }
    }
}

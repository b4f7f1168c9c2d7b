/*
 * Pulls a value and passes it, with the From1, To1, From2 and To2 bounds, to Utility.ClampRemap,
 * returning that result.
 */
using EvroVel.Tool;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlValueRemap : MonoBehaviour
    {
        public FlowInput2<float> ValueSource;
        public float From1;
        public float To1;
        public float From2;
        public float To2;

        public float GetRemappedValue()
        {
            return Utility.ClampRemap(ValueSource.Pull(), From1, To1, From2, To2);
        }
    }
}

/*
 * Floors the pulled float to an int, so 2.9 becomes 2 and −0.1 becomes −1.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlValueFloatToInt : MonoBehaviour
    {
        public FlowInput2<float> ValueSource;

        public int GetValue()
        {
            return Mathf.FloorToInt(ValueSource.Pull());
        }
    }
}

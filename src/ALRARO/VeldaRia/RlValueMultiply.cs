/*
 * Output floors Input times Multiplier. For example, 7 × 0.5 gives 3, while −7 × 0.5 gives −4.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ALRARO.VeldaRia
{
    public class RlValueMultiply : MonoBehaviour
    {
        public FlowInput2<int> Input;
        public float Multiplier;
        public int Output => Mathf.FloorToInt(Input.Pull() * Multiplier);
    }
}

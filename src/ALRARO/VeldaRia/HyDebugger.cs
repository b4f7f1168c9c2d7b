/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class HyDebugger : MonoBehaviour
    {
    }
}

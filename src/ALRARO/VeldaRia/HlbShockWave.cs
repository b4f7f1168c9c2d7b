/*
 * Declares a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class HlbShockWave : MonoBehaviour
    {
        
    }
}

/*
 * Holds a single string in Value for other components to read.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ALRARO.VeldaRia
{
    public class RlStringStore : MonoBehaviour
    {
        public string Value;
    }
}

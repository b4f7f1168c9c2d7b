/*
 * An empty component that declares no fields or behaviour of its own.
 */
using UnityEngine;

namespace _VeldaRia.Scripts
{
    public class FootHold : MonoBehaviour
    {
        
    }
}

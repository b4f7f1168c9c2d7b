/*
 * Holds one float for other logic to read; data serialized under the name Multiplier loads into
 * it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class RlSimpleFloat : MonoBehaviour
{
    [FormerlySerializedAs("Multiplier")]
    public float FloatValue = 1f;
}

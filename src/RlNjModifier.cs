/*
 * Offers a Modify method that takes a float by reference and leaves it unchanged.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlNjModifier : MonoBehaviour
{
    public void Modify(ref float value)
    {
    }
}

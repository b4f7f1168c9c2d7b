/*
 * Vector2 form of the ult-level override, usable as a component.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlUltOverrideVector2 : RlUltOverride<Vector2>
    {
    }
}

/*
 * Float form of the ult-level override, usable as a component.
 */
namespace ALRARO.VeldaRia
{
    public class RlUltOverrideFloat : RlUltOverride<float>
    {
    }
}

/// <summary>
/// Tests a damage type's bit, 1 &lt;&lt; value, in a mask: type 3 tests bit value 8.
/// </summary>
public static class DamageTypeMaskTool
{
    public static bool Check(this DamageType damageType, DamageTypeMask damageTypeMask)
    {
        DamageTypeMask damageTypeMaskInterest = (DamageTypeMask)(1 << (int)damageType);
        return (damageTypeMask & damageTypeMaskInterest) != 0;
    }
}

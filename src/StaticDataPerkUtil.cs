/*
 * Extension checks that classify perk data by its type and keys.
 */
using ALRARO.VeldaRia;

public static class StaticDataPerkUtil
{
    /// <summary>
    /// Both conditions must hold: an Ult-type perk in any other exclusive group does not count.
    /// </summary>
    public static bool IsUlt(this StaticDataPerk perk) => perk.Type == PerkType.Ult && perk.ExclusiveGroupKey == "Ult";


    /// <summary>
    /// 是否是可合成道具
    /// </summary>
    public static bool IsMergeResult(this StaticDataPerk perk) => perk.Type == PerkType.Item && perk.PrerequisiteKeys.Length >= 2;
}

using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 英雄定义
/// </summary>
[CreateAssetMenu(menuName = "VeldaRia / Table / Hero", fileName = "StaticDataHeroCard_HeroKey")]
public class StaticDataHero : ScriptableObject
{
    /// <summary>
    /// 英雄 Id
    /// </summary>
    public int Id;
    /// <summary>
    /// 英雄别称（方便协作）
    /// </summary>
    public string HeroKey;

    [Header("Meta")]
    /// <summary>
    /// 本地化标题
    /// </summary>
    public string TitleKey;
    /// <summary>
    /// 大图标
    /// </summary>
    public Sprite IconWhole;
    /// <summary>
    /// 小图标
    /// </summary>
    public Sprite IconHalf;

    public Sprite Background;
    /// <summary>
    /// 部族
    /// </summary>
    public CombatTribe Tribe;

    /// <summary>
    /// 选项
    /// </summary>
    public StaticDataPick Pick;

    /// <summary>
    /// 英雄可以拾取
    /// </summary>
    public bool Enable = true;

    private void AutoGenerateKeys()
    {
        // The title key is derived from HeroKey, so renaming HeroKey changes which localization
        // entry is used.
        TitleKey = "hero_title_" + HeroKey;
    }
}

/*
 * Designer-filled asset for one theme: name key and icon, map panel art, a music event, a
 * difficulty group, normal combat stage prefabs with their wave and guest tribes, and the theme's
 * boss and special adventures.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

/// <summary>
/// 主题资产，策划填写
/// </summary>
[CreateAssetMenu(menuName = "Config / Theme")]
public class HyTheme : ScriptableObject
{
    public string NameKey = "主题名字";
    public string Key;
    public Sprite Icon;

    public int MapFriendSkinIndex;
    public Sprite MapPanelDecoratorUp;
    public Sprite MapPanelDecoratorBottom;
    public Sprite MapPanelDecoratorBottomRight;
    public AK.Wwise.Event BgmEvent;
    public bool IsFinal;
    public StepDifficultyConfigGroup StepDifficultyConfigGroup;

    public GameObject[] NormalCombatStagePrefabs;
    public NormalRoomWrapper NormalCombatConfig;

    [Serializable]
    public class NormalRoomWrapper
    {
        public CombatTribe[] WaveTribes;
        public CombatTribe[] GuestTribes;
    }

    // 主题的专属Boss挑战、奇遇配置
    public StaticDataAdventure BossAdventures;
    /// <summary>
    /// FormerlySerializedAs keeps assets saved under the old field name loading into this field.
    /// </summary>
    [FormerlySerializedAs("NormalAdventures")] public StaticDataAdventure[] StrangeAdventures;
}

/*
 * Perk definition asset with runtime logic, display keys, owner links to a hero, weapon or
 * element, exclusivity and prerequisite key lists, and shop options.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Perk", fileName = "StaticDataPerk_HeroKey_PerkKey")]
    public class StaticDataPerk : ScriptableObject
    {
        public int Id;
        
        public string PerkKey;

        public bool Enabled = true;

        public GameObject RuntimeLogic;

        public PerkType Type;

        public string TitleKey;

        public string DescKey;

        public string TriviaKey;
        
        public bool ShowTriviaInWiki;

        public Sprite Icon;

        public string CornerMarkText = "";

        /// <summary>
        /// NonSerialized keeps this colour out of saved data, so every loaded instance takes this
        /// in-code default, with alpha 0.85.
        /// </summary>
        [NonSerialized]
        public Color CornerMarkColor = new Color(1, 0.85f, 0, 0.85f);

        public StaticDataHero BelongsToHero;

        public StaticDataWeapon BelongsToWeapon;

        public StaticDataElement BelongsToElement;

        public bool Exclusive;
        [Tooltip("独占的一组用同一个 Key")]
        public string ExclusiveGroupKey;
        [Tooltip("前置条件。多个前置条件是且关系")]
        public string[] PrerequisiteKeys;
        [Tooltip("用于实现或关系的前置条件")]
        public string[] ProvideGroupKeys;
        [Tooltip("获得这个 perk 后，会让哪些 perk 不再出现")]
        public string[] BypassKeys;

        public bool SellInFriend = true;
        
        public int Price = 50;

        /// <summary>
        /// Overwrites both keys from PerkKey: a PerkKey of Dash gives perk_title_Dash and
        /// perk_desc_Dash.
        /// </summary>
        private void AutoGenerateKeys()
        {
            TitleKey = "perk_title_" + PerkKey;
            DescKey = "perk_desc_" + PerkKey;
        }
    }
}

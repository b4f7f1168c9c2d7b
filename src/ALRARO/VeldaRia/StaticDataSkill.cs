/*
 * Skill definition asset with an ID, a GP-cost flag, a default cooldown, an icon, a key and text.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Skill", fileName = "StaticDataSkill_SkillKey")]
    public class StaticDataSkill : ScriptableObject
    {
        [Header("主键(自动生成)")]
        public int Id;

        [Header("数值")]
        public bool CostGp;
        
        /// <summary>
        /// Base cooldown before RuntimeLogicSkill applies the slot multiplier; data saved as
        /// CooldownTime still loads here.
        /// </summary>
        [FormerlySerializedAs("CooldownTime")]
        public float DefaultCd;

        [Header("图标")]
        public Sprite Icon;
        
        [Header("唯一字符串(自动生成 和 runtime logic asset 的名字一致)")]
        public string SkillKey = "HatAttack";

        [Header("文本")]
        public string Title = "HatAttack";

        public string Desc = "Desc";
    }
}

/*
 * Pick definition asset covering runtime logic, category, text keys, consume sound and effect,
 * shop price, consume count, scale, bounce counts, attraction and protect time.
 */
using AK.Wwise;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Pick", fileName = "StaticDataPick_PickKey")]
    public class StaticDataPick : ScriptableObject
    {
        public int Id;
        
        public string PickKey;

        public Sprite Icon;

        public GameObject RuntimeLogic;

        [Header("Meta")]
        public global::PickType Type;

        public string TitleKey;

        public string DescKey;

        public string FeedbackKey;

        public string TriviaKey;
        
        public bool ShowTriviaInWiki;

        [Header("Effects")]
        public AK.Wwise.Event SfxOnConsume;
        
        public VfxPtrSO VfxOnConsume;

        public int DiarrheaValue;

        [Header("路边摊")]
        public bool SellInFriend;
        
        public int Price;

        [Header("是否显示边框")]
        public bool ShowFrame;

        [Header("保护时间")]
        public bool OverrideProtectTime;
        
        [Header("能被吃几次")]
        public int ConsumeTime = 1;

        [Header("大小")]
        public float Scale = 1;

        [Header("常规弹跳次数")]
        public int NormalBounceCount = 15;

        [Header("警告弹跳次数")]
        public int WarningBounceCount = 5;

        [Header("是否可以吸")]
        public bool Attractable = true;

        /// <summary>
        /// This field has no header of its own, so the inspector shows it directly below the 是否可以吸
        /// group.
        /// </summary>
        public float ProtectTime = 0.33f;
    }
}

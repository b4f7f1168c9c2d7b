/*
 * Buff definition asset linking a runtime logic object with its icon, looping effect, Wwise sound
 * on add, UI colours, and default lifetime and stack capacity.
 */
using AK.Wwise;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Buff", fileName = "StaticDataBuff_BuffKey")]
    public class StaticDataBuff : ScriptableObject
    {
        public int Id;
        
        public string BuffKey;

        public GameObject RuntimeLogic;

        public Sprite Icon;

        public bool ShowStackCount;

        [Header("Vfx")]
        public VfxPtrSO VfxLoop;
        
        [Header("Sfx")]
        public AK.Wwise.Event SfxOnAdd;

        [Header("UI")]
        public bool ShowIcon = true;

        public Color FrameColor = Color.white;

        /// <summary>
        /// The default background is white at 20% opacity.
        /// </summary>
        public Color BgColor = new Color(1, 1, 1, 0.2f);

        [Header("Constrains")]
        public float DefaultLifeTime = -1f;

        public int DefaultStackCapacity = 1;
    }
}

/*
 * Progress entry asset holding a title key, icon and background sprites, a reward key and type,
 * and an experience amount.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class StaticDataProgress : ScriptableObject
    {
        public string ProgressKey;
            
        public string TitleKey;

        public Sprite Icon;
        
        public Sprite Bg;

        public string RewardKey;

        public string RewardType;

        public int ExperienceDelta;
    }
}

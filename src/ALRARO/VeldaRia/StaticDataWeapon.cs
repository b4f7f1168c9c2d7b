/*
 * Weapon definition asset with a prefab, display order, swappable flag, title, icon, and left and
 * right description texts and sprites.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Weapon", fileName = "StaticDataWeapon_WeaponKey")]
    public class StaticDataWeapon : ScriptableObject
    {
        public int Id;
        
        public string WeaponKey;

        public GameObject WeaponPrefab;

        [FormerlySerializedAs("Order")]
        public int DisplayOrder;

        public bool Swappable;

        public string Title;

        public Sprite Icon;

        /// <summary>
        /// Multiline gives this string a multi-line text box in the inspector.
        /// </summary>
        [Multiline]
        public string DescL;
        
        [Multiline]
        public string DescR;
        
        public Sprite SpriteL;

        public Sprite SpriteR;
    }
}

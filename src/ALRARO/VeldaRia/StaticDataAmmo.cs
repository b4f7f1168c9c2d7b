/*
 * Ammo definition asset holding a key, title, colour, icon, description, a fake arrow prefab and
 * bow effect, integer counts with defaults, and a sound flag. It has no behaviour of its own.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Ammo", fileName = "StaticDataAmmo_AmmoKey")]
    public class StaticDataAmmo : ScriptableObject
    {
        public int Id;
        
        public string AmmoKey;

        public string Title;

        public Sprite Icon;

        public int MaxCount = 30;

        public Color TitleColor = Color.white;

        public string Desc;

        public GameObject FakeArrowPrefab;

        public VfxPtrSO BowVfx;

        public int PickCount = 10;

        public int SwapperCount = 10;

        public bool PlaySfxOnEveryCreate;
    }
}

/*
 * Lists five pick categories, each carrying a LanguageKey attribute with its own string key.
 */
namespace ALRARO.VeldaRia
{
    public enum PickType
    {
        [LanguageKey("pick_type_ultra_sweet")]
        UltraSweet,
        
        [LanguageKey("pick_type_sweet")]
        Sweet,
        
        [LanguageKey("pick_type_sour")]
        Sour,
        
        [LanguageKey("pick_type_bitter")]
        Bitter,
        
        [LanguageKey("pick_type_special")]
        Special,
    }
}

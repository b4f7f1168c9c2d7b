/*
 * Maps language codes to fonts and materials. OnEnable builds a lookup from the All array. Each
 * ApplyTo overload swaps the font of one kind of text component to the current language's entry:
 * TMP components get the font asset and shared material, Text gets the Font, and TextMesh also
 * gets its renderer material from that font.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class HyLocalizationStyle : ScriptableObject
{
    [Serializable]
    public class Wrapper
    {
        [FormerlySerializedAs("LanguageName")] public string LanguageCode;
        public Font              Font;
        public TMP_FontAsset     TmpFontAsset;
        public Material          Material;
    }
    
    
    public Wrapper[] All;
    private Dictionary<string, Wrapper> _dic;
    private void OnEnable()
    {
        _dic = new Dictionary<string, Wrapper>();
        foreach (var wrapper in All)
        {
            // Dictionary.Add throws on a duplicate LanguageCode.
            _dic.Add(wrapper.LanguageCode, wrapper);
        }
    }
    /// <summary>
    /// Throws KeyNotFoundException when the current language has no entry.
    /// </summary>
    private Wrapper GetCurrentWrapper() => _dic[LocalizationManager.CurrentLanguageCode];
    
    public void ApplyTo(TextMeshProUGUI comp)
    {
        comp.font = GetCurrentWrapper().TmpFontAsset;
        comp.fontSharedMaterial = GetCurrentWrapper().Material;
    }
    public void ApplyTo(TextMeshPro comp)
    {
        comp.font = GetCurrentWrapper().TmpFontAsset;
        comp.fontSharedMaterial = GetCurrentWrapper().Material;
    }
    public void ApplyTo(Text comp)
    {
        comp.font = GetCurrentWrapper().Font;
    }
    public void ApplyTo(TextMesh comp)
    {
        var font = GetCurrentWrapper().Font;
        comp.font = font;
        // The renderer must use the font's material so it samples the glyph texture of the new
        // font.
        comp.GetComponent<MeshRenderer>().sharedMaterial = font.material;
    }
}

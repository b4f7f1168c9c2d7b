/*
 * On enable, shows each icon only when its code equals the current language code and hides the
 * rest; entries that share a code all show.
 */
using System;
using UnityEngine;

public class RegionHack : MonoBehaviour
{
    [Serializable]
    public class CodeIconPair
    {
        public string LanguageCode;
        public GameObject Icon;
    }

    public CodeIconPair[] IconByCode;

    void OnEnable()
    {
        foreach (var iconPair in IconByCode)
        {
            iconPair.Icon.SetActive(iconPair.LanguageCode == LocalizationManager.CurrentLanguageCode);
        }
    }
}

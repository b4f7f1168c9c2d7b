using System;

namespace ALRARO.VeldaRia
{
    /// <summary>
    /// The text key that shows an enum value to the player.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageKeyAttribute : Attribute
    {
        public readonly string Key;

        public LanguageKeyAttribute(string key)
        {
            Key = key;
        }
    }
}

/*
 * Attribute definition asset with base and cap values, plus a formatter that turns a raw integer
 * into display text according to Type.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Attribute", fileName = "StaticDataAttribute_AttributeKey")]
    public class StaticDataAttribute : ScriptableObject
    {
        public enum TypeEnum
        {
            Default = 0,
            UseNumDivider = 1,
            PercentageDelta = 2,
            Hp = 4
        }

        public int Id;
        
        public string AttributeKey;

        public TypeEnum Type;

        public string PrefixZero;

        public string Suffix;

        public string TitleKey;

        public int InitialValue;

        public int MaxValue;

        public Sprite PopupTextIcon;

        public Sprite EscIcon;

        public bool ShowSignOnPositive = true;
        
        private void AutoGenerateKeys()
        {
            TitleKey = "attribute_title_" + AttributeKey;
        }

        /// <summary>
        /// Number formatting follows the current culture, so the decimal separator can vary.
        /// </summary>
        public string ToDisplayText(int value)
        {
            switch (Type)
            {
                // Example: value 5 with Suffix "%" and ShowSignOnPositive set gives "+5%".
                // Negative values keep their own minus sign, and PrefixZero appears only for 0.
                case TypeEnum.Default:
                    int num = value;
                    string text = "";
                    if (ShowSignOnPositive && value > 0)
                    {
                        text = "+";
                    }

                    string prefix = "";
                    if (value == 0)
                    {
                        prefix = PrefixZero;
                    }
                    return string.Format("{0}{1}{2}{3}", prefix, text, num, Suffix);
                case TypeEnum.UseNumDivider:
                    // Treats the value as hundredths: 150 shows as 1.5.
                    return $"{value / 100.0f:0.0}";
                case TypeEnum.PercentageDelta:
                    // Measured from 100: 120 gives +20%, 80 gives -20% and 100 gives +0%.
                    int percent = value - 100;
                    string sign = percent >= 0 ? "+" : "";
                    return $"{sign}{percent}%";
                case TypeEnum.Hp:
                    // Hundredths shown as a whole number: 1200 shows as 12.
                    return $"{value / 100.0f:0}";
                default:
                    return $"{value}";
            }
        }
    }
}

// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset and FontStyles: the text is kept and shown through Engine.ShowText.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0,
        Bold = 0x1,
        Italic = 0x2,
        Underline = 0x4,
        LowerCase = 0x8,
        UpperCase = 0x10,
        SmallCaps = 0x20,
        Strikethrough = 0x40,
        Superscript = 0x80,
        Subscript = 0x100,
        Highlight = 0x200
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [NonSerialized] private bool m_textShown;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                m_textShown = gameObject.activeInHierarchy;
                Engine.ShowText(this, value ?? "");
            }
        }

        // A text given while hidden is shown when it first becomes visible, as a person sees it appear.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_textShown && !string.IsNullOrEmpty(m_text))
            {
                Engine.ShowText(this, m_text);
                m_textShown = true;
            }
        }

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}

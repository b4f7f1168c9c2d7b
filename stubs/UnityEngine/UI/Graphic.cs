// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image and Text (Unity UI): they hold their values, no drawing; a text is shown like TMP_Text's.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            // With no material set this returns null, unlike Unity UI, which falls back to
            // defaultMaterial.
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private string m_Text = "";

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                {
                    return;
                }
                // A null value is stored as it is, so text then reads back null; Unity UI's Text
                // stores an empty string instead.
                m_Text = value;
                Engine.ShowText(this, value ?? "");
            }
        }

        // A text that becomes visible (its object active in the hierarchy, the component enabled) is shown.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!string.IsNullOrEmpty(m_Text))
            {
                Engine.ShowText(this, m_Text);
            }
        }
    }
}

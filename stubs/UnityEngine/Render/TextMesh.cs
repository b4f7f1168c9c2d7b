// Stand-in for UnityEngine's TextMesh and LODGroup (Unity engine): values kept; TextMesh text is shown as a screen line.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        private string textValue = "";

        public string text
        {
            get => textValue;
            set
            {
                if (textValue == value)
                {
                    return;
                }
                textValue = value;
                Engine.ShowText(this, value);
            }
        }

        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
    }

    public class LODGroup : Component
    {
        public bool enabled { get; set; } = true;
        public int lodCount => 0;

        public void RecalculateBounds()
        {
        }
    }
}

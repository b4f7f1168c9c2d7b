// Stand-in for UnityEngine's Texture, Texture2D, Sprite and Font (Unity engine): sizes and names only, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int widthValue;
        protected int heightValue;

        public virtual int width => widthValue;
        public virtual int height => heightValue;
    }

    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }
    }

    public class Sprite : Object
    {
        private Texture2D textureValue;
        private Rect rectValue;
        private Vector2 pivotValue;
        private float pixelsPerUnitValue = 100f;

        private Sprite()
        {
        }

        // pivot is given normalised (0..1 of the rect), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                textureValue = texture,
                rectValue = rect,
                pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnitValue = pixelsPerUnit > 0f ? pixelsPerUnit : 100f,
            };
        }

        public Texture2D texture => textureValue;
        public Rect rect => rectValue;
        public Rect textureRect => rectValue;

        // In pixels from the rect's bottom left corner.
        public Vector2 pivot => pivotValue;
        public float pixelsPerUnit => pixelsPerUnitValue;

        // Local bounds in units, around the pivot; depth 0.2 as Unity gives sprites.
        public Bounds bounds
        {
            get
            {
                float w = rectValue.width / pixelsPerUnitValue;
                float h = rectValue.height / pixelsPerUnitValue;
                var center = new Vector3(w * 0.5f - pivotValue.x / pixelsPerUnitValue, h * 0.5f - pivotValue.y / pixelsPerUnitValue, 0f);
                return new Bounds(center, new Vector3(w, h, 0.2f));
            }
        }
    }

    public class Font : Object
    {
        public Material material;

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}

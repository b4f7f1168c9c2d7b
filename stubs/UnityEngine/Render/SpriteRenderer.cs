// Stand-in for UnityEngine's SpriteRenderer (Unity engine): sprite, tint, flips and size kept; bounds from the sprite, no drawing.
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2,
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2,
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite spriteValue;
        private Color colorValue = Color.white;
        private Vector2 sizeValue;
        private SpriteDrawMode drawModeValue;

        public Sprite sprite
        {
            get => spriteValue;
            set
            {
                spriteValue = value;
                if (drawModeValue == SpriteDrawMode.Simple && value != null)
                {
                    var b = value.bounds;
                    sizeValue = new Vector2(b.size.x, b.size.y);
                }
            }
        }

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }

        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public SpriteDrawMode drawMode
        {
            get => drawModeValue;
            set => drawModeValue = value;
        }

        public SpriteMaskInteraction maskInteraction { get; set; }

        // In Simple mode it follows the sprite; in Sliced and Tiled mode it is the drawn size.
        public Vector2 size
        {
            get => sizeValue;
            set => sizeValue = value;
        }

        internal override bool TryGetLocalBounds(out Bounds local, out bool worldSpace)
        {
            worldSpace = false;
            local = default;
            if (spriteValue == null)
            {
                return false;
            }
            var b = spriteValue.bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            if (drawModeValue != SpriteDrawMode.Simple)
            {
                var rect = spriteValue.rect;
                float px = rect.width > 0f ? spriteValue.pivot.x / rect.width : 0.5f;
                float py = rect.height > 0f ? spriteValue.pivot.y / rect.height : 0.5f;
                min = new Vector3(-px * sizeValue.x, -py * sizeValue.y, min.z);
                max = new Vector3((1f - px) * sizeValue.x, (1f - py) * sizeValue.y, max.z);
            }
            if (flipX)
            {
                (min.x, max.x) = (-max.x, -min.x);
            }
            if (flipY)
            {
                (min.y, max.y) = (-max.y, -min.y);
            }
            local = new Bounds((min + max) * 0.5f, max - min);
            return true;
        }
    }
}

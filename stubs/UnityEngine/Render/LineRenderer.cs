// Stand-in for UnityEngine's LineRenderer and TrailRenderer (Unity engine): points, widths and colours kept and read back, no drawing.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        // Points sit in a holder that knows its renderer, so a clone made field by field gets its
        // own copy on first use.
        private sealed class Points
        {
            public LineRenderer owner;
            public Vector3[] items = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        }

        private Points points;
        private bool useWorldSpaceValue = true;
        private float startWidthValue = 1f;
        private float endWidthValue = 1f;
        private Color startColorValue = Color.white;
        private Color endColorValue = Color.white;

        private Vector3[] P
        {
            get
            {
                if (points == null)
                {
                    points = new Points { owner = this };
                }
                else if (points.owner != (object)this)
                {
                    points = new Points { owner = this, items = (Vector3[])points.items.Clone() };
                }
                return points.items;
            }
        }

        internal override string DefaultShaderName => "Sprites/Default";

        public int positionCount
        {
            get => P.Length;
            set
            {
                var items = P;
                Array.Resize(ref items, Math.Max(0, value));
                points.items = items;
            }
        }

        // Out of range indexes change nothing, as in Unity (which logs an error).
        public void SetPosition(int index, Vector3 position)
        {
            var items = P;
            if (index >= 0 && index < items.Length)
            {
                items[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            var items = P;
            return index >= 0 && index < items.Length ? items[index] : Vector3.zero;
        }

        public void SetPositions(Vector3[] positions)
        {
            var items = P;
            Array.Copy(positions, items, Math.Min(positions.Length, items.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            var items = P;
            int count = Math.Min(positions.Length, items.Length);
            Array.Copy(items, positions, count);
            return count;
        }

        public bool useWorldSpace
        {
            get => useWorldSpaceValue;
            set => useWorldSpaceValue = value;
        }

        public bool loop { get; set; }

        public float startWidth
        {
            get => startWidthValue;
            set => startWidthValue = value;
        }

        public float endWidth
        {
            get => endWidthValue;
            set => endWidthValue = value;
        }

        public float widthMultiplier { get; set; } = 1f;

        public Color startColor
        {
            get => startColorValue;
            set => startColorValue = value;
        }

        public Color endColor
        {
            get => endColorValue;
            set => endColorValue = value;
        }

        /// <summary>
        /// The box is fitted to the points alone, so the line's width adds no thickness here.
        /// Unity's bounds for a line renderer take in its width.
        /// </summary>
        internal override bool TryGetLocalBounds(out Bounds local, out bool worldSpace)
        {
            var items = P;
            worldSpace = useWorldSpaceValue;
            local = default;
            if (items.Length == 0)
            {
                return false;
            }
            local = new Bounds(items[0], Vector3.zero);
            foreach (var p in items)
            {
                local.Encapsulate(p);
            }
            return true;
        }
    }

    // No trail is drawn, so it holds no points; its settings are kept.
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount => 0;

        public void Clear()
        {
        }
    }
}

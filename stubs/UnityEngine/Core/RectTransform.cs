// Stand-in for UnityEngine's RectTransform (Unity engine): anchors, pivot, size and anchored position worked out
// against the parent rectangle as Unity does; no layout or rendering.
namespace UnityEngine
{
    /// <summary>
    /// Keeps anchors, pivot, sizeDelta and anchoredPosition as fields and works out rect, offsets
    /// and local position from them on each read, against the parent RectTransform's rect; a parent
    /// that is not a RectTransform counts as zero size at the origin.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_AnchoredPosition;
        private float m_PosZ;

        internal RectTransform()
        {
        }

        internal override Vector3 LocalPos
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector3(m_AnchoredPosition.x + r.x, m_AnchoredPosition.y + r.y, m_PosZ);
            }
            set
            {
                Vector2 r = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_PosZ = value.z;
            }
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set => m_AnchoredPosition = value;
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_PosZ);
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                m_PosZ = value.z;
            }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => m_AnchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => m_AnchorMax = value;
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => m_Pivot = value;
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[i] = size - ParentSize()[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = delta;
        }

        /// <summary>
        /// A null array or one with fewer than four elements throws here, unlike Unity, which logs
        /// an error and returns without writing any corners.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        /// <summary>
        /// GetLocalCorners fills the array first, so a null or short array throws here too, where
        /// Unity logs an error and returns.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        private Vector2 ParentSize() => parentRef is RectTransform p ? p.Size() : Vector2.zero;

        private Vector2 Size() => m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize());

        private Vector2 AnchorReference()
        {
            if (!(parentRef is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            Vector2 anchor = new Vector2(
                Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return pr.min + Vector2.Scale(anchor, pr.size);
        }
    }
}

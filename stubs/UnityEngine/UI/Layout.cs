// Stand-in for UnityEngine.UI's layout groups and LayoutRebuilder (Unity UI): settings are held, no layout pass.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected bool m_ReverseArrangement;

        public bool reverseArrangement
        {
            get { return m_ReverseArrangement; }
            set { m_ReverseArrangement = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both methods here are empty, so no layout is worked out and children keep their
        /// positions and sizes; Unity recalculates the layout at once or on the next layout pass.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}

// Stand-in for UnityEngine.UI's ScrollRect (Unity UI): holds its content and settings and moves the content when asked; no dragging physics.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        /// <summary>
        /// Empty, as is OnEndDrag: a drag neither moves the content nor gives it velocity, unlike
        /// Unity UI's ScrollRect.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null)
            {
                return;
            }
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                position.x = current.x;
            }
            if (!m_Vertical)
            {
                position.y = current.y;
            }
            if (position != current)
            {
                m_Content.anchoredPosition = position;
            }
        }
    }
}

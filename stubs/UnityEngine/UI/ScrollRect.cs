// Stand-in for the Unity engine: ScrollRect, a scroll view (positions are kept, nothing moves by itself).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>
        /// Only stored here; Unity derives normalizedPosition from where the content sits, and its
        /// setter moves the content.
        /// </summary>
        [SerializeField]
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_NormalizedPosition[axis] == value)
                return;
            if (axis == 0)
                m_NormalizedPosition.x = value;
            else
                m_NormalizedPosition.y = value;
            m_Velocity[axis] = 0f;
            // Fires at once per changed axis, so one normalizedPosition set can fire twice; Unity
            // fires from LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        protected override void OnDisable()
        {
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}

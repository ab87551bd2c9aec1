// Stand-in for the Unity engine's UI ScrollRect and Scrollbar: a view onto a content rectangle larger than it.
// Moving a scrollbar's value (0 at the left or bottom, 1 at the right or top) moves the content so that part of
// it shows in the view. Dragging and the mouse wheel do not move it here.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        RectTransform m_Content;
        [SerializeField]
        bool m_Horizontal = true;
        [SerializeField]
        bool m_Vertical = true;
        [SerializeField]
        float m_ScrollSensitivity = 1f;
        [SerializeField]
        Scrollbar m_HorizontalScrollbar;
        [SerializeField]
        Scrollbar m_VerticalScrollbar;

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

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                Unhook();
                m_HorizontalScrollbar = value;
                Hook();
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                Unhook();
                m_VerticalScrollbar = value;
                Hook();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Hook();
        }

        protected override void OnDisable()
        {
            Unhook();
            base.OnDisable();
        }

        /// <summary>
        /// Hook listens only to the stub's own valueChanged event, and nothing here writes the
        /// content's position back into a scrollbar, so the link runs one way; Unity's ScrollRect
        /// listens to Scrollbar.onValueChanged and also sets each scrollbar's value as the content
        /// moves.
        /// </summary>
        void Hook()
        {
            if (!isActiveAndEnabled)
                return;
            if (m_HorizontalScrollbar != null)
                m_HorizontalScrollbar.valueChanged += SetHorizontalNormalizedPosition;
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.valueChanged += SetVerticalNormalizedPosition;
        }

        void Unhook()
        {
            if (m_HorizontalScrollbar != null)
                m_HorizontalScrollbar.valueChanged -= SetHorizontalNormalizedPosition;
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.valueChanged -= SetVerticalNormalizedPosition;
        }

        void SetHorizontalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 0);
        }

        void SetVerticalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 1);
        }

        /// <summary>Moves the content along the axis so that its hidden part lies that share before the view.</summary>
        void SetNormalizedPosition(float value, int axis)
        {
            // The view is always this object's own rectangle: unlike Unity's ScrollRect, there is
            // no viewport field to point the view at a child.
            var view = transform as RectTransform;
            if (m_Content == null || view == null)
                return;
            m_Content.PlaceFromRoot();
            var contentRect = m_Content.rect;
            var low = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(contentRect.x, contentRect.y)));
            var high = view.InverseTransformPoint(m_Content.TransformPoint(
                new Vector3(contentRect.x + contentRect.width, contentRect.y + contentRect.height)));
            var viewRect = view.rect;
            var contentMin = axis == 0 ? Mathf.Min(low.x, high.x) : Mathf.Min(low.y, high.y);
            var contentSize = axis == 0 ? Mathf.Abs(high.x - low.x) : Mathf.Abs(high.y - low.y);
            var viewMin = axis == 0 ? viewRect.x : viewRect.y;
            var viewSize = axis == 0 ? viewRect.width : viewRect.height;
            var hidden = contentSize - viewSize;
            var offset = viewMin - value * hidden - contentMin;
            if (Mathf.Approximately(offset, 0))
                return;
            var shift = axis == 0 ? new Vector3(offset, 0) : new Vector3(0, offset);
            m_Content.position += view.TransformPoint(shift) - view.TransformPoint(Vector3.zero);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField]
        float m_Value;

        /// <summary>
        /// Internal, so only code in this assembly can listen; unlike Unity's Scrollbar, there is
        /// no public onValueChanged.
        /// </summary>
        internal event Action<float> valueChanged;

        /// <summary>The handle's position, from 0 to 1.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                var clamped = Mathf.Clamp01(value);
                if (m_Value == clamped)
                    return;
                m_Value = clamped;
                if (valueChanged != null)
                    valueChanged(clamped);
            }
        }
    }
}

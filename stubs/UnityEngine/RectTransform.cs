// Stand-in for the Unity engine's RectTransform: a UI rectangle placed by anchors in its parent's rectangle. As in
// Unity, the anchored position is what is kept: the local position follows from it when the rectangle, its parent
// or its parent's rectangle changes, and a local position set through the Transform is taken back into it. A root
// canvas's rectangle is the screen's (see Canvas).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField]
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        Vector2 m_AnchoredPosition;
        [SerializeField]
        Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField]
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        /// <summary>The local position this rectangle put itself at last; another one was set through the Transform.</summary>
        [SerializeField]
        Vector3 placedAt;
        [SerializeField]
        bool placed;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set
            {
                Adopt();
                m_AnchorMin = value;
                Relayout();
            }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set
            {
                Adopt();
                m_AnchorMax = value;
                Relayout();
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set
            {
                Adopt();
                m_SizeDelta = value;
                Relayout();
            }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set
            {
                Adopt();
                m_Pivot = value;
                Relayout();
            }
        }

        /// <summary>The pivot's position from the anchors' reference point in the parent.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Adopt();
                return m_AnchoredPosition;
            }
            set
            {
                Adopt();
                m_AnchoredPosition = value;
                Place();
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                var position = anchoredPosition;
                return new Vector3(position.x, position.y, localPosition.z);
            }
            set
            {
                anchoredPosition = value;
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
                placedAt = localPosition;
            }
        }

        /// <summary>The lower left corner from the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        /// <summary>The upper right corner from the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        /// <summary>The rectangle in local space: its pivot is at the origin.</summary>
        public Rect rect
        {
            get
            {
                if (!(parent is RectTransform))
                {
                    var canvas = GetComponent<Canvas>();
                    if (canvas != null)
                        canvas.FitToScreen();
                }
                var parentSize = ParentRect.size;
                var width = parentSize.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                var height = parentSize.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        /// <summary>Makes the rectangle this size along the axis, its anchors as they are.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentSize = ParentRect.size;
            var delta = sizeDelta;
            if (axis == Axis.Horizontal)
                delta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            else
                delta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
            sizeDelta = delta;
        }

        Rect ParentRect
        {
            get
            {
                var parentRect = parent as RectTransform;
                return parentRect == null ? new Rect(0, 0, 0, 0) : parentRect.rect;
            }
        }

        Vector2 AnchorReference()
        {
            var parentRect = ParentRect;
            return new Vector2(
                parentRect.x + parentRect.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                parentRect.y + parentRect.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        /// <summary>Starts from the pose of the Transform it replaces, so its anchored position is where that one was.</summary>
        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            Adopt();
        }

        /// <summary>Takes a local position set through the Transform (or the first one) as the anchored position.</summary>
        void Adopt()
        {
            if (placed && localPosition == placedAt)
                return;
            var reference = AnchorReference();
            m_AnchoredPosition = new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
            placed = true;
            placedAt = localPosition;
        }

        /// <summary>Puts the local position where the anchored position says.</summary>
        void Place()
        {
            Adopt();
            var reference = AnchorReference();
            var position = new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, localPosition.z);
            if (position != localPosition)
                localPosition = position;
            placedAt = localPosition;
        }

        /// <summary>Places this rectangle and those under it, whose parent rectangle may have changed.</summary>
        void Relayout()
        {
            Place();
            foreach (var t in SelfAndDescendants())
                if (t != this && t is RectTransform)
                    ((RectTransform)t).Place();
        }

        /// <summary>Places the rectangles from the root down to this one, so world positions read right.</summary>
        internal void PlaceFromRoot()
        {
            var parentRect = parent as RectTransform;
            if (parentRect != null)
                parentRect.PlaceFromRoot();
            else
            {
                var canvas = GetComponent<Canvas>();
                if (canvas != null)
                    canvas.FitToScreen();
            }
            Place();
        }
    }
}

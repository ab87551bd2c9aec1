// Stand-in for the Unity engine's RectTransform: a UI rectangle placed by anchors in its parent's rectangle. The
// anchored position is kept in the local position, so the Transform maths applies as it is.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [field: SerializeField]
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField]
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField]
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        [field: SerializeField]
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        Rect ParentRect
        {
            get
            {
                var parentRect = parent as RectTransform;
                return parentRect == null ? new Rect(0, 0, 0, 0) : parentRect.rect;
            }
        }

        /// <summary>The rectangle in local space: its pivot is at the origin.</summary>
        public Rect rect
        {
            get
            {
                var parentSize = ParentRect.size;
                var width = parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                var height = parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * width, -pivot.y * height, width, height);
            }
        }

        /// <summary>The pivot's position from the anchors' reference point in the parent.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set
            {
                var reference = AnchorReference();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        Vector2 AnchorReference()
        {
            var parentRect = ParentRect;
            return new Vector2(
                parentRect.x + parentRect.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                parentRect.y + parentRect.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }
    }
}

// Stand-in for the Unity engine's event data: what the event system hands to the handlers (BaseEventData,
// PointerEventData for a pointer, AxisEventData for a move) and RaycastResult, one object found under a pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        /// <summary>Unity clears the used flag here; nothing here marks the data used, so it stays as it is.</summary>
        public void Reset()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }

        /// <summary>The object the pointer is over, and it with its parents that were sent an enter.</summary>
        public GameObject pointerEnter { get; set; }
        public List<GameObject> hovered = new List<GameObject>();

        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 moveVector { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        /// <summary>Where the pointer meets the object, in world space.</summary>
        public Vector3 worldPosition;
    }
}

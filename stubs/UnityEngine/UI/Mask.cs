// Stand-in for the Unity engine's UI Mask: its children show, and take raycasts, only inside its rectangle.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField]
        bool m_ShowMaskGraphic = true;

        /// <summary>Whether the mask's own graphic shows.</summary>
        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled ||
                   RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, sp, eventCamera);
        }
    }
}

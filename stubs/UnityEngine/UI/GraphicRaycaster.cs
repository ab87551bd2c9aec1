// Stand-in for the Unity engine's UI GraphicRaycaster: finds the graphics of its canvas under a screen point, the
// front-most (drawn last) first. A graphic is hit where its rectangle holds the point, when it is a raycast
// target, faces the viewer (unless reversed graphics are allowed) and the raycast filters above it let the point
// through. On a world-space canvas the point is where its event camera's ray (its worldCamera, else the main
// camera) meets each graphic's plane, ahead of the camera; reversed there means facing away from that camera.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects
        {
            None = 0
        }

        [SerializeField]
        bool m_IgnoreReversedGraphics = true;
        [SerializeField]
        BlockingObjects m_BlockingObjects = BlockingObjects.None;

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        /// <summary>What in the world in front of the canvas blocks its raycasts: nothing.</summary>
        public BlockingObjects blockingObjects
        {
            get { return m_BlockingObjects; }
            set { m_BlockingObjects = value; }
        }

        internal void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            Vector3 world = Vector3.zero;
            if (canvas == null)
                return;
            var worldSpace = !canvas.IsScreenSpace;
            if (!worldSpace && !canvas.ScreenToCanvasPoint(eventData.position, out world))
                return;
            var eventCamera = canvas.worldCamera;
            if (worldSpace && eventCamera == null)
                eventCamera = Camera.main;
            if (worldSpace && eventCamera == null)
                return;
            var drawn = canvas.transform.SelfAndDescendants()
                .Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.GetComponents<Graphic>())
                .Where(g => g.GetComponentInParent<Canvas>() == canvas).ToArray();
            foreach (var graphic in drawn.Reverse())
            {
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || graphic.rectTransform == null)
                    continue;
                var facing = worldSpace ? eventCamera.transform.forward : canvas.transform.forward;
                if (m_IgnoreReversedGraphics && Vector3.Dot(graphic.transform.forward, facing) <= 0)
                    continue;
                var rt = graphic.rectTransform;
                if (worldSpace && !RectTransformUtility.ScreenPointToWorld(rt, eventData.position, eventCamera, out world))
                    continue;
                rt.PlaceFromRoot();
                var local = rt.InverseTransformPoint(world);
                var r = rt.rect;
                if (local.x < r.x || local.x > r.x + r.width || local.y < r.y || local.y > r.y + r.height)
                    continue;
                if (!graphic.PassesRaycastFilters(eventData.position, eventCamera))
                    continue;
                resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject, worldPosition = world });
            }
        }
    }
}

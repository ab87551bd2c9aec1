// Stand-in for the Unity engine's Canvas, CanvasGroup and CanvasRenderer: the root of a UI tree and how it is
// shown. A root canvas in a screen-space mode is the size of the screen (divided by its CanvasScaler's scale);
// in overlay mode it sits on the screen, one world unit a pixel times that scale, so its world coordinates are
// screen pixels. A CanvasGroup makes its children non-interactable or lets raycasts pass through them. Nothing is
// drawn here.
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode mode = RenderMode.ScreenSpaceOverlay;
        bool fitting;

        public RenderMode renderMode
        {
            get { return mode; }
            set
            {
                mode = value;
                FitToScreen();
            }
        }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100;

        public int sortingOrder { get; set; }

        void Awake()
        {
            FitToScreen();
        }

        /// <summary>The top-most canvas above this one (or this one), which decides how the tree is shown.</summary>
        internal Canvas RootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var canvas = t.GetComponent<Canvas>();
                    if (canvas != null)
                        root = canvas;
                }
                return root;
            }
        }

        internal bool IsScreenSpace
        {
            get { return RootCanvas.mode != RenderMode.WorldSpace; }
        }

        /// <summary>The scale its CanvasScaler gives a root canvas; 1 without one.</summary>
        internal float ScaleFactor
        {
            get
            {
                var scaler = RootCanvas.GetComponent<CanvasScaler>();
                return scaler != null && scaler.enabled ? scaler.ScaleFactor : 1f;
            }
        }

        /// <summary>Canvases drawn later (on top) sort higher: overlay above the rest, then by sorting order.</summary>
        internal int DrawOrder
        {
            get
            {
                var root = RootCanvas;
                return (root.mode == RenderMode.ScreenSpaceOverlay ? 1 << 20 : 0) + sortingOrder;
            }
        }

        /// <summary>
        /// Sizes a screen-space root canvas (one with no canvas above it, whatever holds it) to the screen and, shown
        /// as an overlay, lays it on the screen.
        /// </summary>
        internal void FitToScreen()
        {
            if (fitting || mode == RenderMode.WorldSpace || RootCanvas != this)
                return;
            var rt = transform as RectTransform;
            if (rt == null)
                return;
            fitting = true;
            try
            {
                var scale = ScaleFactor;
                var size = new Vector2(Screen.width / scale, Screen.height / scale);
                if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero)
                {
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.zero;
                }
                if (rt.pivot != new Vector2(0.5f, 0.5f))
                    rt.pivot = new Vector2(0.5f, 0.5f);
                if (mode == RenderMode.ScreenSpaceOverlay || worldCamera == null)
                {
                    rt.localScale = new Vector3(scale, scale, scale);
                    rt.localRotation = Quaternion.identity;
                    var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
                    if (rt.anchoredPosition != center)
                        rt.anchoredPosition = center;
                }
                if (rt.sizeDelta != size)
                    rt.sizeDelta = size;
            }
            finally
            {
                fitting = false;
            }
        }

        /// <summary>
        /// A screen point in this screen-space canvas's own space: the canvas covers the screen, its pivot at the
        /// middle. False for a world-space canvas, which needs its camera's ray.
        /// </summary>
        internal bool ScreenToCanvasPoint(Vector2 screenPoint, out Vector3 worldPoint)
        {
            var root = RootCanvas;
            worldPoint = Vector3.zero;
            if (!root.IsScreenSpace)
                return false;
            root.FitToScreen();
            var scale = root.ScaleFactor;
            var local = new Vector2((screenPoint.x - Screen.width / 2f) / scale, (screenPoint.y - Screen.height / 2f) / scale);
            ((RectTransform)root.transform).PlaceFromRoot();
            worldPoint = root.transform.TransformPoint(local);
            return true;
        }
    }

    /// <summary>Turns interaction and raycasts off for its object and children, unless a child group ignores it.</summary>
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return blocksRaycasts;
        }
    }

    /// <summary>Draws a Graphic's mesh; nothing is drawn here.</summary>
    public sealed class CanvasRenderer : Component
    {
    }

    /// <summary>Lets a component reject raycasts at some points of its object and its children.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

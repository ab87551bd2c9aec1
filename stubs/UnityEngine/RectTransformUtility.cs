// Stand-in for the Unity engine's RectTransformUtility: screen points against UI rectangles. A point maps through
// the rectangle's canvas: a screen-space canvas covers the screen, and with no canvas (or no camera) world
// coordinates are screen pixels, as for an overlay. On a world-space canvas the point is where the camera's ray
// through it meets the rectangle's plane (outside when there is no camera or the plane is not ahead of it).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The point in the world where the screen point meets the rectangle's canvas.</summary>
        internal static bool ScreenPointToWorld(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 world)
        {
            var canvas = rect.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.ScreenToCanvasPoint(screenPoint, out world))
                return true;
            if (canvas != null && !canvas.IsScreenSpace)
                return RayToRectPlane(rect, screenPoint, cam, out world);
            world = new Vector3(screenPoint.x, screenPoint.y, 0);
            return canvas == null || cam == null;
        }

        /// <summary>Where the camera's ray through the screen point meets the plane of the rectangle.</summary>
        static bool RayToRectPlane(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 world)
        {
            world = Vector3.zero;
            if (cam == null)
                return false;
            rect.PlaceFromRoot();
            var ray = cam.ScreenPointToRay(screenPoint);
            float distance;
            if (!new Plane(rect.forward, rect.position).Raycast(ray, out distance))
                return false;
            world = ray.GetPoint(distance);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorld(rect, screenPoint, cam, out world))
                return false;
            rect.PlaceFromRoot();
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
                return false;
            var r = rect.rect;
            return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
        }
    }
}

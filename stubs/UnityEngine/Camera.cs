// Stand-in for the Unity engine's Camera: a perspective (or orthographic) view from its transform's pose, drawn into
// a rectangle of the screen (Screen.width x Screen.height pixels). It turns screen points into rays and world points
// into screen points as the real projection would.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Rect viewport = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                return Engine.FindLive(typeof(Camera)).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public bool orthographic { get; set; }

        /// <summary>Half the view's height in world units, when orthographic.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The part of the screen the camera draws into, in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                return new Rect(viewport.x * Screen.width, viewport.y * Screen.height, viewport.width * Screen.width,
                    viewport.height * Screen.height);
            }
            set
            {
                viewport = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width,
                    value.height / Screen.height);
            }
        }

        public float aspect
        {
            get
            {
                var pixels = pixelRect;
                return pixels.height > 0 ? pixels.width / pixels.height : 1f;
            }
        }

        /// <summary>Half the view's extent at one unit of depth (perspective) or in all (orthographic).</summary>
        Vector2 HalfExtent(float depth)
        {
            var halfHeight = orthographic
                ? orthographicSize
                : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>The ray from the near plane through a screen point (pixels).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var pixels = pixelRect;
            var ndcX = (position.x - pixels.x) / pixels.width * 2f - 1f;
            var ndcY = (position.y - pixels.y) / pixels.height * 2f - 1f;
            var rotation = transform.rotation;
            if (orthographic)
            {
                var half = HalfExtent(1f);
                var origin = transform.position +
                             rotation * new Vector3(ndcX * half.x, ndcY * half.y, nearClipPlane);
                return new Ray(origin, rotation * Vector3.forward);
            }
            var unit = HalfExtent(1f);
            var direction = rotation * new Vector3(ndcX * unit.x, ndcY * unit.y, 1f);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        /// <summary>The screen point (pixels) of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtent(orthographic ? 1f : local.z);
            var pixels = pixelRect;
            return new Vector3(pixels.x + (local.x / half.x + 1f) * 0.5f * pixels.width,
                pixels.y + (local.y / half.y + 1f) * 0.5f * pixels.height, local.z);
        }

        /// <summary>A viewport point (0 to 1 over the camera's rectangle) in pixels; z is kept.</summary>
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var pixels = pixelRect;
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height,
                position.z);
        }
    }
}

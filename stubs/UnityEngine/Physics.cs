// Stand-in for the Unity engine's physics queries: Ray, RaycastHit, Plane, LayerMask and Physics. A ray is tested
// against the enabled colliders of active objects in world space; the nearest hit within the distance wins, and only
// the layers in the mask count. As in Unity, a collider does not stop a ray that starts inside it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 originField;
        Vector3 directionField;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originField = origin;
            directionField = direction.normalized;
        }

        public Vector3 origin
        {
            get { return originField; }
            set { originField = value; }
        }

        public Vector3 direction
        {
            get { return directionField; }
            set { directionField = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return originField + directionField * distance;
        }

        public override string ToString()
        {
            return "Origin: " + originField + ", Dir: " + directionField;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public struct Plane
    {
        Vector3 normalField;
        float distanceField;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normalField = inNormal.normalized;
            distanceField = -Vector3.Dot(normalField, inPoint);
        }

        /// <summary>
        /// True when the ray meets the plane ahead of its origin; enter is the distance along the ray (negative
        /// when the plane is behind, 0 when the ray runs parallel to it).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            var facing = Vector3.Dot(ray.direction, normalField);
            var height = -Vector3.Dot(ray.origin, normalField) - distanceField;
            if (Mathf.Approximately(facing, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = height / facing;
            return enter > 0f;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own, as its tag manager numbers them.
        static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Dynamic", "Monster", "LookyLoo", "HidingBox", "HUD", "SoundOcclusion", "Door"
        };

        [SerializeField]
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        /// <summary>The number of a named layer, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every collider the ray passes within the distance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask);
        }

        static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Engine.FindLive(typeof(Collider)))
            {
                RaycastHit hit;
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, maxDistance))
                    hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}

// Stand-in for the Unity engine's colliders: boxes whose bounds are worked out in world space from their
// transform, each able to tell where a ray first meets it.
namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            // Any collider other than a box gets a zero-size box at its object's position here,
            // where Unity measures the real shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Where the ray first enters this collider within maxDistance; a ray starting inside misses.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float distance;
            Vector3 normal;
            if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out distance, out normal) ||
                distance > maxDistance)
                return false;
            hitInfo = new RaycastHit
            {
                collider = this, distance = distance, point = ray.GetPoint(distance), normal = normal
            };
            return true;
        }

        /// <summary>The distance along the ray to where it enters the shape, and the surface normal there.</summary>
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            // A collider other than a box is never hit here, where Unity tests its real shape.
            return false;
        }

        /// <summary>The world-space box around a local box of the transform.</summary>
        internal static Bounds WorldBox(Transform transform, Vector3 center, Vector3 size)
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            for (var corner = 0; corner < 8; corner++)
            {
                var local = center + Vector3.Scale(size * 0.5f,
                    new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                var world = transform.TransformPoint(local);
                min = new Vector3(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y), Mathf.Min(min.z, world.z));
                max = new Vector3(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y), Mathf.Max(max.z, world.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }
        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            // This box is measured even while the collider is disabled or its object inactive;
            // Unity then gives an empty box.
            get { return WorldBox(transform, center, size); }
        }

        /// <summary>The slab test in the box's own space, where it is axis-aligned; distances stay world units.</summary>
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            var origin = transform.InverseTransformPoint(ray.origin);
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            var min = center - size * 0.5f;
            var max = center + size * 0.5f;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var nearAxis = -1;
            for (var axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-12f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                        return false;
                    continue;
                }
                var t1 = (lo[axis] - o[axis]) / d[axis];
                var t2 = (hi[axis] - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    var swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    nearAxis = axis;
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near < 0 || nearAxis < 0)
                return false;
            distance = near;
            var local = Vector3.zero;
            var sign = d[nearAxis] > 0 ? -1f : 1f;
            if (nearAxis == 0)
                local.x = sign;
            else if (nearAxis == 1)
                local.y = sign;
            else
                local.z = sign;
            var scale = transform.lossyScale;
            normal = transform.TransformDirection(new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z))
                .normalized;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds
        {
            // Any 2D collider other than a box gets a zero-size box at its object's position here,
            // where Unity measures the real shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField]
        public Vector2 offset { get; set; }
        [field: SerializeField]
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get { return Collider.WorldBox(transform, offset, new Vector3(size.x, size.y, 0)); }
        }
    }
}

// Stand-in for the Unity engine's colliders: boxes whose bounds are worked out in world space from their
// transform.
namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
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
            get { return WorldBox(transform, center, size); }
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds
        {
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

// Stand-in for the Unity engine's CharacterController: an upright capsule that the code moves. A move goes through
// the air freely and stops on the first collider below it, which grounds the controller; it does not slide along
// walls, and rays pass through it.
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }
        [field: SerializeField]
        public float height { get; set; } = 2f;
        [field: SerializeField]
        public float radius { get; set; } = 0.5f;

        /// <summary>Whether the last move ended standing on a collider.</summary>
        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get { return WorldBox(transform, center, new Vector3(radius * 2, FullHeight, radius * 2)); }
        }

        float FullHeight
        {
            get { return Mathf.Max(height, radius * 2); }
        }

        /// <summary>Moves by the given offset, stopping on the first collider below the capsule's foot.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            isGrounded = false;
            if (motion.y < 0)
            {
                var foot = transform.TransformPoint(center) + Vector3.down * (FullHeight * 0.5f);
                RaycastHit ground;
                if (Physics.Raycast(foot + Vector3.up * 0.01f, Vector3.down, out ground, 0.01f - motion.y))
                {
                    motion.y = -(ground.distance - 0.01f);
                    isGrounded = true;
                }
            }
            transform.position += motion;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }
}

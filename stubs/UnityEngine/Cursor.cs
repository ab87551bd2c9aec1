// Stand-in for the Unity engine's Cursor: the desktop mouse pointer's look and lock state, kept as the code sets them;
// a new look is printed.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        internal static Texture2D texture;
        internal static Vector2 hotspot;

        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        /// <summary>Shows the texture as the pointer, with its hot spot at hotspot; null is the system's arrow.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            Debug.Log("Cursor: " + (texture == null ? "the system's arrow" : texture.name + ", hot spot at " + hotspot));
        }
    }
}

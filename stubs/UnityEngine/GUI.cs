// Stand-in for the Unity engine's immediate-mode GUI: the tint that OnGUI code sets for what it draws. Nothing is
// drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>There is no screen to draw on.</summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}

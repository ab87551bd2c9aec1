// Stand-in for the Unity engine's immediate-mode GUI: the tint that OnGUI code sets for what it draws. Nothing is
// drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
    }
}

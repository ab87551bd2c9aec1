// Stand-in for the Unity engine's Screen: the size of the phone's screen in pixels, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}

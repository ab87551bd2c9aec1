// Stand-in for the Unity engine's Screen: the size of the phone's screen in pixels and its density, set by the host,
// and how long it may stay lit without touches.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        /// <summary>Pixels per inch; a phone's by default.</summary>
        public static float dpi { get; internal set; } = 441f;

        /// <summary>Seconds before the screen dims, or one of the SleepTimeout values.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}

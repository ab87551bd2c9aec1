// Stand-in for the Unity engine's SystemInfo: what the player's phone reports about itself; its model and memory are
// set by the host.
namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>True unless the host says the phone has none.</summary>
        public static bool supportsGyroscope { get; internal set; } = true;

        public static string deviceModel { get; set; } = "Phone";

        /// <summary>The memory in megabytes.</summary>
        public static int systemMemorySize { get; set; } = 3072;
    }
}

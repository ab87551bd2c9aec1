// Stand-in for the Unity engine's QualitySettings: the rendering quality options the code sets, kept for the run.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 1;
        public static int vSyncCount { get; set; } = 1;
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable
    }
}

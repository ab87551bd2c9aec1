// Stand-in for the Unity engine's WebCamTexture and WebCamDevice: the phone's two cameras, a front and a back one.
// A playing camera delivers blank (black) frames of the requested size; until it plays it reports Unity's 16x16
// placeholder size.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;

        internal WebCamDevice(string name, bool isFrontFacing)
        {
            deviceName = name;
            frontFacing = isFrontFacing;
        }

        public string name
        {
            get { return deviceName; }
        }

        public bool isFrontFacing
        {
            get { return frontFacing; }
        }
    }

    public class WebCamTexture : Texture
    {
        const int Placeholder = 16;

        bool playing;

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice("Front Camera", true), new WebCamDevice("Back Camera", false) }; }
        }

        /// <summary>The camera to open; null or empty opens the first one.</summary>
        public string deviceName { get; set; }

        public int requestedWidth { get; set; } = 640;
        public int requestedHeight { get; set; } = 480;

        public int width
        {
            get { return playing ? requestedWidth : Placeholder; }
        }

        public int height
        {
            get { return playing ? requestedHeight : Placeholder; }
        }

        /// <summary>How far the frames are turned, in degrees clockwise: the cameras here deliver them upright.</summary>
        public int videoRotationAngle
        {
            get { return 0; }
        }

        public void Play()
        {
            if (!string.IsNullOrEmpty(deviceName) && System.Array.TrueForAll(devices, d => d.name != deviceName))
            {
                Debug.LogError("Cannot find camera device '" + deviceName + "'");
                return;
            }
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public Color32[] GetPixels32()
        {
            return GetPixels32(null);
        }

        /// <summary>The current frame into colors (a new array when it is null or of another size).</summary>
        public Color32[] GetPixels32(Color32[] colors)
        {
            var count = width * height;
            if (colors == null || colors.Length != count)
                colors = new Color32[count];
            for (var i = 0; i < count; i++)
                colors[i] = new Color32(0, 0, 0, 255);
            return colors;
        }
    }
}

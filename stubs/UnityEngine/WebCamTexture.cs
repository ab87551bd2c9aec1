// Stand-in for the Unity engine's WebCamTexture and WebCamDevice: the phone's two cameras, a front and a back one.
// A playing camera delivers frames of the requested size: blank (black) ones, or the picture the host shows the
// cameras (Engine.SetCameraView), turned by 180 degrees while the phone is held upside down, as a camera sensor
// then delivers them. Until it plays it reports Unity's 16x16 placeholder size.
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

        /// <summary>What the cameras see, set by the host: null for nothing (black frames).</summary>
        internal static Texture2D view;

        /// <summary>Whether the phone is held upside down, set by the host.</summary>
        internal static bool upsideDown;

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

        /// <summary>How far the frames are turned, in degrees clockwise: 180 while the phone is upside down.</summary>
        public int videoRotationAngle
        {
            get { return upsideDown ? 180 : 0; }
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
            var seen = view != null ? view.GetPixels32() : null;
            for (var i = 0; i < count; i++)
            {
                if (seen == null)
                {
                    colors[i] = new Color32(0, 0, 0, 255);
                    continue;
                }
                // The picture scaled to the frame; a turned frame starts at the picture's other end.
                var frame = upsideDown ? count - 1 - i : i;
                var x = frame % width * view.width / width;
                var y = frame / width * view.height / height;
                colors[i] = seen[y * view.width + x];
            }
            return colors;
        }
    }
}

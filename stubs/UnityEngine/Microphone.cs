// Stand-in for the Unity engine's Microphone: one built-in microphone. It records silence into a clip of the asked
// length and rate; the recording position advances with the frames' time and wraps around in a looping clip.
namespace UnityEngine
{
    public static class Microphone
    {
        const string BuiltIn = "Built-in Microphone";

        static AudioClip clip;
        static bool loop;
        static float startedAt;

        public static string[] devices
        {
            get { return new[] { BuiltIn }; }
        }

        /// <summary>A device name of null means the default microphone.</summary>
        static bool Known(string deviceName)
        {
            return deviceName == null || deviceName == BuiltIn;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!Known(deviceName))
            {
                Debug.LogError("Microphone.Start: no device named '" + deviceName + "'");
                return null;
            }
            Microphone.loop = loop;
            startedAt = Time.realtimeSinceStartup;
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            return clip;
        }

        public static void End(string deviceName)
        {
            if (Known(deviceName))
                clip = null;
        }

        public static bool IsRecording(string deviceName)
        {
            if (!Known(deviceName) || clip == null)
                return false;
            if (!loop && Recorded() >= clip.samples)
                clip = null;
            return clip != null;
        }

        /// <summary>The sample frame of the clip that the recording writes next.</summary>
        public static int GetPosition(string deviceName)
        {
            if (!IsRecording(deviceName))
                return 0;
            return Recorded() % clip.samples;
        }

        /// <summary>Any rate is taken: both 0, as Unity reports for such a device.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        static int Recorded()
        {
            return (int)((Time.realtimeSinceStartup - startedAt) * clip.frequency);
        }
    }
}

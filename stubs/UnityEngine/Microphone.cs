// Stand-in for the Unity engine's Microphone: one built-in microphone. It records into a clip of the asked length and
// rate: silence, and the sound the host lets it hear (Engine.SoundToMicrophone) from the time it is heard; the
// recording position advances with the frames' time and wraps around in a looping clip.
namespace UnityEngine
{
    public static class Microphone
    {
        const string BuiltIn = "Built-in Microphone";

        static AudioClip clip;
        static bool loop;
        static float startedAt;
        static int written;
        static float[] sound;
        static float soundAt;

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
            written = 0;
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
            Write();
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

        /// <summary>A sound heard from now on, one value a sample at the recording's rate.</summary>
        internal static void Hear(float[] samples)
        {
            if (clip != null)
                Write();
            sound = samples;
            soundAt = Time.realtimeSinceStartup;
        }

        /// <summary>Writes what was heard since the last write into the clip, the last clip length of it at most.</summary>
        static void Write()
        {
            var recorded = loop ? Recorded() : Mathf.Min(Recorded(), clip.samples);
            var from = Mathf.Max(written, recorded - clip.samples);
            if (recorded <= from)
                return;
            var heard = new float[recorded - from];
            var soundStart = (int)((soundAt - startedAt) * clip.frequency);
            for (var i = 0; i < heard.Length; i++)
            {
                var s = from + i - soundStart;
                heard[i] = sound != null && s >= 0 && s < sound.Length ? sound[s] : 0f;
            }
            clip.SetData(heard, from % clip.samples);
            written = recorded;
        }

        internal static void Reset()
        {
            clip = null;
            sound = null;
        }
    }
}

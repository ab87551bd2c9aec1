// Stand-in for the Unity engine's AudioClip: a sound asset holding its samples, interleaved by channel. There is no
// sound device; the samples are kept for the code that reads and writes them.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];

        /// <summary>Sample frames per channel.</summary>
        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("AudioClip.Create: length, channels and frequency must be greater than zero");
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[lengthSamples * channels]
            };
        }

        /// <summary>Fills data from the sample frame offsetSamples on, wrapping around past the end of the clip.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0)
                return false;
            var start = offsetSamples * channels;
            for (var i = 0; i < data.Length; i++)
                data[i] = this.data[(start + i) % this.data.Length];
            return true;
        }

        /// <summary>Writes data from the sample frame offsetSamples on, wrapping around past the end of the clip.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0)
                return false;
            var start = offsetSamples * channels;
            for (var i = 0; i < data.Length; i++)
                this.data[(start + i) % this.data.Length] = data[i];
            return true;
        }
    }
}

/*
 * Records from the default microphone, named by null throughout. StartMicrophone opens a looping
 * clip, and while the recording flag is set, Update copies every sample written since the last
 * read into a growing list. StopRecordingMicrophone packs those samples into a new AudioClip. The
 * calls go in order: StartMicrophone, StartRecordingMicrophone, StopRecordingMicrophone, then
 * StopMicrophone. Static TrimSilence helpers cut leading and trailing samples whose absolute value
 * is at or below a threshold. A single instance is created on first access to instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeviceMicrophone : MonoBehaviour
{
    // -----------------------------------------------------------------------------------------------------------------
    // PUBLIC PROPERTIES
    // -----------------------------------------------------------------------------------------------------------------
    [Flags]
    public enum TrimSilenceOption
    {
        /// <summary>
        /// Both is a bit of its own (4), not Start | End. The trim checks accept either the Start
        /// or the Both bit for the front, and the End or the Both bit for the end, so Start | End
        /// (3) also trims both ends.
        /// </summary>
        None    = 0,
        Start   = 1 << 0,
        End     = 1 << 1,
        Both    = 1 << 2
    }

    // singleton
    private static DeviceMicrophone _instance;
    public static DeviceMicrophone instance
    {
        get
        {
            // The first access creates a GameObject carrying this component, and DontDestroyOnLoad
            // keeps it across scene loads.
            if (_instance == null)
            {
                // attempt to create/instatiate an instance
                GameObject gameObject = new GameObject("DeviceMicrophone");
                _instance = gameObject.AddComponent<DeviceMicrophone>();
                DontDestroyOnLoad(gameObject);
            }
            return (_instance);
        }
        private set
        {
            _instance = value;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // PRIVATE PROPERTIES
    // -----------------------------------------------------------------------------------------------------------------
    public bool IsMicrophoneRecording { get; private set; }

    // -----------------------------------------------------------------------------------------------------------------
    private AudioClip micStreamAudioClip;
    private int lastMicStreamPosition;
    private List<float> recordedSamples = new List<float>();

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsMicrophoneStarted
    {
        get
        {
            // With no microphone present this reports false rather than querying the device.
            if (Microphone.devices.Length == 0)
            {
                return (false);
            }
            return (Microphone.IsRecording(null));
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // PUBLIC METHODS
    // -----------------------------------------------------------------------------------------------------------------
    public void StartMicrophone(int bufferLengthInSeconds = 1)
    {
        // Does nothing when there is no microphone or the default one is already recording.
        if (Microphone.devices.Length == 0)
        {
            return;
        }
        if (Microphone.IsRecording(null))
        {
            return;
        }

        // find out what the sample rate needs to be
        int minimum, samplingRate;
        Microphone.GetDeviceCaps(null, out minimum, out samplingRate);
        // If GetDeviceCaps reports 0 for both values, or a maximum above 44100, the rate becomes
        // 44100. For example, a 48000 Hz device records at 44100, while a 16000 Hz maximum is
        // kept.
        if (((minimum == 0) && (samplingRate == 0)) ||
            (samplingRate > 44100))
        {
            // max sample rate WARs
            samplingRate = 44100;
        }

        // The clip loops over bufferLengthInSeconds of audio, so Update must read it again before
        // it wraps past the last read position.
        micStreamAudioClip = Microphone.Start(null, true, bufferLengthInSeconds, samplingRate);
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void StartRecordingMicrophone()
    {
        if (!IsMicrophoneStarted)
        {
            Debug.LogError("StartRecordingMicrophone(): Microphone is not started, cannot record.");
            return;
        }

        IsMicrophoneRecording = true;
        // A fresh list drops any earlier recording. Starting from the current position skips audio
        // already in the loop buffer.
        recordedSamples = new List<float>(44100);   // one second of audio
        lastMicStreamPosition = Microphone.GetPosition(null);
    }

    // -----------------------------------------------------------------------------------------------------------------
    // MONOBEHAVIORS
    // -----------------------------------------------------------------------------------------------------------------
    public void Update()
    {
        if (!IsMicrophoneRecording)
        {
            return;
        }

        // check for new samples
        int microphonePosition = Microphone.GetPosition(null);
        if (microphonePosition != lastMicStreamPosition)
        {
            // For example, with a 44100-sample clip, moving from 44000 to 100 gives (44100 -
            // 44000) + 100 = 200 samples.
            int count = (microphonePosition - lastMicStreamPosition);
            if (microphonePosition < lastMicStreamPosition)
            {
                // when stream loops, need to take both sides of the loop
                count = (micStreamAudioClip.samples - lastMicStreamPosition) + microphonePosition;
            }
            
            float[] tempSamples = new float[count];
            // When the read runs past the clip's end, GetData wraps and continues from the clip's
            // start, so a wrapped span comes back in one call.
            micStreamAudioClip.GetData(tempSamples, lastMicStreamPosition);
            recordedSamples.AddRange(tempSamples);
            
            // update
            lastMicStreamPosition = microphonePosition;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // STOP RECORDING & DISCONTINUING MIC
    // -----------------------------------------------------------------------------------------------------------------
    public AudioClip StopRecordingMicrophone(bool shouldDiscardRecording = false)
    {
        if (!IsMicrophoneStarted)
        {
            Debug.LogError("StopRecordingMicrophone(): Microphone is not started, cannot stop recording, returning null");
            return (null);
        }

        // The flag is cleared before the empty check, so Update stops collecting even when null is
        // returned.
        IsMicrophoneRecording = false;

        // Stopped before any Update collected samples: no clip can hold no samples.
        if (shouldDiscardRecording || recordedSamples.Count == 0)
        {
            recordedSamples.Clear();
            return (null);
        }

        // The new clip takes its channel count and frequency from the stream clip, so
        // StopMicrophone must not run before this.
        AudioClip clip = AudioClip.Create("Microphone recording", recordedSamples.Count, this.micStreamAudioClip.channels, this.micStreamAudioClip.frequency, false);
        clip.SetData(recordedSamples.ToArray(), 0);

        recordedSamples.Clear();
        return (clip);
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void StopMicrophone()
    {
        if (Microphone.IsRecording(null) == false)
        {
            return;
        }
        // The recording flag is not changed here.
        Microphone.End(null);
    }

    // -----------------------------------------------------------------------------------------------------------------
    // SAMPLES TRIMMING
    // -----------------------------------------------------------------------------------------------------------------
    public static AudioClip TrimSilence(AudioClip clip, float min = 0.0f, TrimSilenceOption trim = TrimSilenceOption.Both)
    {
        // None returns the same clip object, not a copy.
        if (trim == TrimSilenceOption.None)
        {
            return (clip);
        }

        // The samples of all channels, interleaved.
        var samples = new float[clip.samples * clip.channels];
        // Trimming works per interleaved sample, not per frame, so the kept count need not be a
        // multiple of the channel count.
        clip.GetData(samples, 0);

        var newSamples = TrimSilence(new List<float>(samples), min, trim);
        // An all-silent clip would trim to no samples, which no clip can hold; it is kept.
        if (newSamples == null || newSamples.Count == 0)
        {
            return (clip);
        }

        // A clip's length counts sample frames; a last part-frame counts whole.
        int frameCount = (newSamples.Count + clip.channels - 1) / clip.channels;
        AudioClip clipTrimmed = AudioClip.Create(clip.name, frameCount, clip.channels, clip.frequency, false);
        clipTrimmed.SetData(newSamples.ToArray(), 0);

        return (clipTrimmed);
    }

    // -----------------------------------------------------------------------------------------------------------------
    public static List<float> TrimSilence(List<float> samples, float min = 0.0f, TrimSilenceOption trim = TrimSilenceOption.Both)
    {
        // None returns null rather than the list; the clip overload treats null as a reason to
        // keep the clip unchanged.
        if (trim == TrimSilenceOption.None)
        {
            return (null);
        }

        int index = 0;
        // The list passed in is changed in place and also returned.
        if (((trim & TrimSilenceOption.Start) == TrimSilenceOption.Start) ||
            ((trim & TrimSilenceOption.Both) == TrimSilenceOption.Both))
        {
            // trim front
            for (; index < samples.Count; index++)
            {
                // A sample counts as sound only when its absolute value exceeds min, so with min 0
                // only exact zeros are trimmed.
                if (Mathf.Abs(samples[index]) > min)
                {
                    break;
                }
            }
            samples.RemoveRange(0, index);
        }

        if (((trim & TrimSilenceOption.End) == TrimSilenceOption.End) ||
            ((trim & TrimSilenceOption.Both) == TrimSilenceOption.Both))
        {
            // trim end
            for (index = (samples.Count - 1); index > 0; index--)
            {
                if (Mathf.Abs(samples[index]) > min)
                {
                    break;
                }
            }
            // The scan never tests index 0, so a non-empty list keeps at least its first sample.
            // On an empty list, index is -1 and RemoveRange(0, 0) removes nothing.
            samples.RemoveRange(index + 1, samples.Count - index - 1);
        }

        return(samples);
    }
}

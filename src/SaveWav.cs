using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Helper class to create ".wav" files.
/// </summary>
public static class SaveWav
{
	/// <summary>
	/// Size of the standard PCM WAV header; `WriteWavHeader` writes exactly this many bytes.
	/// </summary>
	const int WAV_HEADER_SIZE = 44;
	/// <summary>
	/// Will take the clip and export it to pathname; the filePath extension will be forced to ".wav"
	/// </summary>
	/// <param name="filePath">path to the save file</param>
	/// <param name="clip">The audio clip to be saved</param>
	/// <returns></returns>
	public static bool Save(string filePath, AudioClip clip)
	{
		// The check ignores case: "take.WAV" is kept, "take" becomes "take.wav".
		if (!filePath.ToLower().EndsWith(".wav"))
		{
			filePath += ".wav";
		}

		var dirname = Path.GetDirectoryName(filePath);
		if (!string.IsNullOrEmpty(dirname))
		{
			Directory.CreateDirectory(dirname);
		}

		// The sample data goes after the zeroed header space first. The header is written last
		// because its chunk size is read from the final stream length.
		using(var fileStream = CreateEmptyWavFile(filePath))
		{
			WriteAudioClipToWav(fileStream, clip);
			WriteWavHeader(fileStream, clip.frequency, clip.channels, clip.samples);
		}
		return true;
	}
		
	/// <summary>
	/// Will take the samples and export it to filepath; the filePath extension will be forced to ".wav"
	/// </summary>
	/// <param name="filePath">path to the save file</param>
	/// <param name="frequency"></param>
	/// <param name="channels"></param>
	/// <param name="samples"></param>
	/// <returns></returns>
	public static bool Save(string filePath, int frequency, int channels, float[] samples)
	{
		if (!filePath.ToLower().EndsWith(".wav"))
		{
			filePath += ".wav";
		}
		
		var dirname = Path.GetDirectoryName(filePath);
		if (!string.IsNullOrEmpty(dirname))
		{
			Directory.CreateDirectory(dirname);
		}
		
		using (var fileStream = CreateEmptyWavFile(filePath))
		{
			WriteSamplesToWav(fileStream, samples);
			// The header wants frames per channel; 88200 interleaved stereo floats give 44100.
			WriteWavHeader(fileStream, frequency, channels, channels > 0 ? samples.Length / channels : samples.Length);
		}
		return true;
	}

	static FileStream CreateEmptyWavFile(string filepath)
	{
		var fileStream = new FileStream(filepath, FileMode.Create);
		// 44 is the length of the WAV header.
		for(int i = 0; i < WAV_HEADER_SIZE; i++)
		{
			fileStream.WriteByte(0);
		}
		
		return fileStream;
	}
	
	static void WriteAudioClipToWav(Stream stream, AudioClip clip)
	{
		// `GetData` fills an interleaved buffer of `samples * channels` floats.
		var samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);
		WriteSamplesToWav(stream, samples);
	}
	
	static void WriteSamplesToWav( Stream stream, float[] samples)
	{
		var intData = new short[samples.Length];
		// Convert float[-1.0f, 1.0f] to Int16[-32767, 32767] samples.
		for(int i = 0; i < samples.Length; i++)
		{
			// Input is expected in [-1, 1]; 0.5 becomes 16383 after truncation.
			intData[i] = (short) (samples[i] * short.MaxValue);
		}
		
		var bytesData = new byte[samples.Length * 2];
		// Copies the shorts in machine byte order, which matches WAV's little-endian order on
		// little-endian platforms.
		Buffer.BlockCopy(intData, 0, bytesData, 0, bytesData.Length);
		
		stream.Write(bytesData, 0, bytesData.Length);
	}
		
	static void WriteWavHeader( Stream stream, int frequency, int channels, int samples)
	{
		stream.Seek(0, SeekOrigin.Begin);

		// ChunkID (RIFF)
		var riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
		stream.Write(riff, 0, 4);

		// ChunkSize
		int chunkSize = (int)stream.Length - 8;
		var chunkSizeBytes = BitConverter.GetBytes(chunkSize);
		stream.Write(chunkSizeBytes, 0, 4);

		// Format
		var wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
		stream.Write(wave, 0, 4);

		// Subchunk1ID
		var fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
		stream.Write(fmt, 0, 4);
		
		// Subchunk1Size
		var subChunk1 = BitConverter.GetBytes(16);
		stream.Write(subChunk1, 0, 4);
		
		// AudioFormat
		ushort pcmFormat = 1;
		var audioFormat = BitConverter.GetBytes(pcmFormat);
		stream.Write(audioFormat, 0, 2);
				
		// NumChannels
		var numChannels = BitConverter.GetBytes(channels);
		stream.Write(numChannels, 0, 2);
		
		// SampleRate
		var sampleRate = BitConverter.GetBytes(frequency);
		stream.Write(sampleRate, 0, 4);
		
		// ByteRate
		var byteRate = BitConverter.GetBytes(frequency * channels * 2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
		stream.Write(byteRate, 0, 4);

		// BlockAlign
		ushort blockAlign = (ushort) (channels * 2);
		stream.Write(BitConverter.GetBytes(blockAlign), 0, 2);
		
		// BitsPerSample
		ushort bps = 16;
		var bitsPerSample = BitConverter.GetBytes(bps);
		stream.Write(bitsPerSample, 0, 2);
		
		// Subchunk2ID
		var datastring = System.Text.Encoding.UTF8.GetBytes("data");
		stream.Write(datastring, 0, 4);
		
		// Subchunk2Size
		var subChunk2 = BitConverter.GetBytes(samples * channels * 2);
		stream.Write(subChunk2, 0, 4);
	}
}

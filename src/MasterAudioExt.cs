/*
 * Plays a SoundEntry through MasterAudio by using its internalName as the sound name and passing
 * every other argument on unchanged.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Extension methods on MasterAudio.
/// </summary>
public static class MasterAudioExt
{
	public static PlaySoundResult PlaySoundAtVolume(this SoundEntry soundEntry, float volumePercentage, Vector3 sourcePosition, float? pitch = null, Transform sourceTrans = null, string variationName = null,
		bool attachToSource = false, float delaySoundTime = 0f, bool useVector3 = false, bool makePlaySoundResult = false, bool isChaining = false, bool isSingleSubscribedPlay = false, bool triggeredAsChildGroup = false)
	{
		string soundName = soundEntry.internalName;
		// A name such as "hit.wav" becomes "hit"; names without the suffix pass through as they
		// are.
		if (soundName.EndsWith(".wav"))
		{
			soundName = soundName.Replace(".wav", string.Empty);
		}
		return MasterAudio.PlaySoundAtVolume(soundName, volumePercentage, sourcePosition, pitch, sourceTrans, variationName, attachToSource, delaySoundTime, useVector3, makePlaySoundResult, isChaining, isSingleSubscribedPlay, triggeredAsChildGroup);
	}
}

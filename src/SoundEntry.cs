using System;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;

/// <summary>
/// An entry of sound to be played by MasterAudio.
/// </summary>
[Serializable]
[GenerateUnityWrapper(false)]
public class SoundEntry : ManagedEntry
{
	/// <summary>
	/// The audio clip asset associated with this sound.
	/// </summary>
	public AudioClip audioClip;

	/// <summary>
	/// A test flag to ensure the sounds entry is within the SoundsResources database.
	/// </summary>
	public bool testFlag;
}

using DALVERO.SharedCore;
using UnityEngine;

/// <summary>
/// A group entry that points to the sound needed within the MasterAudio system.
/// </summary>
public class SoundGroupEntry : ManagedEntry
{
}

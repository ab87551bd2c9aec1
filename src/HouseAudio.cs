using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// The house's sounds, played through Master Audio: sounds at a place in the house, quieter for
/// each wall or door with a VolumeOccluder between them and the player, and voice-over lines, one at
/// a time.
/// </summary>
public class HouseAudio : MonoBehaviour
{
	static HouseAudio _instance;
	/// <summary>
	/// Found in the scene, or made on first use when the scene has none.
	/// </summary>
	public static HouseAudio instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (HouseAudio) FindObjectOfType(typeof(HouseAudio));
				if (_instance == null)
					_instance = new GameObject("HouseAudio").AddComponent<HouseAudio>();
			}
			return _instance;
		}
	}

	string currentVO;

	/// <summary>
	/// Plays the sound group at the transform. An empty name plays nothing, since animation events
	/// and inspector fields may leave it blank.
	/// </summary>
	public void Play3dSound(string soundName, Transform at)
	{
		if (string.IsNullOrEmpty(soundName) || at == null)
			return;
		MasterAudio.PlaySound3DAtTransform(soundName, at, Occlusion(at.position));
	}

	/// <summary>
	/// Plays a voice-over line, stopping the one before if it still plays.
	/// </summary>
	public void PlayVO(string vo)
	{
		if (string.IsNullOrEmpty(vo))
			return;
		if (!string.IsNullOrEmpty(currentVO))
			MasterAudio.StopAllOfSound(currentVO);
		currentVO = vo;
		MasterAudio.PlaySound(vo);
	}

	/// <summary>
	/// The share of the volume that reaches the player's head from the position: each
	/// VolumeOccluder hit on the way, on the SoundOcclusion and Door layers, lets its
	/// occlusionPercentage through, as monsters hear (PlayerDetector.CanWeHear). 1 with no head.
	/// </summary>
	float Occlusion(Vector3 from)
	{
		CameraController cc = CameraController.instance;
		if (cc == null || cc.activeCamera == null)
			return 1f;
		Vector3 d = cc.activeCamera.position - from;
		LayerMask mask = (1 << LayerMask.NameToLayer("SoundOcclusion")) | 1 << LayerMask.NameToLayer("Door");
		float volume = 1f;
		foreach (RaycastHit hit in Physics.RaycastAll(from, d.normalized, d.magnitude, mask))
		{
			VolumeOccluder occluder = hit.collider.gameObject.GetComponent<VolumeOccluder>();
			if (occluder != null)
				volume *= occluder.occlusionPercentage;
		}
		return volume;
	}
}

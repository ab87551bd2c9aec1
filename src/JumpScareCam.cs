using UnityEngine;

/// <summary>
/// A monster's in-your-face rig: a camera with the monster's scare model before it, shown over the
/// player's view when that monster gets the player. It is placed at the player's head, facing where
/// the player looks. It must not sit under the monster, which is despawned as the scare starts.
/// </summary>
public class JumpScareCam : MonoBehaviour
{
	[Tooltip("Seconds the scare is shown")]
	public float duration = 2f;
	[Tooltip("Animator trigger of the scare model")]
	public string scareInput = "Scare";
	public string scareSound;

	/// <summary>
	/// Shows the rig at the player's head and starts the scare.
	/// </summary>
	public void Show()
	{
		CameraController cc = CameraController.instance;
		if (cc != null && cc.activeCamera != null)
		{
			transform.position = cc.activeCamera.position;
			transform.rotation = cc.activeCamera.rotation;
		}
		gameObject.SetActive(true);
		Animator anim = GetComponentInChildren<Animator>();
		if (anim != null && !string.IsNullOrEmpty(scareInput))
			anim.SetTrigger(scareInput);
		HouseAudio.instance.Play3dSound(scareSound, transform);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

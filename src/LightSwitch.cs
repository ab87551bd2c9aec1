/*
 * Toggles the linked room's light and plays the flip sound, which plays even when no room is set.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour {
	public Room room;
	public void Trigger()
	{
		if (room != null) {
			room.Trigger();
		}
		HouseAudio.instance.Play3dSound(flipSound, transform);
	}
	public void TurnOff() {
		room.SetLight(false);
		HouseAudio.instance.Play3dSound(flipSound, transform);
	}
	public bool Lit { get { return room != null && room.Lit; } }
	public string flipSound = "fx_light_switch";
}

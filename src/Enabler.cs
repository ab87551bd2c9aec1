/*
 * Flips the target object's active state on every trigger.
 */
using UnityEngine;

public class Enabler : MonoBehaviour {
	public GameObject thing;
	public void Trigger()
	{
		thing.SetActive(!thing.activeSelf);
	}
}

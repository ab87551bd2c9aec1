/*
 * Compares a collected count with a threshold and passes named messages to a target object through
 * SendMessage.
 */
using UnityEngine;

public class InventoryGate : MonoBehaviour {
	public GameObject objectToTrigger;
	public int numThingsRequired = 2;
	public string thingName = "page";
	public string triggerMessage = "GetCaptured";
	public string observingMessage = "RaiseBook";
	public string notObservingMessage = "DropBook";
	TextMesh text;
	int numThings;
	CollectionManager collections;
	void Start()
	{
		text = GetComponentInChildren<TextMesh>();
		collections = CollectionManager.instance;
	}
	/// <summary>
	/// Unlike Appear and Disappear, this send needs a receiver, so Unity reports an error if
	/// nothing handles triggerMessage.
	/// </summary>
	void Trigger()
	{
		if (objectToTrigger != null) {
			objectToTrigger.SendMessage(triggerMessage);
		}
	}

	public void Appear() {
		if (objectToTrigger != null) {
			objectToTrigger.SendMessage(observingMessage, SendMessageOptions.DontRequireReceiver);
		}
	}
	public void Disappear() {
		if (objectToTrigger != null) {
      objectToTrigger.SendMessage(notObservingMessage, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Reads the live count each call; with the defaults, two pages meet it.
	/// </summary>
	public bool RequirementMet()
	{
		numThings = collections.GetNumCollected(thingName);
		return numThings >= numThingsRequired;

	}
}

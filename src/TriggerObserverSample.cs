/*
 * Receives typewriter trigger notifications but takes no action on them.
 */
using UnityEngine;

public class TriggerObserverSample : MonoBehaviour,ITypewriterObserver {
	public void OnTypewriterTrigger_Encountered(string trigger) {

	}
}

using UnityEngine;
using System.Collections;
using DALVERO.Core;
using System.Collections.Generic;

public class Door : MonoBehaviour {
	public Animator doorAnimator;
	public float doorCloseSoundDelay = 0.2f;
	internal bool open;
	public VolumeOccluder ParentVolumeOccluder { get; private set; }
	public List<int> startsOpenNights;

	public List<int> playerLockedNights;	// This door is locked only on some nights
	public List<int> monsterLockedNights;
	internal bool playerLocked;
	internal bool monsterLocked;
	public string doorLockedSound;
	public string keyName;	// This door is locked until a name is collected...
	CollectionManager cm;
	int night;
	bool initState;	// changed at times
	void Awake()
	{
		ParentVolumeOccluder = GetComponentInParent<VolumeOccluder>();
	}
	void Start()
	{
		cm = CollectionManager.instance;
	}

	/// <summary>
	/// Applies this night's state. Null or empty lock lists mean unlocked. startsOpenNights is read
	/// without a null check.
	/// </summary>
	public void StartOver()
	{
		night = Progression.instance.night;
		open = (startsOpenNights.Contains(night));
		if (playerLockedNights == null || playerLockedNights.Count==0) playerLocked = false;
		else
			playerLocked = playerLockedNights.Contains(night);
		
		if (monsterLockedNights == null || monsterLockedNights.Count==0) monsterLocked = false;
		else monsterLocked = monsterLockedNights.Contains(night);
		// The object is forced active because Unity will not start a coroutine on an inactive
		// object. QuickSwitch restores this state afterwards.
		initState = gameObject.activeSelf;
		gameObject.SetActive(true);
		StartCoroutine(QuickSwitch());
	}
	IEnumerator QuickSwitch(){	// Because enable happens after this
		// At speed 100 the animator snaps to the new state within the frame.
		doorAnimator.speed = 100;
		doorAnimator.SetBool("open",open);
		yield return 0;	// wait a frame
		doorAnimator.speed = 1;
		gameObject.SetActive(initState);
	}

	// AI needs to tell us if they are unlocking us!
	public void Trigger() {
		Trigger (false);
	}
	void Trigger(bool monster = false) {
		// Only player attempts on a closed door check the lock. Monsters and closing pass straight
		// through.
		if (!open && playerLocked && !monster) { // Cannot open unless we have opened the Inventory Gate!
			// One item named keyName unlocks the door until the next StartOver.
			if (!string.IsNullOrEmpty(keyName) && cm.GetNumCollected(keyName) > 0) {	// If player unlocked it, disarm
				// This door no longer locked - they did something special
				playerLocked = false;
			}else{
				HouseAudio.instance.Play3dSound(doorLockedSound, transform);
				return;
			}
		}

		open = !open;
		doorAnimator.SetBool("open", open);

		// Only player-driven changes make noise monsters respond to.
		if (!monster) 
			Monster.RespondToSound (transform, 0.6f);
	}

	/// <summary>
	/// Does nothing if the door is already in the requested state, so no sound plays.
	/// </summary>
	public void Set(bool b, bool monster = false) {
		if (b == open) {
			return;
		}
		Trigger(monster);
	}

	public void Unlock() {
		playerLocked = false;
	}
	// Is this door blocked by a monster?
	public bool Blocked(Monster.Type t) {
		foreach (var m in Monster.MonsterArray) {
			if (m.type == t)
				continue;
			if (!m.gameObject.activeSelf)
				continue;
			if (m.currentNode.ConnectedDoor(this))
				return true;
			if (m.lastNode.ConnectedDoor(this))
				return true;
		}
		return false;
	}
}

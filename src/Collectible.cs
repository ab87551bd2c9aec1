using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;

public class Collectible : MonoBehaviour {
	public string collectibleType = "page";
	public List<int> activeNights;	// these pages can spawn
	internal bool collected;
	public AssetManagerRef vfxRef;
	public string sfx;
	public float volumeOfCollection = .5f;
	public float timeToCollect;
	public bool startOff;
	internal float timer;
	internal bool isCollecting;
	internal bool isWaitingForBook;
	MagicBook book;
	Transform bookTransform;
	internal Room room;	// what room this is in
	bool isPage;
	Vector3 originalPos;
	Quaternion originalRotation;

	/// <summary>
	/// Stores the pose each time this is enabled; Reset returns here. GetComponentInChildren skips
	/// inactive objects by default, so an inactive book is switched on briefly to find its
	/// Animator.
	/// </summary>
	public void OnEnable() {
		originalPos = transform.position;
		originalRotation = transform.rotation;

		book = MagicBook.instance;
		isPage = collectibleType == "page";

		bool isActive = book.gameObject.activeSelf;
		if(isActive) bookTransform = book.GetComponentInChildren<Animator>().transform;
		else 
		{
			book.gameObject.SetActive(true);
			bookTransform = book.GetComponentInChildren<Animator>().transform;
			book.gameObject.SetActive(false);
		}
		// Give us a list of each room
		room = GetComponentInParent<Room>();
	}

	public void Trigger() {
		var look = GetComponent<LookyLoo>();	// We only get one activation, then the light turns off!
		if (look != null) look.enabled = false;
		var flare = GetComponent<LensFlare>(); // We only get one activation, then the light turns off!
		if (flare != null) flare.enabled = false;
		// Pages wait until the book calls Collect. Other types start flying at once.
		if (isPage) {
			book.CollectMe(this);
			isWaitingForBook = true;
		} else {	// Default to collecting right now
			Collect();
		}
	}

	public void Collect() {
		timer = 0f;
		isWaitingForBook = false;
		isCollecting = true;
		if (transform.childCount > 0) {
			transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("HUD");	// Render first
		}
		if (!string.IsNullOrEmpty(sfx)) {
			MasterAudio.PlaySound3DAtTransform(sfx, CameraController.instance.activeCamera, 1.0f);
		}
	}

	/// <summary>
	/// With dynamic set, the night check and pose restore are skipped and only the flags are
	/// cleared.
	/// </summary>
	public void Reset(bool dynamic = false) {
		if (!dynamic) {
			// Enable based on tonight's list
			int night = Progression.instance.night;
			if (activeNights == null || !activeNights.Contains(night)) {
				gameObject.SetActive(false);
				return;// We canceled the reset request
			}
			transform.position = originalPos;
			transform.rotation = originalRotation;
		}
		collected = false;
		isCollecting = false;
		if(!startOff)	gameObject.SetActive(true);	// not sure why this works at all	
		if(startOff)	gameObject.SetActive(false);

		if (GetComponent<LensFlare>() != null) {
			GetComponent<LensFlare>().enabled = true;
		}
		if (isPage) {
			// Passing true also includes inactive children.
			var list = gameObject.GetComponentsInChildren<Transform> (true);	// Even disabled book pattern panels?
			foreach (var t in list) {
				if (t == null)
					continue;
				t.gameObject.layer = LayerMask.NameToLayer ("LookyLoo");
			}
		}
	}

	void Update() {
		if (!isCollecting)
			return;
		timer += Progression.instance.GetDeltaTime();
		// A timeToCollect of zero finishes on the first frame.
		if (timer > timeToCollect) {
			// Finished collecting, remove from map
			isCollecting = false;
			collected = true;
			StartCoroutine (TurnOffInASec());
			// Spawn some more vfx!
			if (vfxRef.IsValid) {
				PoolRef p = PoolObject.Spawn(vfxRef, transform.position, Quaternion.identity);
				if (isPage) { // Parent it to book
					p.transform.parent = book.GetComponentInChildren<Animator> ().transform;
					p.transform.localPosition = Vector3.zero;
					p.transform.localRotation = Quaternion.identity;
				}
				p.gameObject.layer = gameObject.layer;	// Match us
			}
			// Monsters hear you
			Monster.RespondToSound (transform, 0.4f);
			// Counted once only, because isCollecting is cleared above.
			CollectionManager.instance.CollectOne(collectibleType);
		} else {
			var diff = bookTransform.position - originalPos;
			// Follows the book's current position each frame. Pages also rise up to 5 units, so
			// halfway through a page is 2.5 units above the straight path.
			Vector3 v = Vector3.Lerp(originalPos, originalPos + diff, timer / timeToCollect);
			if (isPage)
				v += 5f * Vector3.up * timer / timeToCollect;
			transform.position = v;
		}
	}

	IEnumerator TurnOffInASec() {	// or after vfx
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
		Progression.instance.RemoveLooseCollectible (this);
	}
}

/*
 * Counts collected items by type name and resets the Collectible objects found under this object.
 * Awake stores those collectibles in a static array, so the static room helpers share whatever
 * list the manager built. Those helpers need Awake to have run first. Reset re-runs each
 * collectible's own night check and then empties every count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionManager : MonoBehaviour {
	static CollectionManager _instance;
	public static CollectionManager instance {
		get {
			if (_instance == null) {
				_instance = (CollectionManager) FindObjectOfType(typeof(CollectionManager));
			}
			return _instance;
		}
	}
	static Collectible[] myCollectibles;
	void Awake()
	{
		myCollectibles = GetComponentsInChildren<Collectible>();
	}
	Dictionary<string, int> collections = new Dictionary<string, int>();
	/// <summary>
	/// Adds one to this name's count and starts a new name at 1, so two calls with "page" make
	/// GetNumCollected("page") return 2.
	/// </summary>
	public void CollectOne(string thingee)
	{
		if (collections.ContainsKey(thingee)) {
			int num = collections[thingee];
			num++;
			collections[thingee] = num;
		} else {
			collections[thingee] = 1;
		}
	}
	public void Reset()
	{
		for (int i=0; i < myCollectibles.Length; i++) {
			myCollectibles[i].Reset();
		}
		collections.Clear();// This resets all collections, including Inventory Gate Checks!
	}
	public int GetNumCollected(string s)
	{
		if (collections.ContainsKey(s)) {
			return collections[s];
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Turns on each collectible in this room that is not yet collected and not already active.
	/// </summary>
	public static void EnableUncollectedCollectibleInRoom(Room room)
	{
		for (int i=0; i < myCollectibles.Length; i++) {
			if(myCollectibles[i].collected) continue;
			if(myCollectibles[i].gameObject.activeSelf) continue;
			if(myCollectibles[i].room != room) continue;
			myCollectibles[i].gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Returns true as soon as this room holds an inactive, uncollected collectible, which is the
	/// same test the method above uses.
	/// </summary>
	public static bool CanHidePageInRoom(Room room)
	{
		for (int i=0; i < myCollectibles.Length; i++) {
			if(myCollectibles[i].collected) continue;
			if(myCollectibles[i].gameObject.activeSelf) continue;
			if(myCollectibles[i].room != room) continue;
			return true;
		}
		return false;
	}
}

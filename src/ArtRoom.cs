using UnityEngine;

/// <summary>
/// The art of one room, loaded from that room's file. It registers with the ArtHouse under its name, which is the
/// name of the Room it dresses, so room culling can show and hide it.
/// </summary>
public class ArtRoom : MonoBehaviour {
    void Awake() {
        ArtHouse house = FindObjectOfType<ArtHouse>();
        if (house != null) {
            house.SetRoom(name, this);
        }
    }
}

/*
 * Keeps a registry of ArtRoom objects keyed by name; SetRoom registers each name once and refuses
 * a duplicate with an error log, and GetRoom returns the matching room or null for an unknown
 * name.
 */
using System.Collections.Generic;
using DALVERO.Core;
using UnityEngine;
using SharedCore.Util;

public class ArtHouse : MonoBehaviour {
    /// <summary>
    /// Room name (room file name) to ArtRoom.
    /// </summary>
    Dictionary<string, ArtRoom> rooms = new Dictionary<string, ArtRoom>();

    public void SetRoom(string n, ArtRoom room) {
        if (rooms.ContainsKey(n)) {
            Debug.LogError("Can't add art room with dupe name " + n);
            return;
        }

        rooms[n] = room;
    }

    public ArtRoom GetRoom(string n) {
        if (rooms.ContainsKey(n)) {
            return rooms[n];
        }
        return null;
    }

}

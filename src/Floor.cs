using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A storey of the house: the rooms under it and its portals, the monster nodes (stairs, hatches) where a monster
/// leaves this floor and the nodes on the other floor where it comes out.
/// </summary>
public class Floor : MonoBehaviour
{
    [Serializable]
    public class Portal
    {
        /// <summary>
        /// The node on this floor.
        /// </summary>
        public MonsterNode node;
        /// <summary>
        /// Its pair on the other floor.
        /// </summary>
        public MonsterNode teleportNode;
    }

    public List<Portal> portals = new List<Portal>();

    public int NumberOfRooms()
    {
        return GetComponentsInChildren<Room>(true).Length;
    }

    public bool IsPortalNode(MonsterNode node)
    {
        return FindPortal(node) != null;
    }

    /// <summary>
    /// Whether a portal of this floor leads straight to the other floor.
    /// </summary>
    public bool IsFloorAdjacent(Floor other)
    {
        return GetPortalNode(other) != null;
    }

    /// <summary>
    /// The node of this floor whose portal leads to the given floor, or null when none does.
    /// </summary>
    public MonsterNode GetPortalNode(Floor toward)
    {
        for (int i = 0; i < portals.Count; i++)
        {
            if (portals[i].node != null && portals[i].teleportNode != null && portals[i].teleportNode.floor == toward)
            {
                return portals[i].node;
            }
        }
        return null;
    }

    /// <summary>
    /// The node on the other floor paired with the given portal node, or null when it is not a portal of this floor.
    /// </summary>
    public MonsterNode GetTeleportNode(MonsterNode portal)
    {
        Portal p = FindPortal(portal);
        return p != null ? p.teleportNode : null;
    }

    Portal FindPortal(MonsterNode node)
    {
        if (node == null)
        {
            return null;
        }
        for (int i = 0; i < portals.Count; i++)
        {
            if (portals[i].node == node)
            {
                return portals[i];
            }
        }
        return null;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the player stands on the node graph and which gaze targets that makes usable. A move sets currentNode to
/// the destination at once (lastNode keeps the node left) and the player counts as moving until the blink has
/// carried them there. Player nodes answer the gaze only when reachable from the current node; other targets
/// whenever seen. LOOKYLOO_ONLY_ROOM narrows everything to one room.
/// </summary>
public class PlayerNodeController : MonoBehaviour
{
    static PlayerNodeController _instance;
    /// <summary>
    /// Lazy lookup, like CameraController.instance: gaze targets read it from their Awake.
    /// </summary>
    public static PlayerNodeController instance { get { if (_instance == null) _instance = FindObjectOfType<PlayerNodeController>(); return _instance; } }

    /// <summary>
    /// Seconds of play since the player last set off.
    /// </summary>
    public static float timeSinceMoved;

    public PlayerNode currentNode;
    public PlayerNode lastNode;
    /// <summary>
    /// When set, only gaze targets in this room (or its set) answer.
    /// </summary>
    public Room lookyLooOnlyRoom;
    /// <summary>
    /// LookyLoos of the MovingThings about, tappable wherever they are.
    /// </summary>
    public List<LookyLoo> movingLoos = new List<LookyLoo>();

    /// <summary>
    /// Targets that belong to no node (a dropped page), usable from every node.
    /// </summary>
    List<LookyLoo> disconnectedLoos = new List<LookyLoo>();
    /// <summary>
    /// Targets added to the active set of the current node; cleared by the next move.
    /// </summary>
    List<LookyLoo> addedLoos = new List<LookyLoo>();
    int numMoves;
    Player player;

    Player GetPlayer()
    {
        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }
        return player;
    }

    void Update()
    {
        if (!IsPlayerMoving() && Progression.instance != null)
        {
            timeSinceMoved += Progression.instance.GetDeltaTime();
        }
    }

    /// <summary>
    /// Puts the player on the node without a move, as at the start of a night; a move under way ends first.
    /// </summary>
    public void SetPlayerNode(PlayerNode node)
    {
        Player p = GetPlayer();
        if (p != null && p.IsMoving())
        {
            p.Arrive();
        }
        currentNode = node;
        addedLoos.Clear();
        timeSinceMoved = 0f;
        UpdateRoomCulling();
    }

    /// <summary>
    /// Forgets the node left: lastNode becomes the current node.
    /// </summary>
    public void LastNodeRefresh()
    {
        lastNode = currentNode;
    }

    /// <summary>
    /// Sets off for the node. Ignored while a move is under way or when the player already stands there.
    /// </summary>
    internal void MoveTo(PlayerNode node)
    {
        Player p = GetPlayer();
        if (node == null || node == currentNode || p == null || p.IsMoving() || p.IsCaught())
        {
            return;
        }
        lastNode = currentNode;
        currentNode = node;
        if (lastNode != null)
        {
            lastNode.Left();
        }
        numMoves++;
        timeSinceMoved = 0f;
        addedLoos.Clear();
        p.MoveTo(node);
    }

    /// <summary>
    /// The player has reached currentNode.
    /// </summary>
    internal void Arrived()
    {
        if (currentNode != null)
        {
            currentNode.Arrived();
        }
        UpdateRoomCulling();
    }

    public bool IsPlayerMoving()
    {
        Player p = GetPlayer();
        return p != null && p.IsMoving();
    }

    /// <summary>
    /// How many moves the player has made; monsters notice a move by this growing.
    /// </summary>
    public int GetNumMoves()
    {
        return numMoves;
    }

    /// <summary>
    /// No gaze target answers before the player stands on a node, while moving, or once caught.
    /// </summary>
    public bool IsLookyLoosLocked()
    {
        Player p = GetPlayer();
        return currentNode == null || p == null || p.IsMoving() || p.IsCaught();
    }

    /// <summary>
    /// Player nodes must be reachable from the current node; other targets always pass.
    /// </summary>
    public bool WhiteListed(LookyLoo loo)
    {
        if (loo.playerNode == null)
        {
            return true;
        }
        return IsActive(loo);
    }

    /// <summary>
    /// The node the player stands on offers no move to itself.
    /// </summary>
    public bool BlackListed(LookyLoo loo)
    {
        return currentNode != null && loo.playerNode == currentNode;
    }

    /// <summary>
    /// Passes everything unless LOOKYLOO_ONLY_ROOM set a room; then only targets in that room's set.
    /// </summary>
    public bool RoomWhiteListed(LookyLoo loo)
    {
        if (lookyLooOnlyRoom == null)
        {
            return true;
        }
        Room r = loo.playerNode != null ? loo.playerNode.room : loo.room;
        return lookyLooOnlyRoom.IsRoomInSet(r);
    }

    /// <summary>
    /// A new list, which the caller may extend, of the enabled targets usable from the current node: its adjacent
    /// targets, its run nodes, the added and the disconnected ones.
    /// </summary>
    public List<LookyLoo> GetActiveNodes()
    {
        List<LookyLoo> active = new List<LookyLoo>();
        if (currentNode != null)
        {
            AddActive(active, currentNode.adjacentNodes);
            for (int i = 0; i < currentNode.runNodes.Count; i++)
            {
                if (currentNode.runNodes[i] != null)
                {
                    AddActive(active, currentNode.runNodes[i].looky);
                }
            }
        }
        AddActive(active, addedLoos);
        AddActive(active, disconnectedLoos);
        return active;
    }

    /// <summary>
    /// Makes a target usable from every node from now on.
    /// </summary>
    public void AddDisconnectedLoo(LookyLoo loo)
    {
        if (loo != null && !disconnectedLoos.Contains(loo))
        {
            disconnectedLoos.Add(loo);
        }
    }

    /// <summary>
    /// Makes a target usable from the current node until the player moves.
    /// </summary>
    public void AddToActiveNodes(LookyLoo loo)
    {
        if (loo != null && !addedLoos.Contains(loo))
        {
            addedLoos.Add(loo);
        }
    }

    /// <summary>
    /// Shows the art of the player's room, its set and the rooms of the targets usable from here, and hides the
    /// art of every other room.
    /// </summary>
    public void UpdateRoomCulling()
    {
        ArtHouse house = FindObjectOfType<ArtHouse>();
        if (house == null || currentNode == null || currentNode.room == null)
        {
            return;
        }
        List<LookyLoo> active = GetActiveNodes();
        Room[] rooms = FindObjectsOfType<Room>();
        for (int i = 0; i < rooms.Length; i++)
        {
            ArtRoom art = house.GetRoom(rooms[i].name);
            if (art == null)
            {
                continue;
            }
            bool visible = currentNode.room.IsRoomInSet(rooms[i]);
            for (int j = 0; j < active.Count && !visible; j++)
            {
                Room r = active[j].playerNode != null ? active[j].playerNode.room : active[j].room;
                visible = r == rooms[i];
            }
            art.gameObject.SetActive(visible);
        }
    }

    bool IsActive(LookyLoo loo)
    {
        if (disconnectedLoos.Contains(loo) || addedLoos.Contains(loo))
        {
            return true;
        }
        if (currentNode == null)
        {
            return false;
        }
        return currentNode.adjacentNodes.Contains(loo) || currentNode.runNodes.Contains(loo.playerNode);
    }

    static void AddActive(List<LookyLoo> active, List<LookyLoo> loos)
    {
        for (int i = 0; i < loos.Count; i++)
        {
            AddActive(active, loos[i]);
        }
    }

    static void AddActive(List<LookyLoo> active, LookyLoo loo)
    {
        if (loo != null && loo.isActiveAndEnabled && !active.Contains(loo))
        {
            active.Add(loo);
        }
    }
}

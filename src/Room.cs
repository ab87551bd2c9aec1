using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A room of the house: its light, the rooms grouped with it, and the monster nodes inside it (the nodes whose
/// room is this one). Gaze targets, nodes and collectibles find their room as a parent.
/// </summary>
public class Room : MonoBehaviour
{
    /// <summary>
    /// Rooms that count as this one for "in the room" tests, e.g. the two halves of a hall.
    /// </summary>
    public List<Room> roomSet = new List<Room>();
    /// <summary>
    /// Shown while the light is on, hidden while it is off.
    /// </summary>
    public List<GameObject> lamps = new List<GameObject>();
    [SerializeField]
    bool lit = true;

    /// <summary>
    /// Cosine of the half angle of the player's view within which a node counts as faced (60 degrees).
    /// </summary>
    const float facingCos = 0.5f;

    List<MonsterNode> monsterNodes;

    public bool Lit { get { return lit; } }

    void Awake()
    {
        SetLight(lit);
    }

    /// <summary>
    /// The light switch's toggle.
    /// </summary>
    public void Trigger()
    {
        SetLight(!lit);
    }

    public void SetLight(bool on)
    {
        lit = on;
        for (int i = 0; i < lamps.Count; i++)
        {
            if (lamps[i] != null)
            {
                lamps[i].SetActive(on);
            }
        }
    }

    /// <summary>
    /// Whether this room is lit; with inSet, whether any room of its set is.
    /// </summary>
    public bool IsLightOn(bool inSet = false)
    {
        if (lit)
        {
            return true;
        }
        if (inSet)
        {
            for (int i = 0; i < roomSet.Count; i++)
            {
                if (roomSet[i] != null && roomSet[i].lit)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True for this room and for the rooms grouped with it (either room may list the other).
    /// </summary>
    public bool IsRoomInSet(Room other)
    {
        if (other == null)
        {
            return false;
        }
        return other == this || roomSet.Contains(other) || other.roomSet.Contains(this);
    }

    /// <summary>
    /// Whether a monster can reach a light switch here: one of the room's monster nodes is beside one.
    /// </summary>
    public bool IsThereAMonsterLightSwitch()
    {
        List<MonsterNode> nodes = GetMonsterNodes();
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].GetAdjacentLightSwitch() != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The node beside a light switch nearest to from, or null when the room has none. Every monster type uses the
    /// same nodes of a room.
    /// </summary>
    public MonsterNode GetNearestLightswitchToNode(Monster.Type type, MonsterNode from)
    {
        List<MonsterNode> nodes = GetMonsterNodes();
        MonsterNode nearest = null;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].GetAdjacentLightSwitch() == null)
            {
                continue;
            }
            float d = from != null ? (nodes[i].transform.position - from.transform.position).sqrMagnitude : 0f;
            if (d < nearestDistance)
            {
                nearestDistance = d;
                nearest = nodes[i];
            }
        }
        return nearest;
    }

    /// <summary>
    /// A hiding node of this room other than exclude, picked at random; null when there is none.
    /// </summary>
    public MonsterNode GetMonsterHidingPlace(Monster.Type type, MonsterNode exclude)
    {
        return Pick(true, exclude, false);
    }

    /// <summary>
    /// A hiding node other than exclude that the player is not facing, or null.
    /// </summary>
    public MonsterNode GetMonsterHidingPlacePlayerNotFacing(Monster.Type type, MonsterNode exclude)
    {
        return Pick(true, exclude, true);
    }

    /// <summary>
    /// A node that is no hiding place and that the player is not facing, or null.
    /// </summary>
    public MonsterNode GetMonsterNonHidingPlacePlayerNotFacing(Monster.Type type)
    {
        return Pick(false, null, true);
    }

    MonsterNode Pick(bool hiding, MonsterNode exclude, bool notFacing)
    {
        List<MonsterNode> nodes = GetMonsterNodes();
        List<MonsterNode> choices = new List<MonsterNode>();
        for (int i = 0; i < nodes.Count; i++)
        {
            MonsterNode node = nodes[i];
            if (node == exclude || node.IsHidingNode() != hiding)
            {
                continue;
            }
            if (notFacing && CameraController.instance != null
                && Monster.InPlayerViewCone(CameraController.instance, facingCos, node.transform.position, Vector3.zero, true))
            {
                continue;
            }
            choices.Add(node);
        }
        if (choices.Count == 0)
        {
            return null;
        }
        int pick = Mathf.Min((int)Random.Range(0f, choices.Count), choices.Count - 1);
        return choices[pick];
    }

    /// <summary>
    /// The monster nodes whose room is this one, found once.
    /// </summary>
    List<MonsterNode> GetMonsterNodes()
    {
        if (monsterNodes == null)
        {
            monsterNodes = new List<MonsterNode>();
            MonsterNode[] all = FindObjectsOfType<MonsterNode>();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].room == this)
                {
                    monsterNodes.Add(all[i]);
                }
            }
        }
        return monsterNodes;
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A waypoint of the monsters' walk graph. Monsters walk in straight lines from node to node along
/// the connections; a connection may be listed on either of its two nodes. A door stands on the
/// connection between two nodes when both nodes list it. The graph is set up by the
/// MonsterNodeController.
/// </summary>
public class MonsterNode : MonoBehaviour
{
	/// <summary>
	/// How a monster waits on this node. None is an ordinary node; the others are hiding places.
	/// </summary>
	public enum HidingType
	{
		None,
		Hide,
		Cabinet,
		Crouch,
		BedRight,
		BedLeft
	}

	public Room room;
	public Floor floor;
	[Tooltip("The monsters that may use this node. Empty means every monster.")]
	public List<Monster.Type> monsterTypes = new List<Monster.Type>();
	public List<MonsterNode> connections = new List<MonsterNode>();
	[Tooltip("The doors this node stands beside")]
	public List<Door> doors = new List<Door>();
	[Tooltip("Where a retreating monster goes next from here")]
	public List<MonsterNode> retreatLinks = new List<MonsterNode>();
	[Tooltip("Where a killer gnome goes next from here")]
	public List<MonsterNode> attackLinks = new List<MonsterNode>();
	[Tooltip("The light switch beside this node")]
	public LightSwitch lightSwitch;
	[Tooltip("Light patrols (yellow gnomes) keep to these nodes")]
	public bool lightPatrolNode;
	[Tooltip("Look around here when the room is lit")]
	public bool seekNode;
	[Tooltip("A node the night's events may spawn a hunter on when they name none")]
	public bool spawnPoint;
	[Tooltip("Above 0 replaces the monster's own idle time here")]
	public float idleTime;
	[Tooltip("Animator bool set while a monster hides here")]
	public string animInput;
	public HidingType hidingType = HidingType.None;

	/// <summary>
	/// The walked length of the shortest way to every node of the graph, whatever the monster. A
	/// node that cannot be reached is at float.MaxValue. Filled by the MonsterNodeController.
	/// </summary>
	internal Dictionary<MonsterNode, float> nodeDistance = new Dictionary<MonsterNode, float>();

	/// <summary>
	/// The connected nodes, both ways round. Filled by the MonsterNodeController.
	/// </summary>
	internal List<MonsterNode> neighbours = new List<MonsterNode>();

	public bool IsHidingNode()
	{
		return hidingType != HidingType.None;
	}

	public bool IsRoomLit()
	{
		return room != null && room.IsLightOn();
	}

	/// <summary>
	/// True when the monster type may stand on this node.
	/// </summary>
	public bool Allows(Monster.Type t)
	{
		return monsterTypes == null || monsterTypes.Count == 0 || monsterTypes.Contains(t);
	}

	public bool ConnectedDoor(Door d)
	{
		return d != null && doors.Contains(d);
	}

	/// <summary>
	/// The door on the connection between this node and other, open or not; null when there is
	/// none.
	/// </summary>
	public Door GetDoorBetweenThisAnd(MonsterNode other)
	{
		if (other == null)
			return null;
		for (int i = 0; i < doors.Count; i++)
		{
			if (doors[i] != null && other.ConnectedDoor(doors[i]))
				return doors[i];
		}
		return null;
	}

	/// <summary>
	/// The door on the way from here to next, whether it is open or not.
	/// </summary>
	public Door GetBlockingDoor(MonsterNode next)
	{
		return GetDoorBetweenThisAnd(next);
	}

	/// <summary>
	/// True when a closed door stands on the way from here to next.
	/// </summary>
	public bool BlockedByDoor(MonsterNode next)
	{
		Door d = GetDoorBetweenThisAnd(next);
		return d != null && !d.open;
	}

	/// <summary>
	/// A door locked to monsters tonight, and closed, cuts the connection for routing.
	/// </summary>
	internal bool Passable(MonsterNode next)
	{
		Door d = GetDoorBetweenThisAnd(next);
		return d == null || d.open || !d.monsterLocked;
	}

	public LightSwitch GetAdjacentLightSwitch()
	{
		return lightSwitch;
	}

	/// <summary>
	/// The node of t's graph, reachable from here, nearest to the player's node target; null when
	/// none is.
	/// </summary>
	public MonsterNode GetClosestNode(PlayerNode target, Monster.Type t)
	{
		return MonsterNodeController.instance.GetClosestNodeToPlayerNode(target, this, t);
	}

	/// <summary>
	/// The neighbour to walk to next on the shortest way from here to target for t. This node when
	/// it is the target itself, and the neighbour nearest to the target in a straight line when no
	/// way leads there.
	/// </summary>
	public MonsterNode ClosestConnectionToNode(MonsterNode target, Monster.Type t)
	{
		if (target == null)
			return null;
		if (target == this)
			return this;
		Dictionary<MonsterNode, float> toTarget = MonsterNodeController.instance.DistancesTo(target, t);
		MonsterNode best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < neighbours.Count; i++)
		{
			MonsterNode n = neighbours[i];
			float d;
			if (!n.Allows(t) || !Passable(n) || !toTarget.TryGetValue(n, out d))
				continue;
			d += Vector3.Distance(transform.position, n.transform.position);
			if (d < bestDist)
			{
				bestDist = d;
				best = n;
			}
		}
		if (best != null)
			return best;
		for (int i = 0; i < neighbours.Count; i++)
		{
			MonsterNode n = neighbours[i];
			if (!n.Allows(t))
				continue;
			float d = Vector3.Distance(n.transform.position, target.transform.position);
			if (d < bestDist)
			{
				bestDist = d;
				best = n;
			}
		}
		return best;
	}

	/// <summary>
	/// Whichever of a and b is the shorter walk from target; by straight line when neither path is
	/// known.
	/// </summary>
	public static MonsterNode ClosestNodeToNode(MonsterNode a, MonsterNode b, MonsterNode target)
	{
		if (a == null || target == null)
			return b;
		if (b == null)
			return a;
		float da, db;
		if (!a.nodeDistance.TryGetValue(target, out da))
			da = float.MaxValue;
		if (!b.nodeDistance.TryGetValue(target, out db))
			db = float.MaxValue;
		if (da == float.MaxValue && db == float.MaxValue)
		{
			da = Vector3.Distance(a.transform.position, target.transform.position);
			db = Vector3.Distance(b.transform.position, target.transform.position);
		}
		return db < da ? b : a;
	}

	/// <summary>
	/// A random neighbour t may walk to, other than previous unless it is the only way on. Null when
	/// there is no way on at all.
	/// </summary>
	public MonsterNode GetNextPatrolNode(MonsterNode previous, Monster.Type t)
	{
		return PickNeighbour(previous, t, false);
	}

	/// <summary>
	/// Like GetNextPatrolNode, keeping to light-patrol nodes while one is next to this node.
	/// </summary>
	public MonsterNode GetNextLightPatrolNode(MonsterNode previous, Monster.Type t)
	{
		MonsterNode n = PickNeighbour(previous, t, true);
		if (n == null)
			n = PickNeighbour(previous, t, false);
		return n;
	}

	/// <summary>
	/// A random attack link t may use; null when there is none.
	/// </summary>
	public MonsterNode GetNextAttackNode(Monster.Type t)
	{
		return PickLink(attackLinks, t, null);
	}

	/// <summary>
	/// A random retreat link t may use that the player does not stand at. This node itself when the
	/// monster is cornered, so callers can compare the result with the current node.
	/// </summary>
	public MonsterNode GetNextRetreatNode(Monster.Type t)
	{
		PlayerNode player = PlayerNodeController.instance != null ? PlayerNodeController.instance.currentNode : null;
		MonsterNode n = PickLink(retreatLinks, t, player);
		return n != null ? n : this;
	}

	/// <summary>
	/// A neighbour in another room than this node's; null when every neighbour is in this room.
	/// </summary>
	public MonsterNode GetAdjacentInOtherRoom()
	{
		for (int i = 0; i < neighbours.Count; i++)
		{
			if (neighbours[i].room != room)
				return neighbours[i];
		}
		return null;
	}

	MonsterNode PickNeighbour(MonsterNode previous, Monster.Type t, bool lightPatrolOnly)
	{
		List<MonsterNode> choices = new List<MonsterNode>();
		for (int i = 0; i < neighbours.Count; i++)
		{
			MonsterNode n = neighbours[i];
			if (n == previous || !n.Allows(t) || !Passable(n))
				continue;
			if (lightPatrolOnly && !n.lightPatrolNode)
				continue;
			choices.Add(n);
		}
		if (choices.Count == 0)
		{
			// A dead end: the only way on is back.
			if (previous != null && neighbours.Contains(previous) && previous.Allows(t) && Passable(previous) &&
				(!lightPatrolOnly || previous.lightPatrolNode))
				return previous;
			return null;
		}
		return choices[Random.Range(0, choices.Count)];
	}

	MonsterNode PickLink(List<MonsterNode> links, Monster.Type t, PlayerNode player)
	{
		List<MonsterNode> choices = new List<MonsterNode>();
		for (int i = 0; i < links.Count; i++)
		{
			MonsterNode n = links[i];
			if (n == null || n == this || !n.Allows(t))
				continue;
			if (player != null && (player.transform.position - n.transform.position).sqrMagnitude < 1f)
				continue;
			choices.Add(n);
		}
		if (choices.Count == 0)
			return null;
		return choices[Random.Range(0, choices.Count)];
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the monsters' walk graph: it joins the nodes' connections both ways, measures the shortest
/// walk between every two nodes, and answers the route and spawn questions that need the whole
/// graph.
/// </summary>
public class MonsterNodeController : MonoBehaviour
{
	static MonsterNodeController _instance;
	public static MonsterNodeController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (MonsterNodeController) FindObjectOfType(typeof(MonsterNodeController));
			}
			return _instance;
		}
	}

	[Tooltip("A general spawn point is never closer than this to the player")]
	public float minSpawnDistance = 3f;

	List<MonsterNode> nodes;

	void Awake()
	{
		BuildGraph();
	}

	/// <summary>
	/// Runs once, on Awake or on the first question asked before it. Nodes are found among the
	/// active objects of the scene.
	/// </summary>
	void BuildGraph()
	{
		if (nodes != null)
			return;
		nodes = new List<MonsterNode>(FindObjectsOfType<MonsterNode>());
		for (int i = 0; i < nodes.Count; i++)
		{
			nodes[i].neighbours.Clear();
		}
		for (int i = 0; i < nodes.Count; i++)
		{
			MonsterNode a = nodes[i];
			for (int j = 0; j < a.connections.Count; j++)
			{
				MonsterNode b = a.connections[j];
				if (b == null || b == a)
					continue;
				if (!a.neighbours.Contains(b))
					a.neighbours.Add(b);
				if (!b.neighbours.Contains(a))
					b.neighbours.Add(a);
			}
		}
		for (int i = 0; i < nodes.Count; i++)
		{
			Dictionary<MonsterNode, float> found = ShortestWalks(nodes[i], null, false);
			nodes[i].nodeDistance.Clear();
			for (int j = 0; j < nodes.Count; j++)
			{
				float d;
				nodes[i].nodeDistance[nodes[j]] = found.TryGetValue(nodes[j], out d) ? d : float.MaxValue;
			}
		}
	}

	/// <summary>
	/// The shortest walk to target from every node that t can walk there from, doors locked to
	/// monsters tonight and closed counted as walls.
	/// </summary>
	internal Dictionary<MonsterNode, float> DistancesTo(MonsterNode target, Monster.Type t)
	{
		BuildGraph();
		return ShortestWalks(target, t, true);
	}

	/// <summary>
	/// Dijkstra over the graph from start. With a type, only the nodes it may use count; with
	/// doors, closed monster-locked doors cut their connection.
	/// </summary>
	Dictionary<MonsterNode, float> ShortestWalks(MonsterNode start, Monster.Type? t, bool doors)
	{
		Dictionary<MonsterNode, float> dist = new Dictionary<MonsterNode, float>();
		List<MonsterNode> open = new List<MonsterNode>();
		dist[start] = 0;
		open.Add(start);
		while (open.Count > 0)
		{
			int best = 0;
			for (int i = 1; i < open.Count; i++)
			{
				if (dist[open[i]] < dist[open[best]])
					best = i;
			}
			MonsterNode n = open[best];
			open.RemoveAt(best);
			for (int i = 0; i < n.neighbours.Count; i++)
			{
				MonsterNode m = n.neighbours[i];
				if (t.HasValue && !m.Allows(t.Value))
					continue;
				if (doors && !m.Passable(n))
					continue;
				float d = dist[n] + Vector3.Distance(n.transform.position, m.transform.position);
				float known;
				if (dist.TryGetValue(m, out known) && known <= d)
					continue;
				dist[m] = d;
				if (!open.Contains(m))
					open.Add(m);
			}
		}
		return dist;
	}

	/// <summary>
	/// The node of t's graph nearest to the player's node. From a node, only nodes reachable from
	/// it count, on its floor or, through the floor portals, on another; the player's own floor is
	/// preferred. Null when there is no such node.
	/// </summary>
	public MonsterNode GetClosestNodeToPlayerNode(PlayerNode pn, MonsterNode from, Monster.Type t)
	{
		BuildGraph();
		if (pn == null)
			return null;
		Dictionary<MonsterNode, float> reachable = from != null ? ShortestWalks(from, t, true) : null;
		MonsterNode best = null;
		float bestDist = float.MaxValue;
		bool bestOnFloor = false;
		for (int i = 0; i < nodes.Count; i++)
		{
			MonsterNode n = nodes[i];
			if (!n.Allows(t))
				continue;
			// Nodes on other floors are reached through the portals, which the monster handles.
			if (reachable != null && n.floor == from.floor && !reachable.ContainsKey(n))
				continue;
			bool onFloor = n.floor == pn.floor;
			float d = (n.transform.position - pn.transform.position).sqrMagnitude;
			if (bestOnFloor && !onFloor)
				continue;
			if (onFloor == bestOnFloor && d >= bestDist)
				continue;
			best = n;
			bestDist = d;
			bestOnFloor = onFloor;
		}
		return best;
	}

	/// <summary>
	/// A spawn point for t on the player's floor, out of the player's room and view and not too
	/// close: the nearest one to the player when near, the farthest otherwise. Null when none is
	/// free now.
	/// </summary>
	public MonsterNode ChooseGeneralSpawnPoint(Monster.Type t, bool near)
	{
		BuildGraph();
		PlayerNode pn = PlayerNodeController.instance.currentNode;
		if (pn == null)
			return null;
		CameraController cc = CameraController.instance;
		MonsterNode best = null;
		float bestDist = near ? float.MaxValue : -1f;
		for (int i = 0; i < nodes.Count; i++)
		{
			MonsterNode n = nodes[i];
			if (!n.spawnPoint || !n.Allows(t) || !n.gameObject.activeInHierarchy)
				continue;
			if (n.floor != pn.floor || n.room == pn.room)
				continue;
			float d = Vector3.Distance(n.transform.position, pn.transform.position);
			if (d < minSpawnDistance)
				continue;
			if (cc != null && Monster.InPlayerViewCone(cc, 0.7f, n.transform.position, Vector3.zero))
				continue;
			if (near ? d < bestDist : d > bestDist)
			{
				best = n;
				bestDist = d;
			}
		}
		return best;
	}
}

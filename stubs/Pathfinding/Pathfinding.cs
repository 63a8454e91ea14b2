// Stand-in for the A* Pathfinding Project (3.x): AstarPath with one grid graph over the stage, whose nodes are
// blocked where colliders of the obstacle layers are, and Seeker, which runs A* on that grid and hands the path to
// its callback on the next frame. The delegates and enums are the ones src declares.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>A node of the grid: its place, whether units can walk it, and the search's bookkeeping.</summary>
	public class GraphNode
	{
		internal int x, y, search;
		internal Vector3 position;
		internal bool walkable;
		internal float g, f;
		internal GraphNode parent;
		internal bool closed;
	}

	/// <summary>The grid graph: width × depth square nodes of nodeSize, centred on center.</summary>
	public class NavGraph
	{
		internal GraphNode[,] nodes;
		internal int width, depth;
		internal float nodeSize;
		internal Vector2 origin;

		internal GraphNode Node(int x, int y) => x >= 0 && y >= 0 && x < width && y < depth ? nodes[x, y] : null;

		/// <summary>The walkable node nearest to the point (the point's own node if it is walkable), or null.</summary>
		internal GraphNode Nearest(Vector3 p)
		{
			int x = Math.Clamp((int)Math.Floor((p.x - origin.x) / nodeSize), 0, width - 1);
			int y = Math.Clamp((int)Math.Floor((p.y - origin.y) / nodeSize), 0, depth - 1);
			if (nodes[x, y].walkable) return nodes[x, y];
			GraphNode best = null;
			float bestDistance = float.MaxValue;
			foreach (GraphNode n in nodes)
			{
				if (!n.walkable) continue;
				float d = (n.position - new Vector3(p.x, p.y, 0f)).sqrMagnitude;
				if (d < bestDistance) { bestDistance = d; best = n; }
			}
			return best;
		}
	}

	public struct Progress { }

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;

		public void Reset()
		{
			vectorPath = new List<Vector3>();
			error = false;
		}
	}
}

/// <summary>The scene's pathfinding object: holds the grid graph; Scan builds it anew.</summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	// The grid, as set in the scene: the area it covers, the node size and the layers that block a node.
	public Vector2 center;
	public Vector2 size = new Vector2(28.16f, 7.2f);
	public float nodeSize = 0.25f;
	public LayerMask mask;

	internal NavGraph graph;
	int searches;

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this) active = null;
	}

	/// <summary>Builds the grid: a node is blocked when a collider of the mask lies within half a node of its centre.</summary>
	public void Scan()
	{
		var g = new NavGraph { nodeSize = nodeSize, width = Math.Max(1, (int)(size.x / nodeSize)), depth = Math.Max(1, (int)(size.y / nodeSize)) };
		g.origin = center - new Vector2(g.width, g.depth) * (nodeSize * 0.5f);
		g.nodes = new GraphNode[g.width, g.depth];
		for (int x = 0; x < g.width; x++)
			for (int y = 0; y < g.depth; y++)
			{
				var p = new Vector3(g.origin.x + (x + 0.5f) * nodeSize, g.origin.y + (y + 0.5f) * nodeSize, 0f);
				g.nodes[x, y] = new GraphNode { x = x, y = y, position = p, walkable = Physics2D.OverlapCircle(p, nodeSize * 0.5f, mask) == null };
			}
		graph = g;
	}

	/// <summary>A* from the node nearest to start to the node nearest to end (eight neighbours, no cutting past
	/// blocked corners). The way runs from start through the turning nodes to end; error when there is none.</summary>
	internal Path FindPath(Vector3 start, Vector3 end)
	{
		var path = new Path();
		GraphNode from = graph?.Nearest(start), to = graph?.Nearest(end);
		if (from == null || to == null) { path.error = true; return path; }
		int search = ++searches;
		var open = new List<GraphNode>();
		from.search = search; from.g = 0; from.f = Heuristic(from, to); from.parent = null; from.closed = false;
		open.Add(from);
		while (open.Count > 0)
		{
			int bestIndex = 0;
			for (int i = 1; i < open.Count; i++)
				if (open[i].f < open[bestIndex].f) bestIndex = i;
			GraphNode n = open[bestIndex];
			open[bestIndex] = open[open.Count - 1];
			open.RemoveAt(open.Count - 1);
			if (n == to) break;
			n.closed = true;
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					GraphNode m = graph.Node(n.x + dx, n.y + dy);
					if (m == null || m == n || !m.walkable) continue;
					if (dx != 0 && dy != 0 && (!graph.nodes[n.x + dx, n.y].walkable || !graph.nodes[n.x, n.y + dy].walkable)) continue;
					float g = n.g + (dx != 0 && dy != 0 ? 1.41421356f : 1f);
					if (m.search == search && (m.closed || g >= m.g)) continue;
					if (m.search != search) { m.search = search; m.closed = false; open.Add(m); }
					m.g = g; m.f = g + Heuristic(m, to); m.parent = n;
				}
		}
		if (to.search != search || to != from && to.parent == null) { path.error = true; return path; }

		var nodes = new List<GraphNode>();
		for (GraphNode n = to; n != null; n = n.parent) nodes.Insert(0, n);
		path.vectorPath.Add(start);
		for (int i = 1; i < nodes.Count - 1; i++)
		{
			GraphNode a = nodes[i - 1], b = nodes[i], c = nodes[i + 1];
			if (b.x - a.x != c.x - b.x || b.y - a.y != c.y - b.y) path.vectorPath.Add(b.position);
		}
		path.vectorPath.Add(Contains(to, end) ? end : to.position);
		return path;
	}

	bool Contains(GraphNode n, Vector3 p) =>
		Math.Abs(p.x - n.position.x) <= nodeSize * 0.5f && Math.Abs(p.y - n.position.y) <= nodeSize * 0.5f;

	static float Heuristic(GraphNode a, GraphNode b)
	{
		int dx = Math.Abs(a.x - b.x), dy = Math.Abs(a.y - b.y);
		return Math.Max(dx, dy) + 0.41421356f * Math.Min(dx, dy);
	}
}

/// <summary>Finds paths for its object on the active graph; the callback gets the path on the next frame.</summary>
public class Seeker : MonoBehaviour
{
	public bool drawGizmos;

	Path pending;
	OnPathDelegate callback;
	int requestFrame;

	public bool IsDone() => pending == null;

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		AstarPath astar = AstarPath.active;
		pending = astar != null ? astar.FindPath(start, end) : new Path { error = true };
		this.callback = callback;
		requestFrame = Time.frameCount;
		return pending;
	}

	void Update()
	{
		if (pending == null || Time.frameCount <= requestFrame) return;
		Path p = pending;
		OnPathDelegate done = callback;
		pending = null;
		callback = null;
		if (done != null) done(p);
	}
}

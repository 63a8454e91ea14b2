// Stands in for the A* Pathfinding Project (3.x): AstarPath, Seeker and the Pathfinding types that
// src's own delegates name. No graph is kept: a path is the straight line from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;

		public void Reset()
		{
			vectorPath.Clear();
			error = false;
		}
	}

	public class GraphNode { }

	public class NavGraph { }

	public struct Progress { }
}

/// <summary>The scene's pathfinding object; `active` is the one that woke last.</summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	void Awake() { active = this; }

	/// <summary>Nothing to scan: paths ignore obstacles.</summary>
	public void Scan() { }
}

/// <summary>Answers every request at once, so it is never busy.</summary>
public class Seeker : MonoBehaviour
{
	public bool drawGizmos;

	public Pathfinding.Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		Pathfinding.Path path = new Pathfinding.Path();
		path.vectorPath.Add(start);
		path.vectorPath.Add(end);
		if (callback != null) callback(path);
		return path;
	}

	public bool IsDone() { return true; }
}

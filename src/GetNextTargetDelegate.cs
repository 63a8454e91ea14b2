using Pathfinding;
using UnityEngine;

/// <summary>The path is calling this function.</summary>
public delegate Vector3[] GetNextTargetDelegate(Path p, Vector3 currentPosition);

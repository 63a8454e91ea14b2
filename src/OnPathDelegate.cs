using Pathfinding;

/// <summary>All basic path callbacks have this signature</summary>
public delegate void OnPathDelegate(Path p);

using Pathfinding;

/// <summary>Signature for handlers of graph updates</summary>
public delegate void OnGraphDelegate(NavGraph graph);

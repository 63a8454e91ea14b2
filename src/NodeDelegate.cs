using Pathfinding;

/// <summary>Simple delegate for the node listing type callbacks.</summary>
public delegate void NodeDelegate(GraphNode node);

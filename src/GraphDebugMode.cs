/// <summary>
/// Chooses which per-node value the graph debug view shows; Areas is the zero default.
/// </summary>
public enum GraphDebugMode
{
    Areas,
    /// <summary>G score (cost to move to node). See 'Traversability' in the documentation</summary>
    G,
    /// <summary>H score (estimated cost to target)</summary>
    H,
    /// <summary>F score. See the 'Traversability' documentation for more references.</summary>
    F,
    /// <summary>Penalty that has been applied uing a Seeker.tagPenalty or a TagPenaltyModifier.</summary>
    Penalty,
    Connections,
    Tags
}

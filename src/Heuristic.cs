/// <summary>
/// Determines which heuristic to use.
/// A heuristic is an estimate of the cost to move from a node to the target
/// Euclidean is usually the best one if any
/// </summary>
public enum Heuristic
{
    /// <summary>Manhattan heuristic (4-axis)</summary>
    Manhattan,
    /// <summary>Diagonal Manhattan heuristic (8-axis)</summary>
    DiagonalManhattan,

    /// <summary>Euclidean (pythagorean) heuristic</summary>
    Euclidean,

    /// <summary>No heuristic. Sets H to 0 for all nodes</summary>
    None
}

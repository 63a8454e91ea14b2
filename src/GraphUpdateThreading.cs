/// <summary>
/// How graph updates are scheduled relative to path calculation.
/// </summary>
public enum GraphUpdateThreading
{
    /// <summary>Pause pathfinding, update graphs, resume</summary>
    UnityThread,
    /// <summary>Update graphs during pathfinding, async graph updates</summary>
    SeparateThread,
    /// <summary>Call UnityThreadSafeInit on the graph update and update gt during pathfinding</summary>
    SeparateAndUnityInit
}

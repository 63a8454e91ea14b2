/// <summary>
/// State for a path.
/// See: Path.state
/// </summary>
public enum PathState
{
    /// <summary>
    /// Created is zero, so a default value reads as Created.
    /// </summary>
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}

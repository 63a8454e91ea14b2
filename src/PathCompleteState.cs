/// <summary>
/// Result of a path calculation: not yet run, failed, complete, or partial.
/// </summary>
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial
}

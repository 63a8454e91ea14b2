/// <summary>
/// Value type pairing an eSQUAD with an integer level; assignment copies both fields.
/// </summary>
public struct SquadLevel {
    public eSQUAD squad;
    public int level;
}

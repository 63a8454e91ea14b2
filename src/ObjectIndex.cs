/// <summary>
/// Holds the enums that label object fields in the inspector.
/// </summary>
public static class ObjectIndex
{
	public enum eBOSSCARTRINO
	{
	}
}

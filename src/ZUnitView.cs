/// <summary>
/// Holds the enums that label unit view fields in the inspector.
/// </summary>
public static class ZUnitView
{
	public enum eSPRITEBOARD
	{
	}
}

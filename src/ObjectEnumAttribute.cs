using System;

/// <summary>
/// Inspector label only: names an object field after the members of an enum.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ObjectEnumAttribute : Attribute
{
	public ObjectEnumAttribute(Type enumType)
	{
	}
}

using System;

/// <summary>
/// Inspector label only: names the entries of a sprite array field after the members of an enum.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpriteEnumAttribute : Attribute
{
	public SpriteEnumAttribute(Type enumType)
	{
	}
}

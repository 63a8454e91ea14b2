/*
 * Returns the float in the value column of the row numbered by the condition, or 0 when the table
 * is unready or the row is out of range.
 */
using UnityEngine;

public class ConditionDataParser : XmlParser
{
	static readonly string STR_KEY_VALUE = "value";

	public ConditionDataParser()
	{
	}

	public float GetConditionValue(eCONDITION condition)
	{
		if (IsReady())
		{
			if (((int)condition >= 0) && ((int)condition < GetCount()))
			{
				return GetFloatValueAt((int)condition, STR_KEY_VALUE);
			}
		}
		return 0f;
	}
}

/*
 * Reads commander level rows from an XML table through the XmlParser base, with the row index
 * serving as the level. The column getters return 0 when the table isn't ready or the level is
 * past the last row. GetExp differs from the other getters: it sums rows instead of reading a
 * single one. Once parsing ends, OnParseDone maps each row's skill code to its row index, and
 * GetSkillMinLevel reads that map.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommanderParser : XmlParser
{
	Dictionary<eCOMMANDER_SKILL, int> cmdSkill = new Dictionary<eCOMMANDER_SKILL, int>();

	public CommanderParser()
	{
	}

	/// <summary>
	/// True when level is the last row index; with an empty table, only level -1 matches.
	/// </summary>
	public bool IsMaxLevel(int level)
	{
		return (level == GetCount() - 1);
	}

	public int GetAP(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			returnValue = GetIntValueAt(level, StaticString.STR_KEY_AP);
		}
		return returnValue;
	}

	public int GetSlot(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			returnValue = GetIntValueAt(level, StaticString.STR_KEY_SLOT);
		}
		return returnValue;
	}

	/// <summary>
	/// Sums the exp column over rows 0 through level, so rows holding 10, 20 and 30 give 60 at
	/// level 2.
	/// </summary>
	public int GetExp(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			for (int index = 0; index <= level; ++index)
			{
				returnValue += GetIntValueAt(index, StaticString.STR_KEY_EXP);
			}
		}
		return returnValue;
	}

	public int GetGold(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			returnValue = GetIntValueAt(level, StaticString.STR_KEY_GOLD);
		}
		return returnValue;
	}

	public int GetRuby(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			returnValue = GetIntValueAt(level, StaticString.STR_KEY_RUBY);
		}
		return returnValue;
	}

	public int GetRun(int level)
	{
		int returnValue = 0;
		if (IsReady() && level < GetCount())
		{
			returnValue = GetIntValueAt(level, StaticString.STR_KEY_RUN);
		}
		return returnValue;
	}

	/// <summary>
	/// Returns the first level row whose "skill" column names this skill; an unlisted skill other
	/// than MAX returns 0 and logs an error.
	/// </summary>
	public int GetSkillMinLevel(eCOMMANDER_SKILL skill)
	{
		int returnValue = 0;
		if (cmdSkill.ContainsKey(skill))
		{
			cmdSkill.TryGetValue(skill, out returnValue);
		}
		if ((skill != eCOMMANDER_SKILL.MAX) && (returnValue == 0))
			Debug.LogError("CMD SKILL ERROR");
		
		return returnValue;
	}

	override public void Initialize(string newFileName)
	{
		// The callback is set before base.Initialize runs, so the skill map gets built when the
		// base reports the parse done.
		onParseDone					= OnParseDone;
		base.Initialize(newFileName);
	}

	void OnParseDone(XmlParser parser)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			// Rows whose skill value reads as the -1 default are skipped; a code repeated in two
			// rows makes Dictionary.Add throw.
			int itemCode = GetIntValueAt(i, "skill", -1);
			if (itemCode != -1)
			{
				ZDebug.Assert(itemCode < 4);
				cmdSkill.Add((eCOMMANDER_SKILL)itemCode, i);
			}
		}
	}

	/// <summary>
	/// Only in UNITY EDITOR
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintInfoDetail()
	{
		Debug.LogWarning("<<<< " + gameObject.name + " PrintInfoDetail");
		for (int i = 0; i < GetCount(); i++)
		{
			string strString = "" + i + ") ";
			strString += "AP: " + GetAP(i);
			strString += ", Slot: " + GetSlot(i);
			// Exp here is the cumulative total from GetExp, not the row's own value.
			strString += ", Exp: " + GetExp(i);

			Debug.Log(strString);
		}
	}

}

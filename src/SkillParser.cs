/*
 * Loads per-level skill rows from an XML file through the XmlParser base and serves each level's
 * numbers by index. Initialize installs OnParseDone as the parse callback, then hands the file
 * name to the base. Once rows are read, OnParseDone builds one SkillData per row into
 * skillDataList and sets maxLevel to the row count. The level getters require IsReady and a level
 * in [0, maxLevel), and otherwise return -1, null or eCONDITION.MAX.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillParser : XmlParser
{
	private int maxLevel;
	private List<SkillData> skillDataList = new List<SkillData>();
	/// <summary>
	/// Whatever value this holds when OnParseDone runs is copied into every SkillData built then;
	/// changing it later does not touch rows already built.
	/// </summary>
	public int skillIndex = -1;
	
	public SkillParser()
	{
	}
	
	public int GetMaxLevel()
	{
		return maxLevel;
	}
	

	public SkillData GetMainSkill()
	{
		return GetActiveSkill(ZCV.MAIN_INDEX);
	}
	
	public SkillData GetActiveSkill(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level];
		}
		return null;
	}
	
	
	public float GetDamage(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level].damage;
		}
		return -1;
	}
	
	public float GetSecond(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level].sec;
		}
		return -1;
	}
	
	public float GetRange(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level].range;
		}
		return -1;
	}
	
	public float GetValue(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level].value;
		}
		return -1;
	}
	
	public eCONDITION GetCondition(int level)
	{
		if (IsReady() &&
			level >= 0 &&
			level < maxLevel)
		{
			return skillDataList[level].condition;
		}
		return eCONDITION.MAX;
	}
	
	public override void Initialize(string newFileName)
	{
		// The callback is assigned before base.Initialize so it is in place when the base reports
		// the finished parse.
		onParseDone = OnParseDone;
		base.Initialize(newFileName);
	}
	
	private void OnParseDone(XmlParser parser)
	{
		// With zero rows, maxLevel stays 0 and every level getter falls back to its default value.
		if (GetCount() > 0)
		{
			maxLevel = GetCount();
			
			for(int i=0;i<GetCount();++i)
			{
				SkillData skillData = new SkillData();
				skillData.skillIndex = skillIndex;
				
				// A missing or empty condition becomes eCONDITION.MAX, the same value GetCondition
				// returns for an invalid level.
				string strCondition = GetValueAt(i, StaticString.STR_KEY_CONDITION, string.Empty);
				if (!string.IsNullOrEmpty(strCondition))
				{
					skillData.condition = ZUtil.ParseEnum<eCONDITION>(strCondition);
				}
				else
				{
					skillData.condition = eCONDITION.MAX;
				}
				skillData.damage = GetFloatValueAt(i, StaticString.STR_KEY_DAMAGE, 0.0f);
				skillData.sec = GetFloatValueAt(i, StaticString.STR_KEY_SEC, 0.0f);
				skillData.value = GetFloatValueAt(i, StaticString.STR_KEY_VALUE, 0.0f);
				skillData.cooltime = GetFloatValueAt(i, StaticString.STR_KEY_COOLTIME, 0.0f);
				// Range is stored at one tenth of the file value, e.g. 35 in the XML becomes 3.5.
				skillData.range = GetFloatValueAt(i, StaticString.STR_KEY_RANGE, 0.0f) / 10.0f;
				skillDataList.Add(skillData);
			}
		}
	}
	
	/// <summary>
	/// Calls to this method are compiled out unless UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintInfoDetail()
	{
		Debug.LogWarning("<<<< " + gameObject.name + " PrintInfoDetail");
		
		for(int i=0;i<skillDataList.Count;++i)
		{
			string str = i + ") ";
			str += skillDataList[i].condition;
			str += ", ";
			str += skillDataList[i].damage;
			str += ", ";
			str += skillDataList[i].sec;
			str += ", ";
			str += skillDataList[i].value;
			str += ", ";
			str += skillDataList[i].range;
			Debug.Log(str);
		}
	}
}

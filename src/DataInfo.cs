/*
 * Static tables and lookups for squads, conditions, stage map positions and passive skill text.
 * SQUAD_TYPE_INFO holds one row per squad type with its tiers in order, so GetSquadType finds a
 * squad's row and GetTierLevel its column; GetNormLevel builds on both. STAGE_POS_INFO maps a
 * chapter and stage to a grid slot whose enum value indexes stageVec, and GetStagePositon returns
 * that position. The skill helpers turn enum values into their names, and GetPassiveSkillDescStr
 * uses the name as a localization key and fills the text with a parser value and colour codes.
 */
using UnityEngine;

public static class DataInfo
{
	/// <summary>
	/// Hex colour strings passed as format arguments {1} and {2} to the localized passive skill
	/// descriptions.
	/// </summary>
	private const string STR_COLOR_SKILL_DESC_STAT = "00B700";
	private const string STR_COLOR_SKILL_DESC_CONDITION = "5F00FF";

	private const string STR_COLOR_STAT_BEFORE = "00B700";		
	private const string STR_COLOR_STAT_AFTER = "0100FF";
	/// <summary>
	/// Number of stages per tier in GetNormLevel's numbering.
	/// </summary>
	private const int MAX_STAGE = 10;
	
	/// <summary>
	/// Fifteen local positions in three rows of five, top row first and left to right within a row.
	/// GetStagePositon indexes this array by an eSTAGEPOSITION value cast to int, so those values
	/// must stay within 0 to 14.
	/// </summary>
	static readonly Vector3[] stageVec = new Vector3[]
	{
		new Vector3(-376f, 186f, 0f),
		new Vector3(-186f, 186f, 0f),
		new Vector3(5f, 186f, 0f),
		new Vector3(195f, 186f, 0f),
		new Vector3(384f, 186f, 0f),

		new Vector3(-376f, 30f, 0f),
		new Vector3(-186f, 30f, 0f),
		new Vector3(5f, 30f, 0f),
		new Vector3(195f, 30f, 0f),
		new Vector3(384f, 30f, 0f),

		new Vector3(-376f, -127f, 0f),
		new Vector3(-186f, -127f, 0f),
		new Vector3(5f, -127f, 0f),
		new Vector3(195f, -127f, 0f),
		new Vector3(384f, -127f, 0f),
	};

	/// <summary>
	/// Rows are read as eSQUADTYPE values, because GetSquadType casts the row index, so the rows
	/// must stay in that enum's order. Within a row, the column is the tier, with 0 for the first.
	/// </summary>
	static public eSQUAD[][] SQUAD_TYPE_INFO = new eSQUAD[][] 
	{
		new eSQUAD[]
		{
			eSQUAD.W1_PAWN, eSQUAD.W2_WARRIOR, eSQUAD.W3_GLADIATOR, eSQUAD.W4_BERSERKER, eSQUAD.W5_SLAYER
		},
		new eSQUAD[]
		{
			eSQUAD.G1_SQUIRE, eSQUAD.G2_GUARD, eSQUAD.G3_KNIGHT, eSQUAD.G4_TEMPLAR, eSQUAD.G5_PALADIN
		},
		new eSQUAD[]
		{
			eSQUAD.R1_THIEF, eSQUAD.R2_ROGUE, eSQUAD.R3_NINJA, eSQUAD.R4_ASSASSIN, eSQUAD.R5_SHADOW
		},
		new eSQUAD[]
		{
			eSQUAD.H1_ARCHER, eSQUAD.H2_HUNTER, eSQUAD.H3_RANGER, eSQUAD.H4_MUSKETEER, eSQUAD.H5_SNIPER
		},
		new eSQUAD[]
		{
			eSQUAD.M1_APPRENTICE, eSQUAD.M2_MAGE, eSQUAD.M3_SORCERER, eSQUAD.M4_SAGE, eSQUAD.M5_WIZARD
		},
		new eSQUAD[]
		{
			eSQUAD.C1_ACOLYTE, eSQUAD.C2_CLERIC, eSQUAD.C3_PRIEST, eSQUAD.C4_BISHOP, eSQUAD.C5_SAINT
		}
	};

	/// <summary>
	/// Inner index of SQUAD_TYPE_INFO that names the type: its tier-1 squad.
	/// </summary>
	public enum eDATA { NAME }

	/// <summary>
	/// Spawn counts: one squad per call for either side; SQUAD + 1 fills the rogue hero's two
	/// phantasm slots.
	/// </summary>
	public enum ePLAYER_LAYER { SQUAD = 1, ENEMY = 1 }

	/// <summary>
	/// Membership in this list is what IsCondition tests.
	/// </summary>
	static public eCONDITION[] CLEANSE_CONDITIONS = new eCONDITION[]
	{
		eCONDITION.BARRIER, eCONDITION.INVINCIBLE,eCONDITION.WARD, eCONDITION.STEALTH,
		eCONDITION.BLOCK, eCONDITION.BLESSED, eCONDITION.DEFLECT, eCONDITION.STABLE, 
		eCONDITION.HASTE, eCONDITION.REGEN, eCONDITION.CLEANSE
	};

	/// <summary>
	/// Membership in this list is what IsBuff tests.
	/// </summary>
	static public eCONDITION[] DISPEL_CONDITIONS = new eCONDITION[]
	{
		eCONDITION.STUN, eCONDITION.POISON, eCONDITION.BLEED, eCONDITION.BURN, eCONDITION.WOUND,eCONDITION.BLIND, eCONDITION.DISARM, eCONDITION.PENETRATE,eCONDITION.DISPEL,
	};

	/// <summary>
	/// Ten chapter rows of eleven stage slots each. GetStagePositon reads [chapter][stage] with no
	/// range check, so the valid inputs are chapter 0 to 9 and stage 0 to 10.
	/// </summary>
	static readonly public eSTAGEPOSITION[][] STAGE_POS_INFO = new eSTAGEPOSITION[][]
	{
		new eSTAGEPOSITION[]
		{ 
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_1,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_4_Y_2,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_1,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_1,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_1,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_1,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_0_Y_2,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_2_Y_1,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_1_Y_0,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_2_Y_2,
		},
		new eSTAGEPOSITION[]
		{
			eSTAGEPOSITION.POS_X_0_Y_2,
			eSTAGEPOSITION.POS_X_0_Y_1,
			eSTAGEPOSITION.POS_X_1_Y_0,
			eSTAGEPOSITION.POS_X_2_Y_0,
			eSTAGEPOSITION.POS_X_3_Y_0,
			eSTAGEPOSITION.POS_X_4_Y_1,
			eSTAGEPOSITION.POS_X_4_Y_2,
			eSTAGEPOSITION.POS_X_3_Y_2,
			eSTAGEPOSITION.POS_X_1_Y_2,
			eSTAGEPOSITION.POS_X_2_Y_1,
			eSTAGEPOSITION.POS_X_3_Y_1,
		},
	};

	/// <summary>
	/// Linear search of every row for the squad; the matching row index is the type. H3_RANGER
	/// matches in row 3, so (eSQUADTYPE)3 is returned. A squad found in no row leaves MAX and fails
	/// the assert.
	/// </summary>
	static public eSQUADTYPE GetSquadType(eSQUAD whatSquad)
	{
		eSQUADTYPE returnValue = eSQUADTYPE.MAX;
		for (int i = 0; i < (int)eSQUADTYPE.MAX; i++)
		{
			for (int j = 0; j < SQUAD_TYPE_INFO[j].Length; j++)
				if (SQUAD_TYPE_INFO[i][j] == whatSquad)
				{
					returnValue = (eSQUADTYPE)i;
					break;
				}
		}

		ZDebug.Assert(returnValue != eSQUADTYPE.MAX);
		return returnValue;
	}

	/// <summary>
	/// There is no range check: tier 0 to 4 reads a column of the row, and any other tier throws
	/// IndexOutOfRangeException.
	/// </summary>
	static public eSQUAD GetSquadTier(eSQUADTYPE squadType, int tier)
	{
		return SQUAD_TYPE_INFO[(int)squadType][tier];
	}

	/// <summary>
	/// Returns the squad's column within its type's row: G4_TEMPLAR sits in row 1 at column 3,
	/// giving 3. If the squad isn't found, it asserts and returns -1.
	/// </summary>
	static public int GetTierLevel(eSQUAD whatSquad)
	{
		eSQUADTYPE squadType = GetSquadType(whatSquad);
		eSQUAD[] squadInfo = SQUAD_TYPE_INFO[(int)squadType];
		for (int i = 0; i < squadInfo.Length; i++)
		{
			if (squadInfo[i] == whatSquad)
				return i;
		}

		ZDebug.Assert(false, "HHHH");
		return -1;
	}

	/// <summary>
	/// Numbers stages across tiers, ten per tier, with the level wrapped into 1 to 10. For
	/// G4_TEMPLAR (tier 3), level 25 wraps to 5, giving 35. Level 30 wraps to 0, which maps to 10,
	/// giving 40. A negative level keeps its sign under %, so -3 gives 27.
	/// </summary>
	static public int GetNormLevel(eSQUAD whatSquad, int level)
	{
		int tierLevel = GetTierLevel(whatSquad);
		int stLevel = level % MAX_STAGE;
		if (stLevel == 0)
			stLevel = MAX_STAGE;
		int normLevel = tierLevel * MAX_STAGE + stLevel;
		return normLevel;
	}

	/// <summary>
	/// True only for members of CLEANSE_CONDITIONS, found by a linear scan.
	/// </summary>
	static public bool IsCondition(eCONDITION checkCondition)
	{
		for (int i = 0; i < DataInfo.CLEANSE_CONDITIONS.Length; i++)
		{
			if (DataInfo.CLEANSE_CONDITIONS[i] == checkCondition)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only for the WARRIOR, GUARD and ROGUE squad types; every other type returns false.
	/// </summary>
	static public bool IsShortRangeAttack(eSQUADTYPE squadType)
	{
		if (squadType == eSQUADTYPE.WARRIOR || squadType == eSQUADTYPE.GUARD || squadType == eSQUADTYPE.ROGUE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only for members of DISPEL_CONDITIONS, found by a linear scan.
	/// </summary>
	static public bool IsBuff(eCONDITION checkCondition)
	{
		for (int i = 0; i < DataInfo.DISPEL_CONDITIONS.Length; i++)
		{
			if (DataInfo.DISPEL_CONDITIONS[i] == checkCondition)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only EXPRESS_02 to EXPRESS_05 count; any other license value returns false.
	/// </summary>
	static public bool IsExpress(eLICENSE checkValue)
	{
		if (checkValue == eLICENSE.EXPRESS_02
			|| checkValue == eLICENSE.EXPRESS_03
			|| checkValue == eLICENSE.EXPRESS_04
			|| checkValue == eLICENSE.EXPRESS_05)
		{
			return true;
		}
		return false;
	}

	#region SKILL STRING

	/// <summary>
	/// The int overloads cast to the enum first. An int with no matching member comes back from
	/// ToString as its digits.
	/// </summary>
	static public string GetHeroActiveSkillStr(int skillIndex)
	{
		return GetHeroActiveSkillStr((eHEROACTIVESKILL)skillIndex);
	}

	static public string GetHeroActiveSkillStr(eHEROACTIVESKILL skillIndex)
	{
		return skillIndex.ToString();
	}

	static public string GetActiveSkillStr(int skillIndex)
	{
		return GetActiveSkillStr((eACTIVESKILL)skillIndex);
	}

	static public string GetActiveSkillStr(eACTIVESKILL skillIndex)
	{
		return skillIndex.ToString();
	}

	static public string GetPassiveSkillStr(int skillIndex)
	{
		return GetPassiveSkillStr((ePASSIVESKILL)skillIndex);
	}

	static public string GetPassiveSkillStr(ePASSIVESKILL skillIndex)
	{
		return skillIndex.ToString();
	}

	/// <summary>
	/// The localized description is a composite format string: {0} is the skill's damage or value
	/// at this level, {1} the stat colour and {2} the condition colour.
	/// </summary>
	static public string GetPassiveSkillDescStr(ePASSIVESKILL skillType, int level)
	{
		string	strSkillDesc		= Localization.Get(ZUtil.GetDescKey(GetPassiveSkillStr(skillType)));
		SkillParser parser 	= ZCV.m.xmlManager.GetPassiveSkillParser(skillType);
		SkillData skillData = parser.GetMainSkill();
		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
		strBuilder.Length = 0;

		// RAGE, RAID, SHATTER, EVISCERATE, PULSE_TRIGGER and ETHER_BLAST show damage, and the
		// other listed skills show value. Any unlisted skill asserts and returns an empty string.
		// Malformed braces, or a placeholder above {2}, in the localized text make AppendFormat
		// throw FormatException.
		switch (skillType)
		{
			case ePASSIVESKILL.RAGE:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.PROVOKE:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.RAID:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.BARRAGE:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.SHATTER:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.MEND:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.EVISCERATE:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.RETRIBUTION:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.PHANTASM:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.PULSE_TRIGGER:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.ETHER_BLAST:
				strBuilder.AppendFormat(strSkillDesc, parser.GetDamage(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			case ePASSIVESKILL.SALVATION:
				strBuilder.AppendFormat(strSkillDesc, parser.GetValue(level), STR_COLOR_SKILL_DESC_STAT, STR_COLOR_SKILL_DESC_CONDITION);
				break;
			default:
				ZDebug.Assert(false, "You Shit, Passive Skill Stat UI Didn't implement");
				break;
		}

		return strBuilder.ToString();
	}

	/// <summary>
	/// True only for the HERO and BOSS unit types.
	/// </summary>
	static public bool IsHeroBoss(eUNIT unitType)
	{
		if (unitType == eUNIT.HERO || unitType == eUNIT.BOSS)
		{
			return true;
		}
		return false;
	}

	#endregion

	/// <summary>
	/// The chapter row gives the stage's slot enum, whose int value indexes stageVec. An
	/// out-of-range chapter or stage throws IndexOutOfRangeException.
	/// </summary>
	static public Vector3 GetStagePositon(int chapterIndex,int stageIndex)
	{
		return stageVec[(int)DataInfo.STAGE_POS_INFO[chapterIndex][stageIndex]];
	}
}

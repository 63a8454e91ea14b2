/*
 * Reads a squad definition from XML: the ZCV.MAIN_INDEX row holds squad-wide data (type, passive,
 * stat ranges, prices, main passive condition), and rows indexed by level hold that level's AP,
 * HP, power, exp, class and active skills. OnParseDone, installed by Initialize, caches the
 * squad-wide values, precomputes the random-stat budget and builds the passive condition list from
 * every fifth row. GetSquadInfo assembles a SquadInfo for one level from the per-level getters,
 * rolling random tech, speed and range only at level 1. The per-level getters require IsReady and
 * level < GetCount(), returning empty or zero values otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SquadParser : XmlParser
{
    /// <summary>
    /// The range stat is read in tenths and divided by this before it is written to
    /// SquadInfo.range.
    /// </summary>
    public const float RANGE_FACTOR = 10.0f;
    /// <summary>
    /// A passive level is gained every 5 levels, e.g. level 12 allows passive level 2.
    /// </summary>
    private const int PASSIVE_LEVEL_GAP = 5;
    
	
	protected SquadInfo squadInfo = new SquadInfo();
	private float passiveChance;
	private PassiveCondition passiveConditionMain = new PassiveCondition();
	private List<PassiveCondition> passiveConditionList = new List<PassiveCondition>();
	private float totalRandStat;
	/// <summary>
	/// Amount above the three minimums to be shared out among tech, speed and range. Example:
	/// ranges 1..3, 2..4 and 10..20 give midpoints 2+3+15=20, minimums 1+2+10=13, so 7 is shared
	/// out.
	/// </summary>
	private float distributeValue;
	/// <summary>
	/// Index 0 is tech, 1 is speed, 2 is range, as filled in OnParseDone and cast from
	/// eRANDON_STAT.
	/// </summary>
	private float[] minRandStats = new float[3];
	private float[] maxRandStats = new float[3];
	
	/// <summary>
	/// Pairs a stat with its spread (max minus min), used to order the stats for distribution.
	/// </summary>
	struct sDistributeData
	{
		public sDistributeData(eRANDON_STAT newStatType, float newMaxStat)
		{
			statType = newStatType;
			maxStat = newMaxStat;
		}
		
		public eRANDON_STAT	statType;
		public float		maxStat;
	};
	/// <summary>
	/// Holds exactly three entries sorted by ascending spread after parsing; GetRandTechSpeedRange
	/// depends on both the count and the order.
	/// </summary>
	private List<sDistributeData> ascendingStatsData = new List<sDistributeData>();
	
	private int sellPrice;
	private sPrice priceInfo = new sPrice();
	private StringBuilder strKey = new StringBuilder();
	
    public int GetMaxLevel()
    {
		return GetCount();
    }
	
	public ePASSIVESKILL GetPassive()
	{
		return squadInfo.passive;
	}
	
	public sPrice GetPrice()
	{
		return priceInfo;
	}
	
	public int GetSellPrice()
	{
		// sellPrice is stored through ZUtil.SetValue, so it is read back only through
		// ZUtil.GetValue.
		return ZUtil.GetValue(sellPrice);
	}
	
	public eSQUADTYPE GetSquadType()
	{
		return squadInfo.squadType;
	}
	
	
	public float GetMinRandStat(eRANDON_STAT type)
	{
		return minRandStats[(int)type];
	}
	
	public float GetMaxRandStat(eRANDON_STAT type)
	{
		return maxRandStats[(int)type];
	}
		
	/// <summary>
	/// Needs OnParseDone to have filled ascendingStatsData. The two stats with the smaller spreads
	/// each get a random extra in [0, min(spread, budget left)], rounded to 0.1 and taken from the
	/// budget; the widest stat gets whatever remains, capped at its spread. Example with budget 7
	/// and spreads 2, 2, 10: rolls of 1.3 and 0.8 leave 4.9 for the widest stat.
	/// </summary>
	public float[] GetRandTechSpeedRange()
	{
		float[] stats = new float[3];
		
		int count = 2;
		float distributeLeft = distributeValue;
		int index = 0;
		
		for(int i=0;i<count;++i)
		{
			index = (int)ascendingStatsData[i].statType;
			// Once the budget is used up, the remaining narrow stats stay at their minimum.
			if (distributeLeft> 0)
			{
				float possibleVal = ascendingStatsData[i].maxStat;
				if (possibleVal > distributeLeft)
				{
					possibleVal = distributeLeft;
				}
				
				float randVal = Mathf.Round(Random.Range(0, possibleVal) / 0.1f) * 0.1f;
				distributeLeft -= randVal;
				
				stats[index] = minRandStats[index] + randVal;
			}
			else
			{
				stats[index] = minRandStats[index];
			}
		}
		// The widest stat takes the leftover, so the extras add up to the budget unless the cap on
		// this stat cuts it.
		index = (int)ascendingStatsData[count].statType;
		float lastVal = distributeLeft;
		if (lastVal > ascendingStatsData[count].maxStat)
		{
			lastVal = ascendingStatsData[count].maxStat;
		}
		stats[index] = minRandStats[index] + Mathf.Round(lastVal / 0.1f) * 0.1f;
		
		return stats;
	}
	
	/// <summary>
	/// Copies the rolled stats into the given SquadInfo, converting range back from tenths.
	/// </summary>
	public void GetRandTechSpeedRange(ref SquadInfo getSquadInfo)
	{
		float[] stats = GetRandTechSpeedRange();
		getSquadInfo.tech = stats[0];
		getSquadInfo.speed = stats[1];
		getSquadInfo.range = stats[2] / RANGE_FACTOR;
	}

	/// <summary>
	/// Replaces the active list with the skills listed for the squad's current level, each at skill
	/// level 1.
	/// </summary>
	public void ResetActiveSkill(ref SquadInfo getSquadInfo)
	{
		getSquadInfo.activeList.Clear();
		List<eACTIVESKILL> activeList = GetActiveSkill(getSquadInfo.level);
		for (int i = 0; i < activeList.Count; ++i)
		{
			SkillData newData = new SkillData();
			newData.skillIndex = (int)activeList[i];
			newData.level = 1;
			getSquadInfo.activeList.Add(newData);
		}
	}
    
	public SquadInfo GetBuySquadInfo()
	{
		return GetSquadInfo(1);
	}
	
    /// <summary>
    /// Levels outside [1, GetCount()) fall back to 1. If the parser is not ready, an empty
    /// SquadInfo is returned.
    /// </summary>
    public virtual SquadInfo GetSquadInfo(int level)
    {
		SquadInfo info = new SquadInfo();
		
		// tuning level guard
		if (level < 1 ||
			level >= GetCount())
		{
			level = 1;
		}
		
		if (IsReady() &&
			level < GetCount())
		{
			info.squadType = squadInfo.squadType;
			info.squad = GetSquad(level);
			info.level = level;
			// for enemy, we don't want total count
			info.exp = GetExp(level, false);
			info.ap = GetAP(level);
			info.hp = GetHP(level);
			info.damage = GetPower(level);

			// Only level-1 info gets rolled stats; other levels keep SquadInfo's defaults for
			// tech, speed and range.
			if (level == 1)
			{
				GetRandTechSpeedRange(ref info);
			}
			
			List<eACTIVESKILL> activeList = GetActiveSkill(level);
			for (int i = 0; i < activeList.Count; ++i)
			{
				SkillData newData = new SkillData();
				newData.skillIndex = (int)activeList[i];
				newData.level = 1;
				info.activeList.Add(newData);
			}
			
			info.passive = squadInfo.passive;
		}
		
        return info;
    }
	
	public virtual eSQUAD GetSquad(int level)
	{
		eSQUAD result = eSQUAD.MAX;
		
		if (IsReady() &&
			level < GetCount())
		{
			string strSquad = GetValueAt(level, StaticString.STR_KEY_CLASS, string.Empty);
			if (!string.IsNullOrEmpty(strSquad))
			{
				result = ZUtil.ParseEnum<eSQUAD>(strSquad);
			}
		}
		
		return result;
	}

	/// <summary>
	/// The cell is a comma-separated list, and empty entries are skipped, e.g. "A,,B" yields two
	/// skills.
	/// </summary>
	public virtual List<eACTIVESKILL> GetActiveSkill(int level)
	{
		List<eACTIVESKILL> result = new List<eACTIVESKILL>();
		
		if (IsReady() &&
			level < GetCount())
		{
			string str = GetValueAt(level, StaticString.STR_KEY_ACTIVE, string.Empty);
			string[] array = ZUtil.GetSplitString(str, StaticString.STR_SPLIT_COMMA);
			for (int i = 0; i < array.Length; ++i)
			{
				if (!string.IsNullOrEmpty(array[i]))
				{
					result.Add(ZUtil.ParseEnum<eACTIVESKILL>(array[i]));
				}
			}
		}
		
		return result;
	}
	
	public int GetAP(int level)
	{
		int result = 0;
		if (IsReady() &&
			level < GetCount())
		{
			result = GetIntValueAt(level, StaticString.STR_KEY_AP, 0);
		}
		return result;
	}
	
	public float GetHP(int level)
	{
		float result = 0.0f;
		if (IsReady() &&
			level < GetCount())
		{
			result = GetFloatValueAt(level, StaticString.STR_KEY_HP, 0.0f);
		}
		return result;
	}
	
	public float GetPower(int level)
	{
		float result = 0.0f;
		if (IsReady() &&
			level < GetCount())
		{
			result = GetFloatValueAt(level, StaticString.STR_KEY_POWER, 0.0f);
		}
		return result;
	}
	
	/// <summary>
	/// With isEnemy true this returns only the given row's exp; otherwise it sums rows 0 through
	/// level inclusive, e.g. level 2 returns row0 + row1 + row2.
	/// </summary>
	public int GetExp(int level, bool isEnemy = false)
	{
		int result = 0;
		
		if (IsReady() &&
			level < GetCount())
		{
			if (isEnemy)
			{
				result = GetIntValueAt(level, StaticString.STR_KEY_EXP, 0);
			}
			else
			{
				for(int i=0;i<=level;++i)
				{
					result += GetIntValueAt(i, StaticString.STR_KEY_EXP, 0);
				}
			}	
		}
		return result;
	}
	
	public float GetPassiveChance()
	{
		return passiveChance;
	}
	
	public PassiveCondition GetPassiveConditionMain()
	{
		return passiveConditionMain;
	}
	
	/// <summary>
	/// Integer division, e.g. 23 rows give 4.
	/// </summary>
	public int GetMaxPassiveLevel()
	{
		int result = GetCount() / PASSIVE_LEVEL_GAP;
		
		return result;
	}
	
	/// <summary>
	/// E.g. level 9 gives 1 and level 10 gives 2; out-of-range levels give 0.
	/// </summary>
	public int GetMaxPossiblePassiveLevel(int level)
	{
		int result = 0;
		
		if (level >= 1 &&
			level < GetCount())
		{
			result = level / PASSIVE_LEVEL_GAP;
		}
		
		return result;
	}
	
	/// <summary>
	/// Passive levels are 1-based: level 1 maps to the entry built from row 1, and level p of 2 or
	/// more maps to the entry from row (p-1)*5. Returns null when not ready or out of range.
	/// </summary>
	public PassiveCondition GetPassiveCondition(int passiveLevel)
	{
		passiveLevel -= 1;
		
		PassiveCondition result = null;
		if (IsReady() &&
			passiveLevel >= 0 &&
			passiveLevel < passiveConditionList.Count)
		{
			result = passiveConditionList[passiveLevel];
		}
		
		return result;
	}
	
	public override void Initialize(string newFileName)
	{
		// The callback is assigned before base.Initialize so it is in place when the base reports
		// the finished parse.
		onParseDone = OnParseDone;
		base.Initialize(newFileName);
	}
	
	
	protected virtual void OnParseDone(XmlParser parser)
    {
		if (GetCount() > 0)
		{
			// set squad itself type
			squadInfo.squadType = ZUtil.ParseEnum<eSQUADTYPE>(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_TYPE, string.Empty));
			squadInfo.passive = ZUtil.ParseEnum<ePASSIVESKILL>(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE, string.Empty));
			squadInfo.ap = GetIntValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_AP, 0);
			
			// we need stat range
			totalRandStat = 0;
			float[] tempStats;
			
			// Each of tech, speed and range is a "min,max" pair, and totalRandStat adds up their
			// midpoints.
			tempStats = ZUtil.GetSplitFloat(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_TECH, string.Empty), StaticString.STR_SPLIT_COMMA);
			ZDebug.Assert(tempStats.Length == 2, null);
			minRandStats[0] = tempStats[0];
			maxRandStats[0] = tempStats[1];
			totalRandStat += (tempStats[0] + tempStats[1]) * 0.5f;
			
			tempStats = ZUtil.GetSplitFloat(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_SPEED, string.Empty), StaticString.STR_SPLIT_COMMA);
			ZDebug.Assert(tempStats.Length == 2, null);
			minRandStats[1] = tempStats[0];
			maxRandStats[1] = tempStats[1];
			totalRandStat += (tempStats[0] + tempStats[1]) * 0.5f;
			
			tempStats = ZUtil.GetSplitFloat(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_RANGE, string.Empty), StaticString.STR_SPLIT_COMMA);
			ZDebug.Assert(tempStats.Length == 2, null);
			minRandStats[2] = tempStats[0];
			maxRandStats[2] = tempStats[1];
			totalRandStat += (tempStats[0] + tempStats[1]) * 0.5f;
			
			// Subtracting the three minimums leaves the budget that GetRandTechSpeedRange shares
			// out; the assert expects it to be positive.
			distributeValue = totalRandStat;
			
			for(int i=0;i<3;++i)
			{
				distributeValue -= minRandStats[i];
				sDistributeData data = new sDistributeData((eRANDON_STAT)i, (maxRandStats[i] - minRandStats[i]));
				ascendingStatsData.Add(data);
			}
			ZDebug.Assert(distributeValue > 0.0f, null);
			// Sorted by ascending spread so that the widest stat comes last and takes the
			// leftover.
			ascendingStatsData.Sort (delegate (sDistributeData x, sDistributeData y)
			{
			   if (x.maxStat > y.maxStat) return 1;
			   if (x.maxStat < y.maxStat) return -1;
			   return 0;
			});
			
			// Gold takes precedence, and ruby is used only when gold is 0; the assert expects at
			// least one of them to be set.
			int gold = GetIntValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_GOLD, 0);
			int ruby = GetIntValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_RUBY, 0);
			if (gold > 0)
			{
				priceInfo.isGold = true;
				priceInfo.price = gold;
			}
			else
			{
				priceInfo.isGold = false;
				priceInfo.price = ruby;
			}
			ZDebug.Assert(!(gold == 0 && ruby == 0), null);
			
			sellPrice = ZUtil.SetValue(GetIntValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_SELLPRICE, 0));
			
			passiveChance = GetFloatValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE_CHANCE, 0f);
			
			string stringValue = GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE_CONDITION, string.Empty);
			if (!string.IsNullOrEmpty(stringValue))
			{
				passiveConditionMain.condition = ZUtil.ParseEnum<eCONDITION>(stringValue);
			}
			else
			{
				passiveConditionMain.condition = eCONDITION.MAX;
			}
			passiveConditionMain.percent = GetFloatValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE_PERCENT, 0f);
			passiveConditionMain.sec = GetFloatValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE_SECOND, 0f);
			passiveConditionMain.value = GetFloatValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_PASSIVE_VALUE, 0f);
			
			{
				// List entry 0 comes from row 1 and carries no price; the entries after it come
				// from every fifth row.
				PassiveCondition newCondition = new PassiveCondition();
				stringValue = GetValueAt(1, StaticString.STR_KEY_PASSIVE_CONDITION, string.Empty);
				if (!string.IsNullOrEmpty(stringValue))
				{
					newCondition.condition = ZUtil.ParseEnum<eCONDITION>(stringValue);
				}
				else
				{
					newCondition.condition = eCONDITION.MAX;
				}
				newCondition.percent = GetFloatValueAt(1, StaticString.STR_KEY_PASSIVE_PERCENT, 0f);
				newCondition.sec = GetFloatValueAt(1, StaticString.STR_KEY_PASSIVE_SECOND, 0f);
				newCondition.value = GetFloatValueAt(1, StaticString.STR_KEY_PASSIVE_VALUE, 0f);
				passiveConditionList.Add(newCondition);
			}
			
			// The -1 keeps every read row below GetCount(): 23 rows give 4 (rows 5, 10, 15, 20),
			// and 20 rows give 3 (up to row 15).
			int maxPassiveLevel = (GetCount() - 1) / PASSIVE_LEVEL_GAP;
			for(int i=1;i<=maxPassiveLevel;++i)
			{
				int passiveLevel = (i * PASSIVE_LEVEL_GAP);
				PassiveCondition newCondition = new PassiveCondition();
				
				stringValue = GetValueAt(passiveLevel, StaticString.STR_KEY_PASSIVE_CONDITION, string.Empty);
				if (!string.IsNullOrEmpty(stringValue))
				{
					newCondition.condition = ZUtil.ParseEnum<eCONDITION>(stringValue);
				}
				else
				{
					newCondition.condition = eCONDITION.MAX;
				}
				newCondition.percent = GetFloatValueAt(passiveLevel, StaticString.STR_KEY_PASSIVE_PERCENT, 0f);
				newCondition.sec = GetFloatValueAt(passiveLevel, StaticString.STR_KEY_PASSIVE_SECOND, 0f);
				newCondition.value = GetFloatValueAt(passiveLevel, StaticString.STR_KEY_PASSIVE_VALUE, 0f);
				
				// The price is stored through ZUtil.SetValue; gold is used when positive,
				// otherwise the ruby cell is read instead.
				newCondition.priceInfo.price = ZUtil.SetValue(GetIntValueAt(passiveLevel, StaticString.STR_KEY_GOLD, 0));
				if (ZUtil.GetValue(newCondition.priceInfo.price) > 0)
				{
					newCondition.priceInfo.isGold = true;
				}
				else
				{
					newCondition.priceInfo.isGold = false;
					newCondition.priceInfo.price = ZUtil.SetValue(GetIntValueAt(passiveLevel, StaticString.STR_KEY_RUBY, 0));
				}
				
				passiveConditionList.Add(newCondition);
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
		
		Debug.Log ("passiveConditionMain: " + passiveConditionMain.condition + ", "
			+ passiveConditionMain.percent + ", " + passiveConditionMain.sec + ", " + passiveConditionMain.value);
		
		for(int i=0;i<passiveConditionList.Count;++i)
		{
			string str = i + ") ";
			str += passiveConditionList[i].condition;
			str += ", ";
			str += passiveConditionList[i].percent;
			str += ", ";
			str += passiveConditionList[i].sec;
			str += ", ";
			str += passiveConditionList[i].value;
			str += ", ";
			Debug.Log(str);
		}
	}
}

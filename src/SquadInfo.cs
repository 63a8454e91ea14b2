using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One squad's stats: class, level and exp from the squad table, the rolled tech/speed/range, the
/// passive and active skills, and four add-on slots. Slot 0 (eADDONSLOT.WEAPON) takes a weapon,
/// slots 1 to 3 take gear.
/// </summary>
public class SquadInfo
{
	/// <summary>
	/// addonList value of a locked slot. It is saved as its number and ParseEnum reads it back;
	/// eADDON.MAX marks an open slot with nothing in it.
	/// </summary>
	private const eADDON SLOT_CLOSE = (eADDON)(-1);

	public eSQUADTYPE		squadType;
	public eSQUAD			squad;
	public eUNIT			unitType;
	public eHEROSTAR		star;
	/// <summary>
	/// An eUNITPREFAB for squads, an eHEROPREFAB for heroes.
	/// </summary>
	public int				prefabIndex;

	public int				level;
	/// <summary>
	/// Running total, as SquadParser.GetExp counts it.
	/// </summary>
	public float			exp;
	public int				ap;
	public float			hp;
	public float			damage;

	public float			tech;
	public float			speed;
	public float			range;

	//스킬
	public ePASSIVESKILL	passive;
	/// <summary>
	/// 1-based, like SquadParser.GetPassiveCondition.
	/// </summary>
	public int				passiveLevel = 1;
	public List<SkillData>	activeList = new List<SkillData>();

	//영웅
	public int				heroCooltime;
	public int				heroMainSelected;

	/// <summary>
	/// Percent bonus on tech and range while the commander's rage skill runs.
	/// </summary>
	public float			rageBuff;

	//애드온 슬롯
	public eADDON[]			addonList = new eADDON[(int)eADDONSLOT.MAX];

	/// <summary>
	/// A new squad has every slot locked; licenses open them (MySquadData.SetSlotCountAt).
	/// </summary>
	public SquadInfo()
	{
		for (int i = 0; i < addonList.Length; ++i)
		{
			addonList[i] = SLOT_CLOSE;
		}
	}

	public void AddDamage(float addValue)
	{
		damage += addValue;
	}

	/// <summary>
	/// Table damage plus every equipped add-on's power, which is a percent of the table damage
	/// (the equip popup shows an add-on's stat the same way). The passive is not in it: units add
	/// it per hit through GetTotalPercentDamage with the passive table's damage.
	/// </summary>
	public float GetTotalDamage()
	{
		float result = damage;
		for (int i = 0; i < addonList.Length; ++i)
		{
			if (IsSlotOpen(i) && !IsSlotEmpty(i))
			{
				result += GetPercentDamage(ZCV.m.xmlManager.GetAddonParser(addonList[i]).GetAddonPower(addonList[i]), true);
			}
		}
		return result;
	}

	/// <summary>
	/// Table HP plus every equipped add-on's hp, a percent of the table HP.
	/// </summary>
	public float GetTotalHP()
	{
		float result = hp;
		for (int i = 0; i < addonList.Length; ++i)
		{
			if (IsSlotOpen(i) && !IsSlotEmpty(i))
			{
				result += GetPercentHP(ZCV.m.xmlManager.GetAddonParser(addonList[i]).GetAddonHP(addonList[i]), true);
			}
		}
		return result;
	}

	/// <summary>
	/// percent of the total damage, e.g. 150 of 100 gives 150.
	/// </summary>
	public float GetTotalPercentDamage(float percent)
	{
		return GetTotalDamage() * percent * 0.01f;
	}

	/// <summary>
	/// percent of the table damage when isBase is set (an add-on's share), else of the total.
	/// Nothing pins the default; skills pass false, so false is taken.
	/// </summary>
	public float GetPercentDamage(float percent, bool isBase = false)
	{
		float baseValue = isBase ? damage : GetTotalDamage();
		return baseValue * percent * 0.01f;
	}

	public float GetPercentHP(float percent, bool isBase = false)
	{
		float baseValue = isBase ? hp : GetTotalHP();
		return baseValue * percent * 0.01f;
	}

	/// <summary>
	/// How far exp has come from this level's total to the next level's, 0 to 1. Squad.AddExp
	/// levels up once exp passes GetExp(level + 1). At the last level the bar stays full, and at a
	/// class change (levels 10, 20, ...) it stops at 1 until a license moves the squad on.
	/// </summary>
	public float GetExpRatio()
	{
		SquadParser squadParser;
		if (unitType == eUNIT.HERO)
		{
			squadParser = ZCV.m.xmlManager.GetHeroParser(squadType, star);
		}
		else
		{
			squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);
		}

		float currExp = squadParser.GetExp(level);
		float nextExp = squadParser.GetExp(level + 1);
		// GetExp gives 0 past the last row.
		if (nextExp <= currExp)
		{
			return 1f;
		}
		return Mathf.Clamp01((exp - currExp) / (nextExp - currExp));
	}

	#region Addon Slot
	/// <summary>
	/// Slots open from the front, so this is also the index of the first locked slot.
	/// </summary>
	public int GetSlotCount()
	{
		int count = 0;
		for (int i = 0; i < addonList.Length; ++i)
		{
			if (IsSlotOpen(i))
			{
				count++;
			}
		}
		return count;
	}

	public bool IsSlotOpen(int slot)
	{
		return addonList[slot] != SLOT_CLOSE;
	}

	public bool IsSlotEmpty(int slot)
	{
		return addonList[slot] == eADDON.MAX;
	}

	/// <summary>
	/// eADDON.MAX for an empty or a locked slot.
	/// </summary>
	public eADDON GetSlotAddon(int slot)
	{
		if (IsSlotOpen(slot))
		{
			return addonList[slot];
		}
		return eADDON.MAX;
	}

	/// <summary>
	/// Stores the value as given; loading passes the saved slot states through here.
	/// </summary>
	public void SetSlotAddon(int slot, eADDON addon)
	{
		addonList[slot] = addon;
	}

	/// <summary>
	/// The weapon slot takes weapons only and the gear slots take everything else. Whether the same
	/// gear is already worn elsewhere is the equip popup's check.
	/// </summary>
	public bool CanSetSlotAddon(int slot, eADDON addon)
	{
		return IsSlotOpen(slot) && AddonInfo.IsWeaponary(addon) == (slot == (int)eADDONSLOT.WEAPON);
	}

	/// <summary>
	/// A slot that is already open keeps its add-on.
	/// </summary>
	public void SetSlotOpen(int slot)
	{
		if (!IsSlotOpen(slot))
		{
			addonList[slot] = eADDON.MAX;
		}
	}

	public void SetSlotClose(int slot)
	{
		addonList[slot] = SLOT_CLOSE;
	}

	public void SetSlotEmpty(int slot)
	{
		addonList[slot] = eADDON.MAX;
	}
	#endregion
}

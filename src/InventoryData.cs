/*
 * Describes one inventory entry as an item type, a sub-type number and a count, built empty, from
 * values or from JSON, and written back to JSON with the count added to the base fields. Static
 * helpers turn a type and sub-type into a key by casting the sub-type to the enum for that type,
 * then look up localized name and description text with that key. GetItemNum works the other way,
 * from a sub-type name to its number.
 */
using UnityEngine;
using SimpleJSON;
using System.Text;

using Pathfinding.Serialization.JsonFx;

/// <summary>
/// 인벤토리 구조체
/// </summary>
[System.Serializable][JsonName("InventoryData")]
public class InventoryData : ItemData
{
	#region Variable

	public int count;

	#endregion

	#region Init

	/// <summary>
	/// The empty entry uses eITEM.MAX, which is not one of GetItemKey's case labels, so its key
	/// falls to the default "Inventory Item".
	/// </summary>
	public InventoryData()
	{
		itemType = eITEM.MAX;
		subType = 0;
		count = 0;
	}

	public InventoryData(eITEM itemType_, int subType_, int count_)
	{
		this.itemType = itemType_;
		this.subType = subType_;
		this.count = count_;
	}

	/// <summary>
	/// Parses the string and reads the same three keys as the JSONNode overload. Any exception is
	/// only logged, so fields assigned before the failure keep their parsed values and the rest
	/// keep their defaults.
	/// </summary>
	public InventoryData(string strData)
	{
		try {
			JSONNode jsonData = JSONNode.Parse(strData);
			itemType = ZUtil.ParseEnum<eITEM>((string)jsonData[StaticString.STR_KEY_ITEMTYPE]);
			subType = jsonData[StaticString.STR_KEY_SUBTYPE].AsInt;
			count = jsonData[StaticString.STR_KEY_COUNT].AsInt;
		} catch (System.Exception) {
			Debug.LogError("InventoryData Parse Error");
		}
	}

	public InventoryData(JSONNode jsonData)
	{
		try {
			itemType = ZUtil.ParseEnum<eITEM>((string)jsonData[StaticString.STR_KEY_ITEMTYPE]);
			subType = jsonData[StaticString.STR_KEY_SUBTYPE].AsInt;
			count = jsonData[StaticString.STR_KEY_COUNT].AsInt;
		} catch (System.Exception) {
			Debug.LogError("InventoryData Parse Error");
		}
	}
	#endregion

	#region Util

	/// <summary>
	/// Only GOLD and RUBY are expected here. Any other type logs an error and returns false, the
	/// same answer as RUBY, so callers cannot tell the two apart from the result.
	/// </summary>
	public bool IsGold()
	{
		if (itemType == eITEM.GOLD) {
			return true;
		} else if (itemType == eITEM.RUBY) {
			return false;
		}

		Debug.LogError("IsGold: " + itemType);
		return false;
	}

	public static string GetItemName(InventoryData inventoryData)
	{
		string key = GetItemKey(inventoryData);
		return Localization.Get(key);
	}

	public static string GetItemName(eITEM itemType_, int subType_)
	{
		string key = GetItemKey(itemType_, subType_);
		return Localization.Get(key);
	}

	public static string GetItemKey(InventoryData inventoryData)
	{
		return GetItemKey(inventoryData.itemType, inventoryData.subType);
	}

	/// <summary>
	/// Each typed case casts the number to that type's enum and uses the enum's name as the key. A
	/// number with no matching member prints as digits through Enum.ToString. VALOR ignores the
	/// sub-type and always gives "VALOR".
	/// </summary>
	public static string GetItemKey(eITEM itemType_, int subType_)
	{
		string key;
		switch (itemType_)
		{
			case eITEM.GENERAL:
				key = ((eGENERAL) subType_).ToString();
				break;
			case eITEM.LICENSE:
				key = ((eLICENSE) subType_).ToString();
				break;
			case eITEM.MANUAL:
				key = ((eMANUAL) subType_).ToString();
				break;
			case eITEM.ADDON:
				key = ((eADDON) subType_).ToString();
				break;
			case eITEM.MATERIAL:
				key = ((eMATERIAL) subType_).ToString();
				break;
			case eITEM.COMMANDER_SKILL:
				key = ((eCOMMANDER_SKILL) subType_).ToString();
				break;
			case eITEM.GOLD:
				key = ((eGOLD) subType_).ToString();
				break;
			case eITEM.RUBY:
				key = ((eRUBY) subType_).ToString();
				break;
			case eITEM.RUN:
				key = ((eRUN) subType_).ToString();
				break;
			case eITEM.VALOR:
				key = "VALOR";
				break;

			default:
				key = "Inventory Item";
				break;
		}

		return key;
	}

	/// <summary>
	/// For the six typed cases the string is parsed as an enum member name. Every other type
	/// expects digits: "3" gives 3, and a non-numeric string gives 0 because int.TryParse sets its
	/// out value to 0 on failure.
	/// </summary>
	public static int GetItemNum(eITEM itemType_, string subType_)
	{
		int num = 0;
		switch (itemType_)
		{
			case eITEM.GENERAL:
				num = (int)ZUtil.ParseEnum<eGENERAL>(subType_);
				break;
			case eITEM.LICENSE:
				num = (int)ZUtil.ParseEnum<eLICENSE>(subType_);
				break;
			case eITEM.MANUAL:
				num = (int)ZUtil.ParseEnum<eMANUAL>(subType_);
				break;
			case eITEM.ADDON:
				num = (int)ZUtil.ParseEnum<eADDON>(subType_);
				break;
			case eITEM.MATERIAL:
				num = (int)ZUtil.ParseEnum<eMATERIAL>(subType_);
				break;
			case eITEM.COMMANDER_SKILL:
				num = (int)ZUtil.ParseEnum<eCOMMANDER_SKILL>(subType_);
				break;
			default:
				int.TryParse(subType_, out num);
				break;
		}
		return num;
	}

	public static string GetItemDesc(InventoryData inventoryData)
	{
		return GetItemDesc(inventoryData.itemType, inventoryData.subType);
	}

	/// <summary>
	/// The description key is the item key with StaticString.STR_DESC_POST appended. The combined
	/// string is then localized.
	/// </summary>
	public static string GetItemDesc(eITEM itemType_, int subType_)
	{
		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		sb.Append(GetItemKey(itemType_, subType_));
		sb.Append(StaticString.STR_DESC_POST);
		return Localization.Get(sb.ToString());
	}

	#endregion

	#region Parse Json

	public override JSONClass ToJson()
	{
		JSONClass jsonData = base.ToJson();
		// The count is stored as a string in the JSON, not as a number.
		jsonData[StaticString.STR_KEY_COUNT] = count.ToString();
		return jsonData;
	}

	#endregion
}

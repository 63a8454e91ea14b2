/*
 * Builds the shop catalogue from an XML table whose top-level keys are eITEM names, with one list
 * of ShopItemData per item type. After each parse, OnParseDone turns each row's type column into
 * the subtype enum for its item type, and turns its gold, ruby and count columns into priceInfo.
 * Lookups then index each list by subtype. The eITEM overloads forward to the base string-keyed
 * readers using the enum's name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds price data to an inventory entry: whether the price is in gold, the amount, and the count
/// bought.
/// </summary>
public class ShopItemData : InventoryData
{
  public sPrice priceInfo;
  public ShopItemData() { }
}

public class ShopItemParser : XmlParserExt
{
  Dictionary<eITEM, List<ShopItemData>> storeItemDict = new Dictionary<eITEM, List<ShopItemData>>();

  /// <summary>
  /// Subtype is used as the row's position in its type's list, so the result matches only when rows
  /// are listed in subtype order from 0. A type missing from the data makes the indexer throw
  /// KeyNotFoundException; a subtype past the end throws ArgumentOutOfRangeException.
  /// </summary>
  public ShopItemData GetShopItemAt(eITEM itemType, int subtype)
  {
    List<ShopItemData> storeItemList = storeItemDict[itemType];
    return storeItemList[subtype];
  }

  public int GetSellPriceAt(eITEM itemType, int subtype)
  {
    int result = 0;

    // Addons take their sell price from that addon's own parser, not from this table.
    if (itemType == eITEM.ADDON)
    {
      result = ZCV.m.xmlManager.GetAddonParser((eADDON)subtype).GetSellprice((eADDON)subtype);
      return result;
    }

    ShopItemData shopData = GetShopItemAt(itemType, subtype);
    // Reads the sellprice column of row subtype, under the same position rule as GetShopItemAt.
    result = ZUtil.SetValue(GetIntValueAt(shopData.itemType, subtype, StaticString.STR_KEY_SELLPRICE));
    return result;
  }

  public int GetElementCount(eITEM itemType)
  {
    // The eITEM overloads use the enum's name as the top-level key, so the keys in the data must
    // match eITEM names.
    return GetElementCount(itemType.ToString());
  }

  public List<Dictionary<string, string>> GetElementList(eITEM itemType)
  {
    return GetElementList(itemType.ToString());
  }

  public Dictionary<string, string> GetElementAt(eITEM itemType, int index)
  {
    return GetElementAt(itemType.ToString(), index);
  }

  public string GetValueAt(eITEM itemType, int index, string strSubKey, string defaultValue = "")
  {
    return GetValueAt(itemType.ToString(), index, strSubKey, defaultValue);
  }

  public int GetIntValueAt(eITEM itemType, int index, string strSubKey, int defaultValue = 0)
  {
    return GetIntValueAt(itemType.ToString(), index, strSubKey, defaultValue);
  }

  public float GetFloatValueAt(eITEM itemType, int index, string strSubKey, float defaultValue = 0f)
  {
    return GetFloatValueAt(itemType.ToString(), index, strSubKey, defaultValue);
  }

  public bool GetBoolValueAt(eITEM itemType, int index, string strSubKey, bool defaultValue = false)
  {
    return GetBoolValueAt(itemType.ToString(), index, strSubKey, defaultValue);
  }

  public override void Initialize(string newFileName)
  {
    // This is set before base.Initialize runs, so any parse that call completes already reports to
    // OnParseDone.
    onParseDone = OnParseDone;
    base.Initialize(newFileName);
  }

  void OnParseDone(XmlParserExt parser)
  {
    // An empty parse keeps the previous catalogue; otherwise the catalogue is cleared and rebuilt.
    if (parser.GetCount() > 0)
    {
      storeItemDict.Clear();
      string[] keys = parser.GetKeys();
      ZDebug.Assert(keys != null);
      for (int k = 0; k < keys.Length; ++k)
      {
        string itemtype = keys[k];
        // Dictionary.Add at the end of this loop throws if two keys parse to the same eITEM.
        eITEM itemType = ZUtil.ParseEnum<eITEM>(itemtype);
        List<ShopItemData> itemList = new List<ShopItemData>();
        int count = parser.GetElementCount(itemtype);
        for (int i = 0; i < count; ++i)
        {
          ShopItemData data = new ShopItemData();
          data.itemType = itemType;
          string strSubType = parser.GetValueAt(itemtype, i, StaticString.STR_KEY_TYPE);
          // Each listed item type parses its type column with its own enum; GENERAL and any type
          // not listed use eGENERAL.
          switch (itemType)
          {
            case eITEM.LICENSE:
              data.subType = (int)ZUtil.ParseEnum<eLICENSE>(strSubType);
              break;

            case eITEM.MANUAL:
              data.subType = (int)ZUtil.ParseEnum<eMANUAL>(strSubType);
              break;

            case eITEM.ADDON:
              data.subType = (int)ZUtil.ParseEnum<eADDON>(strSubType);
              break;

            case eITEM.MATERIAL:
              data.subType = (int)ZUtil.ParseEnum<eMATERIAL>(strSubType);
              break;

            case eITEM.COMMANDER_SKILL:
              data.subType = (int)ZUtil.ParseEnum<eCOMMANDER_SKILL>(strSubType);
              break;

            case eITEM.GOLD:
              data.subType = (int)ZUtil.ParseEnum<eGOLD>(strSubType);
              break;

            case eITEM.RUBY:
              data.subType = (int)ZUtil.ParseEnum<eRUBY>(strSubType);
              break;

            case eITEM.RUN:
              data.subType = (int)ZUtil.ParseEnum<eRUN>(strSubType);
              break;

            default:
              data.subType = (int)ZUtil.ParseEnum<eGENERAL>(strSubType);
              break;
          }


          // A positive gold column makes the price gold; otherwise the ruby column is used, even
          // when it is also 0.
          if (GetIntValueAt(itemtype, i, StaticString.STR_KEY_GOLD, 0) > 0)
          {
            data.priceInfo.isGold = true;
            data.priceInfo.price = ZUtil.SetValue(GetIntValueAt(itemtype, i, StaticString.STR_KEY_GOLD, 0));
          }
          else
          {
            data.priceInfo.isGold = false;
            data.priceInfo.price = ZUtil.SetValue(GetIntValueAt(itemtype, i, StaticString.STR_KEY_RUBY, 0));
          }
          // A missing count defaults to 1.
          data.priceInfo.count = ZUtil.SetValue(GetIntValueAt(itemtype, i, StaticString.STR_KEY_COUNT, 1));

          itemList.Add(data);
        }
        storeItemDict.Add(itemType, itemList);
      }
    }
  }

  /// <summary>
  /// Calls are removed from builds without UNITY_EDITOR. Each item type logs one block; addons,
  /// manuals and other types not listed in the switch print their subtype as an eGENERAL name,
  /// while gold and ruby print the raw number.
  /// </summary>
  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  public void PrintInfo()
  {

    string strText = string.Empty;
    foreach (var pair in storeItemDict)
    {
      List<ShopItemData> itemList = pair.Value;
      strText = string.Empty;
      for (int i = 0; i < itemList.Count; ++i)
      {
        ShopItemData data = itemList[i];
        strText += data.itemType.ToString();
        strText += ":";
        switch (data.itemType)
        {
          case eITEM.LICENSE:
            strText += ((eLICENSE)data.subType).ToString();
            break;
          case eITEM.MATERIAL:
            strText += ((eMATERIAL)data.subType).ToString();
            break;

          case eITEM.GOLD:
            strText += data.subType.ToString();
            break;

          case eITEM.RUBY:
            strText += data.subType.ToString();
            break;

          default:
            strText += ((eGENERAL)data.subType).ToString();
            break;
        }
        strText += ", isGold: " + data.priceInfo.isGold;
        strText += ", " + data.priceInfo.price;
        strText += "\n";
      }
      Debug.Log(strText);
    }
  }
}

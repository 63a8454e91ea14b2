/*
 * Holds an item's type and numeric subtype, and adds both to the base JSON as strings.
 */
using UnityEngine;

public class ItemData : ZDataBase
{
  public eITEM itemType;
  public int subType;

  public ItemData() { }

  public override SimpleJSON.JSONClass ToJson()
  {
    SimpleJSON.JSONClass resultJson = base.ToJson();
    resultJson[StaticString.STR_KEY_ITEMTYPE] = itemType.ToString();
    resultJson[StaticString.STR_KEY_SUBTYPE] = subType.ToString();
    return resultJson;
  }
}

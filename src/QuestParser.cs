/*
 * Reads the quest definition file into ordered chains, one per root element, and keeps the first
 * quest of each chain as the starting set. questDict maps a rootID to its chain, so callers can
 * find a quest by rootID and strID or step to the next quest. Attributes on element 0 supply the
 * reward list for finishing every quest. Initialize clears the lists and starts the base parse;
 * OnParseDone fills the structures and then calls onQuestParseDone, after which lookups are valid.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class QuestParser : XmlParserExt
{
    /// <summary>
    /// Invoked at the end of OnParseDone, after questDict and both lists are filled.
    /// </summary>
    public XmlParserExt.ParseDone onQuestParseDone;
    public List<InventoryData> allDoneRewardList = new List<InventoryData>();
    /// <summary>
    /// The first quest of every chain, in file order.
    /// </summary>
    public List<Quest> myDataList = new List<Quest>();
    public Dictionary<string, List<Quest>> questDict = new Dictionary<string, List<Quest>>();

    /// <summary>
    /// Indexed by the integer value of eQUEST, so the entry order must follow the enum's values.
    /// </summary>
    private static eQUEST_CATEGORY[] QUEST_CATEGORY = {eQUEST_CATEGORY.CLEAR, eQUEST_CATEGORY.PVP, eQUEST_CATEGORY.CLEAR, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.SOCIAL, eQUEST_CATEGORY.CLEAR, 
                                                    eQUEST_CATEGORY.HUNT, eQUEST_CATEGORY.CLEAR, eQUEST_CATEGORY.CLEAR, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE,
                                                    eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.PVP, eQUEST_CATEGORY.PVP, eQUEST_CATEGORY.PVP, eQUEST_CATEGORY.PVP, eQUEST_CATEGORY.CLEAR, eQUEST_CATEGORY.HUNT,
                                                    eQUEST_CATEGORY.SHOP, eQUEST_CATEGORY.SHOP, eQUEST_CATEGORY.UPGRADE, eQUEST_CATEGORY.UPGRADE};

    public Quest GetQuestData(string rootID, string strID)
    {
        // Searches only the chain named by rootID and returns null if the chain or the strID is
        // absent; the Quest returned is the stored object itself.
        if (questDict.ContainsKey(rootID))
        {
            List<Quest> questList = questDict[rootID];
            for (int i = 0; i < questList.Count; i++)
            {
                if (questList[i].rootID == rootID && questList[i].strID == strID)
                {
                    return questList[i];
                }
            }
        }
        return null;
    }

    public Quest GetNext(Quest quest)
    {
        if (questDict.ContainsKey(quest.rootID))
        {
            List<Quest> questList = questDict[quest.rootID];
            for (int i = 0; i < questList.Count; i++)
            {
                if (questList[i].rootID == quest.rootID && questList[i].strID == quest.strID)
                {
                    // Returns the following entry in the same chain, or null when the quest is
                    // last or unknown: for a chain A, B, C, GetNext(B) gives C and GetNext(C)
                    // gives null.
                    if (i < questList.Count - 1)
                        return questList[i + 1];
                    else
                        return null;
                }
            }
        }
        return null;
    }

    public static eQUEST_CATEGORY GetCategory(eQUEST questType)
    {
        // An eQUEST value whose integer falls outside the table throws IndexOutOfRangeException.
        return QUEST_CATEGORY[(int)questType];
    }

    public override void Initialize(string newFileName)
    {
        // The handler is hooked and the lists are cleared before the base parse starts; questDict
        // is cleared later, in OnParseDone.
        onParseDone = OnParseDone;
        allDoneRewardList.Clear();
        myDataList.Clear();
        base.Initialize(newFileName);
    }

    private void OnParseDone(XmlParserExt parser)
    {
        // Element 0 carries parallel comma lists for the all-done reward, and the i-th type,
        // subtype and count together form reward i. Nothing is added when the reward attribute is
        // empty.
        string allDoneRewardString = GetElementAttribute(0, StaticString.STR_KEY_REWARD, string.Empty);
        if (!string.IsNullOrEmpty(allDoneRewardString))
        {
            string[] typeList = ZUtil.GetSplitString(allDoneRewardString, ",");
            string[] subTypeList = ZUtil.GetSplitString(GetElementAttribute(0, StaticString.STR_KEY_SUBTYPE, string.Empty), ",");
            string[] subCountList = ZUtil.GetSplitString(GetElementAttribute(0, StaticString.STR_KEY_COUNT, string.Empty), ",");
            ZDebug.Assert(typeList.Length == subTypeList.Length && subTypeList.Length == subCountList.Length, null);
            for (int i = 0; i < typeList.Length; i++)
            {
                InventoryData newData = new InventoryData();
                newData.itemType = ZUtil.ParseEnum<eITEM>(typeList[i]);
                newData.subType = InventoryData.GetItemNum(newData.itemType, subTypeList[i]);
                int tempValue = 0;
                // An unparsable count becomes 0.
                int.TryParse(subCountList[i], out tempValue);
                newData.count = ZUtil.SetValue(tempValue);
                allDoneRewardList.Add(newData);
            }
        }

        questDict.Clear();
        for (int i = 0; i < GetCount(); i++)
        {
            // root (MISSION_01 .. MISSION_99) 제외
            if (GetElementCount(i) == 0) { continue; }
            // Read with the same arguments as the first quest's strID below, so rootID equals the
            // strID of the chain's first quest.
            string rootID = GetValueAt(i, 0, StaticString.STR_KEY_ID, string.Empty);

            List<Quest> questList = new List<Quest>();
            for (int j = 0; j < GetElementCount(i); j++)
            {
                Quest newData = new Quest();
                newData.rootID = rootID;
                newData.strID = GetValueAt(i, j, StaticString.STR_KEY_ID, string.Empty);
                newData.type = ZUtil.ParseEnum<eQUEST>(GetValueAt(i, j, StaticString.STR_KEY_QUEST, string.Empty));
                newData.goal = GetIntValueAt(i, j, StaticString.STR_KEY_GOAL, 0);
                // World-based types store the eWORLD value parsed from its name, while other types
                // expect a plain integer and leave 0 on unparsable text; an empty attribute also
                // leaves goalType at 0.
                string goalString = GetValueAt(i, j, StaticString.STR_KEY_GOALTYPE, string.Empty);
                if (!string.IsNullOrEmpty(goalString))
                {
                    switch (newData.type)
                    {
                        case eQUEST.STAGE_CLEAR:
                        case eQUEST.STAR3_CLEAR:
                        case eQUEST.TOWER:
                        case eQUEST.STAGE_WIN:
                            newData.goalType = (int)ZUtil.ParseEnum<eWORLD>(goalString);
                            break;
                        default:
                            int.TryParse(goalString, out newData.goalType);
                            break;
                    }
                }

                string goalString2 = GetValueAt(i, j, StaticString.STR_KEY_GOALTYPE2, string.Empty);
                if (!string.IsNullOrEmpty(goalString2))
                {
                    int.TryParse(goalString2, out newData.goalType2);

                    switch (newData.type)
                    {
                        case eQUEST.STAGE_WIN:
                            // Stored one lower than in the file; GetLocalizedTitle adds 1 back for
                            // display.
                            newData.goalType2 -= 1;
                            break;
                    }
                }
                newData.reward.itemType = ZUtil.ParseEnum<eITEM>(GetValueAt(i, j, StaticString.STR_KEY_REWARD, string.Empty));
                newData.reward.subType = InventoryData.GetItemNum(newData.reward.itemType, GetValueAt(i, j, StaticString.STR_KEY_SUBTYPE, string.Empty));
                newData.reward.count = ZUtil.SetValue(GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0));
                questList.Add(newData);
                // Only the first quest of each chain enters the starting set; later quests are
                // reached through GetNext.
                if (j == 0)
                {
                    myDataList.Add(newData);
                }
            }
            // A duplicate rootID fails the assert, and Dictionary.Add then throws
            // ArgumentException.
            ZDebug.Assert(!questDict.ContainsKey(rootID), i + "questDict contains " + rootID + " duplicated");
            questDict.Add(rootID, questList);
        }

        if (onQuestParseDone != null) { onQuestParseDone(this); }
    }

    /// <summary>
    /// Calls to this method are compiled only when UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void PrintInfoDetail()
    {
        string strLog = "<<<< " + gameObject.name + " PrintInfoDetail";
        UnityEngine.Debug.LogWarning(strLog);
    }
}

/*
 * Keeps the player's active quest list in step with the quest definitions loaded by a child
 * QuestParser, tracks progress, and saves and restores it as JSON. Initialize creates or reuses
 * the parser and starts it, and only when parsing finishes does LoadData run, so Parse can look up
 * each saved quest's definition. Progress arrives through SetAchieve and AddAchieve, and
 * ChecSuccess marks quests done and appends the next quest of each chain. For non-daily
 * controllers, quests that are both done and collected are moved into doneList. Network reward
 * results are stored by a callback and turned into a popup in the next Update.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;

public class QuestDataController : MyDataController<Quest>
{
    /// <summary>
    /// Whether the reward for finishing every quest (QuestParser.allDoneRewardList) has been taken;
    /// it is saved under STR_DATA_INFO.
    /// </summary>
    protected bool isAllDoneCollected;
    /// <summary>
    /// Holds quests moved out of myDataList by RemoveComplete or restored from the saved "done"
    /// array; only their rootID and strID are saved.
    /// </summary>
    private List<Quest> doneList = new List<Quest>();
    /// <summary>
    /// Set by OnComplete_Reward and cleared in Update together with rewardNetCode, so each result
    /// popup is shown once, from Update rather than inside the callback.
    /// </summary>
    private bool isRewardCallbackReceived;
    private eNETCODE rewardNetCode;
    private string MSG_QUEST_REWARD = "MSG_QUEST_REWARD";
    private string MSG_QUEST_REWARD_DAILY = "MSG_QUEST_REWARD_DAILY";

    protected string strParser;
    protected QuestParser questParser;
    /// <summary>
    /// Set through SetDaily; when true, completed quests stay in myDataList after Parse and the
    /// daily popup texts are used.
    /// </summary>
    protected bool isDaily;

    private static string STR_PARSER = "quest";

    public List<Quest> GetIngList()
    {
        // Returns the live list rather than a copy, so callers that change it change the
        // controller's state.
        return myDataList;
    }

    public List<Quest> GetDoneList()
    {
        return doneList;
    }

    public void UpdateDoneList()
    {
    }

    /// <summary>
    /// True as soon as any active quest is done but not yet collected.
    /// </summary>
    public bool HasCollectable()
    {
        for (int i = 0; i < myDataList.Count; i++)
        {
            if (myDataList[i].IsCollectable()) { return true; }
        }
        return false;
    }

    public void SetDaily(bool newStatus)
    {
        isDaily = newStatus;
    }

    public List<InventoryData> GetAllDoneReward()
    {
        return questParser.allDoneRewardList;
    }

    public bool IsAllDoneCollectable()
    {
        // True when every active quest is done and the all-done reward has not been taken; when
        // Count is 0 both sides are 0, so this is also true.
        if (GetDoneCount() == Count && !isAllDoneCollected) { return true; }
        return false;
    }

    public int GetDoneCount()
    {
        int count = 0;
        // Loops up to Count but indexes myDataList, so Count must not exceed myDataList.Count.
        for (int i = 0; i < Count; i++)
        {
            if (myDataList[i].isDone) { count++; }
        }
        return count;
    }

    public void SetAllDoneCollect(bool isCollect)
    {
        isAllDoneCollected = isCollect;
    }

    public bool GetAllDoneCollect()
    {
        return isAllDoneCollected;
    }

    /// <summary>
    /// Checks the first quest with this strID; an unknown strID gives false.
    /// </summary>
    public bool IsCollectable(string strID)
    {
        for (int i = 0; i < myDataList.Count; i++)
        {
            if (strID == myDataList[i].strID)
            {
                return myDataList[i].IsCollectable();
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search by strID that returns the first match, or null when none matches.
    /// </summary>
    public Quest GetData(string strID)
    {
        for (int i = 0; i < myDataList.Count; i++)
        {
            if (strID == myDataList[i].strID)
            {
                return myDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Out-of-range indexes give false instead of throwing.
    /// </summary>
    public bool IsCollectable(int index)
    {
        bool status = false;
        if (index >= 0 && index < myDataList.Count)
        {
            status = myDataList[index].IsCollectable();
        }
        return status;
    }

    /// <summary>
    /// Out-of-range indexes are ignored.
    /// </summary>
    public void SetCollect(int index, bool isCollect)
    {
        if (index >= 0 && index < myDataList.Count)
        {
            myDataList[index].isCollected = isCollect;
        }
    }

    public void SetCollect(string strID, bool isCollect)
    {
        Quest foundQuest = GetData(strID);
        if (foundQuest != null)
        {
            foundQuest.isCollected = isCollect;
        }
    }

    public void RemoveComplete()
    {
        // Matches are gathered first and removed in a second loop, because removing from
        // myDataList while indexing through it would skip entries.
        List<Quest> toBeRemoved = new List<Quest>();
        for (int i = 0; i < myDataList.Count; i++)
        {
            if (myDataList[i].IsComplete()) { toBeRemoved.Add(myDataList[i]); }
        }

        for (int i = 0; i < toBeRemoved.Count; i++)
        {
            doneList.Add(toBeRemoved[i]);
            myDataList.Remove(toBeRemoved[i]);
        }
    }

    public void SetAchieve(eQUEST type, int newValue, int goalType = 0)
    {
        // 스테이지의 경우, 1스테이지를 클리어했을 때 1이 된다.
        switch (type)
        {
            // TOWER, STAGE_CLEAR and COMMANDER_LEVEL values are shifted by one, so
            // SetAchieve(STAGE_CLEAR, 4, w) stores 5 in each open STAGE_CLEAR quest whose goalType
            // is w.
            case eQUEST.TOWER:
            case eQUEST.STAGE_CLEAR:
            case eQUEST.COMMANDER_LEVEL: newValue++; break;
        }

        // Overwrites rather than adds, and only on quests not yet done whose goalType matches;
        // unlike AddAchieve, goalType2 is not checked.
        for (int i = 0; i < myDataList.Count; i++)
        {
            if (!myDataList[i].isDone && myDataList[i].type == type && myDataList[i].goalType == goalType)
            {
                myDataList[i].achieve = newValue;
            }
        }
    }

    public void AddAchieve(eQUEST type, int addValue, int goalType = 0, int goalType2 = 0)
    {
        for (int i = 0; i < myDataList.Count; i++)
        {
            // Adds only to open quests matching type, goalType and goalType2; the defaults of 0
            // match quests whose file left those fields empty.
            if (!myDataList[i].isDone && myDataList[i].type == type && myDataList[i].goalType == goalType
                    && myDataList[i].goalType2 == goalType2)
            {
                myDataList[i].achieve += addValue;
            }
        }
    }

    private bool IsAllClear3Star(Quest oneQuest)
    {
        // Checks the ten stage indexes just below goal in the world held by goalType (goal 20
        // checks stages 10 through 19) and returns false on the first one whose GetStageStar value
        // is not 0.
        int startStage = oneQuest.goal - 10;
        for (int i = startStage; i < oneQuest.goal; i++)
        {
            if (ZCV.m.myStageClearDataManager.GetStageStar((eWORLD)oneQuest.goalType, i) != 0)
                return false;
        }

        return true;
    }

    public bool ChecSuccess()
    {
        List<Quest> justBeDone = new List<Quest>();
        bool status = false;
        // Quests already done are skipped, so each quest is reported as newly done at most once.
        for (int i = 0; i < myDataList.Count; i++)
        {
            Quest oneQuest = myDataList[i];
            if (oneQuest.isDone)
                continue;

            switch (oneQuest.type)
            {
                // STAR3_CLEAR is judged by stage stars rather than achieve; the continue skips the
                // achieve check, and such quests are not added to justBeDone, so no follow-up
                // quest is appended for them.
                case eQUEST.STAR3_CLEAR:
                    if (IsAllClear3Star(oneQuest))
                    {
                        oneQuest.isDone = true;
                        oneQuest.achieve = oneQuest.goal;
                        status = true;
                    }
                    continue;
            }

            if (oneQuest.achieve >= oneQuest.goal)
            {
                oneQuest.isDone = true;
                Debug.LogError(oneQuest.strID + ": " + oneQuest.type.ToString() + " : (achive)" + oneQuest.achieve + " >= " + oneQuest.goal + "(goal)");
                justBeDone.Add(oneQuest);
                status = true;
            }
        }

        // Successors are appended only after the scan, so a newly added quest is not checked in
        // the same call; GetNext returns null at the end of a chain. Saving happens only when some
        // quest changed.
        if (status)
        {
            for (int i = 0; i < justBeDone.Count; i++)
            {
                Quest oneDoneQuest = justBeDone[i];
                Quest nextQuest = questParser.GetNext(oneDoneQuest);
                if (nextQuest != null)
                {
                    myDataList.Add(nextQuest);
                }
            }
            SaveData(null);
        }
        return status;
    }

    public override void Initialize(ZNetData newNetData)
    {
        // Starts a fresh list and empties doneList, then hands off to ReadParser; saved data is
        // loaded only after the parser reports completion.
        myDataList = new List<Quest>();
        doneList.Clear();

        strPrefKey = PrefString.QUEST_DATA;
        strParser = STR_PARSER;
        myNetData = newNetData;
        ReadParser();
    }

    protected void ReadParser()
    {
        // With no parser name set, nothing is parsed and no load is started.
        if (strParser == null)
        {
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        sb.Append(ZCV.STR_BASE_LOCATION_DATA);
        sb.Append(strParser);

        // The parser is created once as a child GameObject and reused by later Initialize calls.
        if (questParser == null)
        {
            GameObject newGO = new GameObject("QuestParser");
            newGO.transform.parent = transform;
            questParser = newGO.AddComponent<QuestParser>();
        }

        // The callback is set before Initialize is called so that the parser's completion reaches
        // OnParseDone.
        questParser.onQuestParseDone = OnParseDone;
        questParser.Initialize(sb.ToString());
    }

    private void OnParseDone(XmlParserExt parser)
    {
        LoadData(null);
    }

    public override void LoadData(OnNetCompleteDelegate onComplete = null)
    {
        // Stores onComplete and passes strPrefKey to the base class's GetNetworkData.
        onCompleteLoad = onComplete;
        GetNetworkData(strPrefKey);
    }

    protected override void Parse(string strData)
    {
        try
        {
            myDataList.Clear();
            JSONNode root = JSON.Parse(strData);
            JSONNode myArray = root[StaticString.STR_DATA_ROOT];
            for (int i = 0; i < myArray.Count; i++)
            {
                // Each entry is one comma-separated string with 11 fields in the order ToJson
                // writes them: rootID, strID, type, goal, goalType, reward type, reward subtype,
                // reward count, achieve, done flag and collected flag.
                string[] splitString = ZUtil.GetSplitString((string)myArray[i], ",");
                ZDebug.Assert(splitString.Length == 11, null);

                Quest newData = new Quest();
                newData.rootID = splitString[0];
                newData.strID = splitString[1];
                newData.type = ZUtil.ParseEnum<eQUEST>(splitString[2]);
                int.TryParse(splitString[3], out newData.goal);
                int.TryParse(splitString[4], out newData.goalType);
                newData.reward.itemType = ZUtil.ParseEnum<eITEM>(splitString[5]);
                newData.reward.subType = InventoryData.GetItemNum(newData.reward.itemType, splitString[6]);
                int tempCount = 0;
                int.TryParse(splitString[7], out tempCount);
                newData.reward.count = ZUtil.SetValue(tempCount);

                // When the parser knows this quest, its goal, goal types and reward replace the
                // saved values, so current definitions take precedence; goalType2 is not in the
                // saved string and is set only here.
                Quest tempQuest = questParser.GetQuestData(newData.rootID, newData.strID);
                if (tempQuest != null)
                {
                    newData.goal = tempQuest.goal;
                    newData.goalType = tempQuest.goalType;
                    newData.goalType2 = tempQuest.goalType2;
                    newData.reward = tempQuest.reward;
                }
                int.TryParse(splitString[8], out newData.achieve);
                int doneCollected = 0;
                int.TryParse(splitString[9], out doneCollected);
                // Any nonzero number counts as true, and unparsable text leaves 0 and so false.
                if (doneCollected == 0) { newData.isDone = false; }
                else { newData.isDone = true; }
                doneCollected = 0;
                int.TryParse(splitString[10], out doneCollected);
                if (doneCollected == 0) { newData.isCollected = false; }
                else { newData.isCollected = true; }

                myDataList.Add(newData);
            }

            isAllDoneCollected = root[StaticString.STR_DATA_INFO].AsBool;
            doneList.Clear();
            // Done quests are rebuilt from the parser's own Quest objects, which SetComplete marks
            // in place; entries the parser no longer knows are dropped.
            JSONNode doneNode = root["done"];
            for (int i = 0; i < doneNode.Count; i++)
            {
                string[] split = ZUtil.GetSplitString((string)doneNode[i], ",");
                Quest tempQuest = questParser.GetQuestData(split[0], split[1]);
                if (tempQuest != null)
                {
                    tempQuest.SetComplete();
                    doneList.Add(tempQuest);
                }
            }
        }
        catch
        {
            // Any exception while reading falls back to FirsttimeLoad, which replaces the list
            // with the parser's starting quests.
            FirsttimeLoad();
        }

        // Non-daily controllers move quests that are both done and collected into doneList right
        // after loading, while daily ones keep them in the active list.
        if (!isDaily)
        {
            RemoveComplete();
        }
    }

    public override JSONClass ToJson()
    {
        // Writes each active quest as the 11-field comma string that Parse reads back, with the
        // booleans written as "1" or "0".
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        JSONClass myData = base.ToJson();
        JSONArray arrayData = new JSONArray();
        for (int i = 0; i < myDataList.Count; i++)
        {
            Quest oneData = myDataList[i];
            sb.Length = 0;
            sb.Append(oneData.rootID.ToString());
            sb.Append(",");
            sb.Append(oneData.strID.ToString());
            sb.Append(",");
            sb.Append(oneData.type.ToString());
            sb.Append(",");
            sb.Append(oneData.goal.ToString());
            sb.Append(",");
            sb.Append(oneData.goalType.ToString());
            sb.Append(",");
            sb.Append(oneData.reward.itemType.ToString());
            sb.Append(",");
            // Written with GetItemKey and GetValue, and read back in Parse with GetItemNum and
            // SetValue.
            sb.Append(InventoryData.GetItemKey(oneData.reward.itemType, oneData.reward.subType).ToString());
            sb.Append(",");
            sb.Append(ZUtil.GetValue(oneData.reward.count).ToString());
            sb.Append(",");
            sb.Append(oneData.achieve.ToString());
            sb.Append(",");
            if (oneData.isDone) { sb.Append("1"); }
            else { sb.Append("0"); }
            sb.Append(",");
            if (oneData.isCollected) { sb.Append("1"); }
            else { sb.Append("0"); }
            arrayData.Add(sb.ToString());
        }
        myData[StaticString.STR_DATA_ROOT] = arrayData;
        myData[StaticString.STR_DATA_INFO] = isAllDoneCollected.ToString();

        // The "done" array is written only when doneList has entries.
        if (doneList.Count > 0)
        {
            JSONArray doneArray = new JSONArray();
            for (int i = 0; i < doneList.Count; i++)
            {
                Quest oneData = doneList[i];
                sb.Length = 0;
                sb.Append(oneData.rootID.ToString());
                sb.Append(",");
                sb.Append(oneData.strID.ToString());
                doneArray.Add(sb.ToString());
            }
            myData["done"] = doneArray;
        }
        return myData;
    }

    public override void FirsttimeLoad()
    {
        myDataList.Clear();
        // A copy of the parser's list, so later adds and removes leave questParser.myDataList as
        // parsed.
        myDataList = new List<Quest>(questParser.myDataList);
        // The list copy shares the parser's Quest objects, so progress recorded on them also
        // appears in questParser.myDataList and questDict; the starting set is then saved.
        SaveData(null);
    }

    private void OnComplete_Reward(eNETCODE netCode)
    {
        // Only records the result; the popup is raised later from Update.
        Debug.Log("OnComplete_Reward: " + netCode);
        rewardNetCode = netCode;
        isRewardCallbackReceived = true;
    }

    private void OnComplete_RewardFinal(eNETCODE netCode)
    {
        Debug.Log("OnComplete_RewardFinal: " + netCode);
        if (netCode == eNETCODE.SUCCESS)
        {
            if (isDaily) { MSing.m.popupManager.AddPopupOK(Localization.Get(MSG_QUEST_REWARD_DAILY)); }
            else { MSing.m.popupManager.AddPopupOK(Localization.Get(MSG_QUEST_REWARD)); }
        }
        else
        {
            if (isDaily) { MSing.m.popupManager.AddPopupOK(Localization.Get("MSG_QUEST_REWARD_DAILY_ERROR")); }
            else { MSing.m.popupManager.AddPopupOK(Localization.Get("MSG_QUEST_REWARD_ERROR")); }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Shows the reward popup once per received callback, then resets the flag and code so the
        // popup is not repeated.
        if (isRewardCallbackReceived)
        {
            OnComplete_RewardFinal(rewardNetCode);
            isRewardCallbackReceived = false;
            rewardNetCode = eNETCODE.NONE;
        }
    }
}

/*
 * Loads the PvP rules from XML data: the max fight count, the realm-gauge win thresholds, the
 * minimum weekly play count, the attack stage rewards, the defense and champion rewards, and one
 * weekly reward per realm grade. Initialize hooks OnParseDone before the base parser starts. Once
 * parsing is done, the fields are filled and onQuestParseDone is raised, which PvpDataManager uses
 * to start its load. The count of "week" entries sets the number of realm grades.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class PvpInfoParser : XmlParserExt
{
    public const int DEFAULT_MAX_FIGHT = 20;
    public const int DEFAULT_MIN_PLAYCOUNT = 5;

    /// <summary>
    /// Hides the base field; it is raised after this class has copied the parsed values.
    /// </summary>
    public new ParseDone onQuestParseDone;

    #region INFO
    public new List<Quest> myDataList = new List<Quest>();

    public StageObstacle stageInfo = new StageObstacle();

    public InventoryData defenseReward = new InventoryData();

    public InventoryData championReward = new InventoryData();

    private List<InventoryData> weekReward = new List<InventoryData>();

    private int minPlayCount = DEFAULT_MIN_PLAYCOUNT;
    #endregion

    private int maxFight = DEFAULT_MAX_FIGHT;
    /// <summary>
    /// Win thresholds read from the "info" element. GetRealmGaugeType reads its first three
    /// entries, and the array stays null until data with elements is parsed.
    /// </summary>
    private int[] realmGauge;

    #region GET
    public int GetMaxFightCount() { return maxFight; }

    public int[] GetRealmGauge() { return realmGauge; }

    public int GetMinPlayCount() { return minPlayCount; }

    /// <summary>
    /// Compares the win count against ascending thresholds; with gauge [3,6,9], 3 wins gives DOWN,
    /// 5 gives STAY, 9 gives UP and 10 gives CHAPION.
    /// </summary>
    public eREALMGAUGE GetRealmGaugeType(int winCount)
    {
        eREALMGAUGE type = eREALMGAUGE.DOWN;
        if (winCount <= realmGauge[0])
        {
            type = eREALMGAUGE.DOWN;
        }
        else if (winCount <= realmGauge[1])
        {
            type = eREALMGAUGE.STAY;
        }
        else if (winCount <= realmGauge[2])
        {
            type = eREALMGAUGE.UP;
        }
        else
        {
            type = eREALMGAUGE.CHAPION;
        }

        return type;
    }

    public int GetRealmCount() { return weekReward.Count; }
    public List<InventoryData> GetWeekRewardList() { return weekReward; }
    /// <summary>
    /// A grade outside the list falls back to the first entry, so at least one "week" element is
    /// required.
    /// </summary>
    public InventoryData GetWeekReward(int grade)
    {
        if (grade >= 0 && grade < weekReward.Count)
        {
            return weekReward[grade];
        }
        return weekReward[0];
    }
    #endregion
    public override void Initialize(string newFileName)
    {
        // Set before base.Initialize so the handler is in place when parsing starts.
        onParseDone = OnParseDone;
        base.Initialize(newFileName);
    }
    /// <summary>
    /// Lists are cleared before refilling, so a re-parse does not append duplicates. With no parsed
    /// elements, the defaults and earlier values stay, and the callback still fires.
    /// </summary>
    private void OnParseDone(XmlParserExt parser)
    {
        myDataList.Clear();
        weekReward.Clear();

        if (GetCount() > 0)
        {
            maxFight = GetIntElementAttribute("info", StaticString.STR_KEY_FIGHT, DEFAULT_MAX_FIGHT);

            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            sb.Append(GetElementAttribute("info", StaticString.STR_KEY_CHANGE));
            realmGauge = ZUtil.GetSplitInt(sb.ToString(), ",");

            minPlayCount = GetIntElementAttribute("info", StaticString.STR_KEY_PLAYCOUNT, DEFAULT_MIN_PLAYCOUNT);

            stageInfo.commanderExp = GetIntElementAttribute("attack", StaticString.STR_KEY_EXP);

            sb.Length = 0;
            sb.Append(GetElementAttribute("attack", StaticString.STR_KEY_GOLD));
            stageInfo.rewardGolds = ZUtil.GetSplitInt(sb.ToString(), ",");
            // The attack gold rewards and win times are each expected to hold exactly three
            // entries.
            ZDebug.Assert(stageInfo.rewardGolds.Length == 3, null);

            sb.Length = 0;
            sb.Append(GetElementAttribute("attack", StaticString.STR_KEY_WIN_TIME));
            stageInfo.winTimes = ZUtil.GetSplitInt(sb.ToString(), ",");
            ZDebug.Assert(stageInfo.winTimes.Length == 3, null);

            stageInfo.valor = GetIntElementAttribute("attack", StaticString.STR_KEY_VALOR);

            defenseReward.itemType = ZUtil.ParseEnum<eITEM>(GetElementAttribute("defense", StaticString.STR_KEY_REWARD));
            defenseReward.subType = GetIntElementAttribute("defense", StaticString.STR_KEY_SUBTYPE);
            defenseReward.count = GetIntElementAttribute("defense", StaticString.STR_KEY_COUNT);

            championReward.itemType = ZUtil.ParseEnum<eITEM>(GetElementAttribute("champion", StaticString.STR_KEY_REWARD));
            championReward.subType = GetIntElementAttribute("champion", StaticString.STR_KEY_SUBTYPE);
            championReward.count = GetIntElementAttribute("champion", StaticString.STR_KEY_COUNT);

            string week = "week";
            int rewardCount = GetElementCount(week);
            for (int i = 0; i < rewardCount; i++)
            {
                InventoryData data = new InventoryData();
                data.itemType = ZUtil.ParseEnum<eITEM>(GetValueAt(week, i, StaticString.STR_KEY_REWARD));
                data.subType = GetIntValueAt(week, i, StaticString.STR_KEY_SUBTYPE);
                data.count = GetIntValueAt(week, i, StaticString.STR_KEY_COUNT);

                weekReward.Add(data);
            }
        }

        if (onQuestParseDone != null) { onQuestParseDone(this); }
    }

    /// <summary>
    /// Calls to this method are compiled only when UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintInfoDetail()
    {
        Debug.LogWarning("<<<< " + this.gameObject.name + " PrintInfoDetail");
    }

}

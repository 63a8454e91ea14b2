/*
 * Keeps the player's PvP state (grade, points, win/loss counts, attack and defense fight records,
 * leaderboard, current opponent) and syncs it with the server through the base controller's
 * network save and load calls. Initialize creates the PvpInfoParser; when it finishes parsing,
 * LoadData runs, and OnGetValueComplete either seeds first-time defaults or calls Parse. Match,
 * defense-record and leaderboard requests return through network callbacks. The match and
 * defense-record callbacks only store the response and set a flag, and Update handles it later.
 * After a fight, AddFightRecord updates counters and points, sends a mirrored record to the
 * opponent, and then either saves or settles the realm gauge. CheckWeekReward handles the weekly
 * grade payout and undoes its own changes if the reward call fails.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SimpleJSON;
using SimpleJson; // include System.Collections

using UnityEngine;

public class PvpDataManager : MyDataController<FightRecord>
{
	/// <summary>
	/// Upper bound on how many of the newest attack results GetAttackRecordStr shows.
	/// </summary>
	public const int MAX_RECENT_RECORD = 5;

	#region STR_FORMAT
	/// <summary>
	/// Colour-tagged markup strings; the bracketed hex prefix sets the colour and "[-]" ends it.
	/// </summary>
	static string STR_WIN	= "[00ff00]W[-]";
	static string STR_LOST	= "[ff0000]L[-]";

	static string STR_SPLIT = "[000000] / [-]";
	static string STR_SPLIT_LONG = "[FFFFFF] / [-]";
	#endregion

    private PvpInfoParser pvpInfoParser;

    /// <summary>
    /// The local player's PvP data; its userInfo is refreshed from ZCV on every GetMyMatchData
    /// call.
    /// </summary>
    private FriendData myPvpMatchData = new FriendData();
	/// <summary>
	/// The opponent found by GetMatch; AddFightRecord copies its uid, hero and name into the new
	/// record.
	/// </summary>
	private FriendData matchData = new FriendData();
	
    /// <summary>
    /// Records of fights where this player was attacked; filled by ParsePvPDefense and written back
    /// by SaveData_DefenseRecord.
    /// </summary>
    private List<FightRecord>	defenseRecord; 

    static string STR_PARSER				= "pvpinfo";

    private List<UserInfo> leaterboardList = new List<UserInfo>();

	#region GET DATA
    public FriendData GetMyMatchData() { myPvpMatchData.userInfo = ZCV.m.myUserInfo.GetMyUserInfo(); return myPvpMatchData; }

    public int GetMaxFightCount() { return pvpInfoParser.GetMaxFightCount(); }

    public int[] GetRealmGauge() { return pvpInfoParser.GetRealmGauge(); }

    public eREALMGAUGE GetRealmGaugeType(int winCount) { return pvpInfoParser.GetRealmGaugeType(winCount); }

    public InventoryData GetDefenseReward() { return pvpInfoParser.defenseReward; }

    /// <summary>
    /// Labels the top realm "S" and counts the rest down from the realm count, the number of
    /// week-reward entries; with 5 realms, grade 2 gives "3" and grade 4 gives "1".
    /// </summary>
    public string GetRealmGradeStr(int realmGrade)
    {
        if( realmGrade == pvpInfoParser.GetRealmCount() )
        {
            return "S";
        }
        else
        {
            return (pvpInfoParser.GetRealmCount() - realmGrade).ToString();
        }
    }

    public PvpData GetMyPvPData() { return myPvpMatchData.pvpData; }
    public int GetMyPvPGrade() { return myPvpMatchData.pvpData.grade; }

    public int GetMyPvPPoint() { return myPvpMatchData.pvpData.point; }
    public int SetMyPvPPoint(int newValue) { myPvpMatchData.pvpData.point = newValue; return myPvpMatchData.pvpData.point; }
    public int AddMyPvPPoint(int addValue) { return SetMyPvPPoint(GetMyPvPPoint() + addValue); }

    public int GetMyPvPTotalPoint() { return myPvpMatchData.pvpData.totalPoint; }
    public int SetMyPvPTotalPoint(int newValue) { myPvpMatchData.pvpData.totalPoint = newValue; return myPvpMatchData.pvpData.totalPoint; }
    public int AddMyPvPTotalPoint(int addValue) { return SetMyPvPTotalPoint(GetMyPvPTotalPoint() + addValue); }

    public void SetLastPvpData(bool isLastWin, ePVPRESULT lastResult)
    {
        myPvpMatchData.pvpData.lastWin = isLastWin;
        myPvpMatchData.pvpData.lastResult = lastResult;
    }

    /// <summary>
    /// The index must be non-negative; any index at or past Count returns false, the setter below
    /// ignores it, and GetDefenseRecordAt returns null for it.
    /// </summary>
    public bool IsDefenseGotPrizeAt(int index) {
        if ( index < defenseRecord.Count) {
            return defenseRecord[index].gotPrize; 
        }
        else { 
            return false; 
        }
    }
    public void SetDefenseGotPrizeAt(int index, bool newValue) { 
        if( index < defenseRecord.Count) {
            defenseRecord[index].gotPrize = newValue;
        }
    }

    public FightRecord GetDefenseRecordAt(int index) {
        if ( index < defenseRecord.Count) {
            return defenseRecord[index];
        }

        return null;
    }

    public List<FightRecord> GetDefenseRecord() { return defenseRecord; }

    public List<FightRecord> GetAttackRecord() { return myPvpMatchData.attackRecord; }

    public List<UserInfo> GetLeaderboard() { return leaterboardList; }

    public StageObstacle GetStageInfo() { return pvpInfoParser.stageInfo; }

    /// <summary>
    /// Passes the live attack list by ref, but the static overload only reads it.
    /// </summary>
    public string GetAttackRecordStr() { return GetAttackRecordStr(ref myPvpMatchData.attackRecord, true); }

    /// <summary>
    /// Walks from the newest record (last index) backward, showing at most MAX_RECENT_RECORD
    /// results with a separator before every entry except the first; the long form adds a localized
    /// prefix and a lighter separator.
    /// </summary>
    public static string GetAttackRecordStr(ref List<FightRecord> recordList, bool isLong = false)
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;

        if (recordList.Count > 0)
        {
            if (isLong)
            {
                sb.Append(Localization.Get("PVP_RECENT"));
                sb.Append(" ");
            }

            int lastIndex = recordList.Count - 1;
            // With 7 records, lastIndex is 6 and stopIndex is 1, so i runs 6..2 for five entries;
            // with 3 records stopIndex is -1 and all three are shown.
            int stopIndex = lastIndex < MAX_RECENT_RECORD ? -1 : lastIndex - MAX_RECENT_RECORD;
            for (int i = lastIndex; i > stopIndex; i--)
            {
                if (i != lastIndex)
                {
                    if (!isLong)
                    {
                        sb.Append(STR_SPLIT);
                    }
                    else
                    {
                        sb.Append(STR_SPLIT_LONG);
                    }
                }

                if (recordList[i].isWin)
                {
                    sb.Append(STR_WIN);
                }
                else
                {
                    sb.Append(STR_LOST);
                }
            }
        }
        else
        {
            sb.Append("[000000]");
            sb.Append(Localization.Get("NO_RECENT_PVP_RECORD"));
        }

        return sb.ToString();
    }
    #endregion

    #region SAVE/LOAD
    private int prevPlayCount;

    protected bool isGetMatchReceived = false;
    protected SimpleJson.JsonObject getMatchData;
    private OnCompelteDelegate onComplete_getMatch = null;
    /// <summary>
    /// Starts a matchmaking request; the old match data is reset first, so HasMatchData stays false
    /// until a successful response is parsed.
    /// </summary>
    public void GetMatch(OnCompelteDelegate onComplete)
    {
        if ( matchData == null) {
            matchData = new FriendData();
        }
        matchData.Reset();

        getMatchData = null;

        isGetMatchReceived = false;
        onComplete_getMatch = onComplete;
        myNetData.GetPvpMatch(myPvpMatchData.pvpData, OnComplete_GetMatch);
    }
    /// <summary>
    /// Only stores the response and raises a flag; Update later passes it to
    /// OnComplete_GetMatchFinal, so parsing and the caller's callback run from Update.
    /// </summary>
    void OnComplete_GetMatch(SimpleJson.JsonObject result)
    {
        getMatchData = result;
        isGetMatchReceived = true;
    }
    /// <summary>
    /// The match data is parsed only when the response code is 200, but the caller's callback runs
    /// either way, so callers check HasMatchData afterwards.
    /// </summary>
    void OnComplete_GetMatchFinal(SimpleJson.JsonObject result)
    {
        Debug.LogWarning("OnComplete_GetMatch: " + result);
        if ( ZUtil.TryGetInt("code", result, 0) == 200 ) {
			string getPvpMatch_str = ZUtil.TryGetString( eNETDATA.GET_PVP_MATCH.ToString(), result, null );
			FriendListController.ParseVisitData(getPvpMatch_str, ref matchData);
        }
        if (onComplete_getMatch != null) { onComplete_getMatch(); }

        getMatchData = null;
    }

    /// <summary>
    /// A match counts as present only when the opponent's uid is non-empty.
    /// </summary>
    public bool HasMatchData() { if (string.IsNullOrEmpty(matchData.userInfo.uid)) return false; return true; }
    public FriendData GetMatchData() { return matchData; }

    /// <summary>
    /// Must follow a successful GetMatch, because the record is built from matchData. A win adds 3,
    /// 2 or 1 points for STAR_3, STAR_2 or STAR_1 to both point and totalPoint; any other winStar,
    /// including the default MAX, counts the win with no points.
    /// </summary>
    public void AddFightRecord(int fightsec, bool isWin, eWINTYPE winStar = eWINTYPE.MAX)
    {
        FightRecord newAttackRecord = new FightRecord();
        newAttackRecord.fid = matchData.userInfo.uid;
        newAttackRecord.myHero = matchData.userInfo.myHero;
        newAttackRecord.username = matchData.userInfo.username;
        newAttackRecord.fightsec = fightsec;
        newAttackRecord.fightDate = DateTime.Now;
        newAttackRecord.isWin = isWin;
        myPvpMatchData.attackRecord.Add(newAttackRecord);

        if (isWin)
        {
            if ( winStar == eWINTYPE.STAR_3 )
            {
                myPvpMatchData.pvpData.point += 3;
                myPvpMatchData.pvpData.totalPoint += 3;
            }
            else if( winStar == eWINTYPE.STAR_2 )
            {
                myPvpMatchData.pvpData.point += 2;
                myPvpMatchData.pvpData.totalPoint += 2;
            }
            else if( winStar == eWINTYPE.STAR_1 )
            {
                myPvpMatchData.pvpData.point += 1;
                myPvpMatchData.pvpData.totalPoint += 1;
            }

            myPvpMatchData.pvpData.win++;
        }
        else
        {
            // lost calc
            myPvpMatchData.pvpData.lost++;
        }

        // SEND TO MATCHED USER;
        FightRecord matchDefenseRecord = new FightRecord( newAttackRecord );
        matchDefenseRecord.fid = myNetData.GetUDID();
        matchDefenseRecord.isWin = ! isWin;

		matchDefenseRecord.username = ZCV.m.myUserInfo.GetUsername();
		matchDefenseRecord.myHero = ZCV.m.myUserInfo.GetMyUserInfo().myHero;

        // Sent without waiting; the completion handler only logs the response.
        myNetData.AddPvpDefense(matchData.userInfo.uid, matchDefenseRecord, OnComplete_AddFightRecord);

        // ATTACK RECORD;
        if (myPvpMatchData.attackRecord.Count >= pvpInfoParser.GetMaxFightCount())
        {
            myPvpMatchData.attackRecord.RemoveAt(0);
        }

        myPvpMatchData.pvpData.playCount++;

        // When the total count from pvpData reaches the max fight count, the realm gauge is
        // settled; UpdateRealmInfo saves on its own, so SaveData is called only on the else path.
        if (myPvpMatchData.pvpData.GetTotalCount() >= pvpInfoParser.GetMaxFightCount())
        {
            UpdateRealmInfo( true );
        }
        else
        {
            SaveData();
        }
    }

    /// <summary>
    /// Reads the gauge type from the current win count, clears win and lost so the next cycle
    /// starts at zero, then moves the grade. Champion only rewards on the final call; that path
    /// sends the save data along with the reward instead of calling SaveData. finalRealmGauge is
    /// recorded for every type.
    /// </summary>
    public void UpdateRealmInfo(bool isFinal = false)
    {
        eREALMGAUGE type = GetRealmGaugeType(myPvpMatchData.pvpData.win);

        // clear count
        myPvpMatchData.pvpData.win = 0;
        myPvpMatchData.pvpData.lost = 0;

        switch (type)
        {
            case eREALMGAUGE.DOWN:
                DownRealmGrade();
				SaveData();
                break;
            case eREALMGAUGE.UP:
                UpRealmGrade();
				SaveData();
                break;
            case eREALMGAUGE.CHAPION:
                UpRealmGrade();
                if (isFinal)
                {
                    Dictionary<string, string> rewardedSaveData = new Dictionary<string, string>();
                    rewardedSaveData.Add(PrefString.PVP_DATA, myPvpMatchData.pvpData.ToString());
                    rewardedSaveData.Add(PrefString.PVP_POINT, myPvpMatchData.pvpData.point.ToString());

					SimpleJSON.JSONArray attackRecordArray = ToJsonFightRecord( ref myPvpMatchData.attackRecord );
                    rewardedSaveData.Add(PrefString.PVP_RECORD_ATTACK, attackRecordArray.ToString());

                    rewardedSaveData.Add(PrefString.PVP_GRADE, myPvpMatchData.pvpData.grade.ToString());

                    // The reward call carries the PvP save keys, so the grade and point changes
                    // are stored together with the granted reward.
                    ZCV.m.rewardManager.Reward(pvpInfoParser.championReward, Localization.Get("PVP_CHAMPION_REWARD"), rewardedSaveData, null);

                    // The toast appears only when the loaded scene's name contains "menu".
                    if (Application.loadedLevelName.Contains("menu"))
                    {
                        MSing.m.popup_Toast.SetToast(Localization.Get("MSG_QUEST_REWARD"));
                    }
                }
                else
                {
                    SaveData();
                }
                break;
            default:
                SaveData();
                break;
        }

        ZCV.m.finalRealmGauge = type;
    }

    /// <summary>
    /// The grade is capped at realm count minus one. The quest achievement and the point reset
    /// happen only when the grade actually rises, so a player already at the top keeps their
    /// points.
    /// </summary>
    private void UpRealmGrade()
    { 
         if (myPvpMatchData.pvpData.grade < (pvpInfoParser.GetRealmCount() - 1))
         {
             myPvpMatchData.pvpData.grade++; 

             ZCV.m.questManager.SetAchieve(eQUEST.PVP_REALM, myPvpMatchData.pvpData.grade, 0);
             myPvpMatchData.pvpData.point = 0;
         }
    }

    /// <summary>
    /// Lowers the grade by one, never below 0; points are left unchanged.
    /// </summary>
    private void DownRealmGrade()
    {
        if (myPvpMatchData.pvpData.grade > 0)
        { 
            myPvpMatchData.pvpData.grade--; 
        }
    }

    void OnComplete_AddFightRecord(SimpleJson.JsonObject result)
    {
        Debug.LogWarning("OnComplete_AddFightRecord: " + result);

        // nothing to do;
    }

    /// <summary>
    /// Runs once a new Monday-based server week has begun, meaning its start is on or after the
    /// stored nextRewardDate. Below the minimum play count there is no reward. From the minimum up
    /// to the max fight count the grade drops first, and the reward then uses the lowered grade. At
    /// or above the max, the current grade is rewarded. The play count is kept in prevPlayCount so
    /// a failed reward can restore it.
    /// </summary>
    public void CheckWeekReward()
    {
        DateTime serverTime = ZCV.m.timeController.GetServerTime();
        DateTime newRewardDate = DateTimeExtensions.StartOfWeek(serverTime, DayOfWeek.Monday);
        Debug.Log(myPvpMatchData.pvpData.isGotWeekReward + ": newRewardDate: " + newRewardDate + ", nextRewardDate: " + myPvpMatchData.pvpData.nextRewardDate);

        if (newRewardDate >= myPvpMatchData.pvpData.nextRewardDate)
        {
            bool canReward = true;
            if (myPvpMatchData.pvpData.playCount < pvpInfoParser.GetMinPlayCount())
            {
                canReward = false;
            }
            else if (myPvpMatchData.pvpData.playCount >= pvpInfoParser.GetMinPlayCount() && myPvpMatchData.pvpData.playCount < pvpInfoParser.GetMaxFightCount())
            {
                DownRealmGrade();
            }
            prevPlayCount = myPvpMatchData.pvpData.playCount;
            myPvpMatchData.pvpData.playCount = 0;

            myPvpMatchData.pvpData.isGotWeekReward = true;
            // Advances from the stored date rather than from the server time, so if several weeks
            // were missed, each later call can fire again until the date catches up.
            myPvpMatchData.pvpData.nextRewardDate = myPvpMatchData.pvpData.nextRewardDate.AddDays(7);

            if (canReward)
            {
                InventoryData weekReward = pvpInfoParser.GetWeekReward(myPvpMatchData.pvpData.grade);
                ZCV.m.rewardManager.Reward(weekReward, Localization.Get("PVP_WEEK_REWRAD"), null, OnComplete_WeekReward);
            }
            else
            {
                SaveData_PvpData(null);
            }
        }
    }
    /// <summary>
    /// When the reward request fails, the play count, the flag and the reward date are put back, so
    /// the next CheckWeekReward tries again.
    /// </summary>
    void OnComplete_WeekReward(eNETCODE netCode)
    {
        if (netCode == eNETCODE.SUCCESS)
        {
            SaveData_PvpData(OnComplete_PvpDataForWeekReward);
        }
        else
        {
            myPvpMatchData.pvpData.playCount = prevPlayCount;
            myPvpMatchData.pvpData.isGotWeekReward = false;
            myPvpMatchData.pvpData.nextRewardDate = myPvpMatchData.pvpData.nextRewardDate.AddDays(-7);

            MSing.m.popupManager.RemoveLoading();
            MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
        }
    }
    void OnComplete_PvpDataForWeekReward(eNETCODE netCode)
    {
        if (netCode == eNETCODE.SUCCESS)
        {
            MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_WEEK_REWRAD"), null);
        }
        else
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
        }

        MSing.m.popupManager.RemoveLoading();
    }

    /// <summary>
    /// Resets all in-memory PvP state and defaults the next reward date to the coming Monday (UTC).
    /// Loading is not started here: InitParser's parse-done callback calls LoadData once the parser
    /// data is ready.
    /// </summary>
    public override void Initialize(ZNetData newNetData)
    {
        isReady = false;
        
        InitParser();

        myPvpMatchData.Reset();

        leaterboardList.Clear();

        // daily reward, week reward setup;
        myPvpMatchData.pvpData.isGotWeekReward = true;
        myPvpMatchData.pvpData.nextRewardDate = DateTimeExtensions.StartOfWeek(DateTime.UtcNow, DayOfWeek.Monday).AddDays(7);

        defenseRecord = new List<FightRecord>();

        // OnGetValueComplete checks this key to tell a first-time player from a saved one.
        strPrefKey = PrefString.PVP_DATA;

        myNetData = newNetData;
    }
    private void InitParser()
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        sb.Append(ZCV.STR_BASE_LOCATION_DATA);
        sb.Append(STR_PARSER);

        // The parser child object is created only once and reused; later calls only re-run its
        // Initialize.
        if (pvpInfoParser == null)
        {   // if null;
            GameObject questParsingObject = new GameObject("PvpInfoParser");
            questParsingObject.transform.parent = this.transform;

            pvpInfoParser = questParsingObject.AddComponent<PvpInfoParser>();
            pvpInfoParser.onQuestParseDone = OnParseDone;
        }

        pvpInfoParser.Initialize(sb.ToString());
    }
    private void OnParseDone(XmlParserExt parser)
    {
        LoadData();
    }

    /// <summary>
    /// Takes the server's data time when it is present. An empty PVP_DATA value means first play:
    /// the week reward is left unclaimed and the next reward date is taken from dataTime. Otherwise
    /// the saved values are parsed. isReady is set and the load callback is fired and cleared in
    /// both cases.
    /// </summary>
    public override void OnGetValueComplete(SimpleJson.JsonObject result)
    {
        Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);

        if (result.ContainsKey(StaticString.STR_DATA_TIME)) { dataTime = DateTime.ParseExact(ZUtil.TryGetString(StaticString.STR_DATA_TIME, result), StaticString.STR_DATE_FORMAT, null); }

        string loadedValue = null;
        if (result.ContainsKey(strPrefKey))
        {
            loadedValue = ZUtil.TryGetString(strPrefKey, result);
        }

        if (string.IsNullOrEmpty(loadedValue))
        {
            // fisrttime
            myPvpMatchData.pvpData.isGotWeekReward = false;
            myPvpMatchData.pvpData.nextRewardDate = DateTimeExtensions.StartOfWeek(dataTime, DayOfWeek.Monday).AddDays(7);

            FirsttimeLoad();
        }
        else
        {
            Parse(result);
        }

        isReady = true;
        if (onCompleteLoad != null) { onCompleteLoad(eNETCODE.SUCCESS); }
        onCompleteLoad = null;
    }

    protected bool isDefenseRecordReceived = false;
    protected SimpleJson.JsonObject defenseRecordValueData;
    /// <summary>
    /// Same store-and-flag pattern as the match request; Update passes the stored result to
    /// OnComplete_DefenseRecordFinal.
    /// </summary>
    public virtual void OnDefenseRecordReceived(SimpleJson.JsonObject result)
    {
        defenseRecordValueData = result;
        isDefenseRecordReceived = true;
    }

    protected OnNetCompleteDelegate onCompleteDefenseRecord;
    public void LoadData_DefenseRecord(OnNetCompleteDelegate onComplete = null)
    {
        onCompleteDefenseRecord = onComplete;

        // With no network data object, the callback gets FAIL at once and nothing is loaded.
        if (myNetData != null)
		{
            myNetData.GetValue(PrefString.PVP_RECORD_DEFENSE, OnDefenseRecordReceived, false);
		}
        else
        {   // local EDITOR
            if (onCompleteDefenseRecord != null) { onCompleteDefenseRecord(eNETCODE.FAIL); }
            onCompleteDefenseRecord = null;
        }
    }

    private void OnComplete_DefenseRecordFinal(SimpleJson.JsonObject result)
    {
        Debug.LogWarning("OnComplete_DefenseRecordFinal: " + result);

        // A missing "code" becomes -1, so a malformed response follows the failure path, and the
        // defense list is left untouched.
        eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
        if (netCode == eNETCODE.SUCCESS)
        {
            string defenseRecord_str = ZUtil.TryGetString(PrefString.PVP_RECORD_DEFENSE, result);
            ParsePvPDefense(defenseRecord_str);
        }

        if (onCompleteDefenseRecord != null) { onCompleteDefenseRecord(netCode); }
        onCompleteDefenseRecord = null;
    }

    private Action<SimpleJson.JsonObject> onCompleteLeaderboard;
    public void LoadData_Leaderboard(Action<SimpleJson.JsonObject> callback = null)
    {
        onCompleteLeaderboard = callback;
        myNetData.GetLeaderboard(myPvpMatchData.pvpData.grade, OnComplete_Leaderboard);
    }

    /// <summary>
    /// The list is cleared and rebuilt only on success, so a failed request keeps the previous
    /// leaderboard. Each element of the parsed array becomes one UserInfo, and the raw result is
    /// always passed to the callback.
    /// </summary>
    private void OnComplete_Leaderboard(SimpleJson.JsonObject result)
    {
        Debug.LogWarning("OnComplete_Leaderboard: " + result);

        eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
        if (netCode == eNETCODE.SUCCESS)
        {
            leaterboardList.Clear();
			string getleaderboard_str = ZUtil.TryGetString( eNETDATA.GET_LEADERBOARD.ToString(), result );
            SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse(getleaderboard_str);
            int i=0;
            while(i < jsonData.Count)
            {
                UserInfo userInfo = new UserInfo();
                FriendListController.ParseUserInfo(jsonData[i].ToString(), ref userInfo);
                leaterboardList.Add( userInfo );
                i++;
            }
        }

        if (onCompleteLeaderboard != null)
        {
            onCompleteLeaderboard(result);
        }

        onCompleteLeaderboard = null;
    }

    /// <summary>
    /// Requests all five PvP keys in one call; OnGetValueComplete and Parse then read whichever of
    /// them come back.
    /// </summary>
    public override void LoadData(OnNetCompleteDelegate onComplete = null)
    {
        List<string> keyList = new List<string>();
        keyList.Add(PrefString.PVP_GRADE);
        keyList.Add(PrefString.PVP_POINT);
        keyList.Add(PrefString.PVP_DATA);
        keyList.Add(PrefString.PVP_RECORD_ATTACK);
        keyList.Add(PrefString.PVP_RECORD_DEFENSE);

        GetNetworkData(keyList);
    }

    public override void SaveData(OnNetCompleteDelegate onComplete = null)
    {
        Dictionary<string, string> saveData = new Dictionary<string, string>();
        saveData.Add(PrefString.PVP_DATA, myPvpMatchData.pvpData.ToString());
        saveData.Add(PrefString.PVP_POINT, myPvpMatchData.pvpData.point.ToString());
        SimpleJSON.JSONArray attackRecordArray = ToJsonFightRecord( ref myPvpMatchData.attackRecord );
        saveData.Add(PrefString.PVP_RECORD_ATTACK, attackRecordArray.ToString());
        // PVP_ENABLE is written as "1" only once there is at least one attack record; this method
        // never clears it.
        if (myPvpMatchData.attackRecord.Count > 0)
        {
            saveData.Add(PrefString.PVP_ENABLE, "1");
        }
        saveData.Add(PrefString.PVP_GRADE, myPvpMatchData.pvpData.grade.ToString());

        SetNetworkData(saveData);
    }

    /// <summary>
    /// Saves only the PvP data string and the grade, and stores the callback in onCompleteSave
    /// before sending.
    /// </summary>
    public void SaveData_PvpData(OnNetCompleteDelegate onComplete = null)
    {
        onCompleteSave = onComplete;
        Dictionary<string, string> saveData = new Dictionary<string, string>();
        saveData.Add(PrefString.PVP_DATA, myPvpMatchData.pvpData.ToString());
        saveData.Add(PrefString.PVP_GRADE, myPvpMatchData.pvpData.grade.ToString());

        SetNetworkData(saveData);
    }

    public void SaveData_PvpPoint()
    {
        Dictionary<string, string> saveData = new Dictionary<string, string>();
        saveData.Add(PrefString.PVP_POINT, myPvpMatchData.pvpData.point.ToString());

        SetNetworkData(saveData);
    }

    public Dictionary<string, string> GetSaveData_DefenseRecord()
    {
        Dictionary<string, string> saveData = new Dictionary<string, string>();
        SimpleJSON.JSONArray defenseRecordArray = ToJsonFightRecord( ref defenseRecord );
        saveData.Add(PrefString.PVP_RECORD_DEFENSE, defenseRecordArray.ToString());

        return saveData;
	}

    public void SaveData_DefenseRecord()
    {
        SetNetworkData(GetSaveData_DefenseRecord());
    }

    /// <summary>
    /// Every key is optional. PVP_DATA is parsed first, so the separate PVP_GRADE and PVP_POINT
    /// keys then take precedence over the values inside it. A grade or point string that fails
    /// int.TryParse sets that value to 0.
    /// </summary>
    private void Parse(SimpleJson.JsonObject result)
    {
        string strValue = null;

        if (result.ContainsKey(PrefString.PVP_DATA)) { strValue = ZUtil.TryGetString(PrefString.PVP_DATA, result); }
        if (!string.IsNullOrEmpty(strValue))
        {
            myPvpMatchData.pvpData.Reset();
            myPvpMatchData.pvpData.Parse(strValue);
        }

        strValue = result.ContainsKey(PrefString.PVP_GRADE) ? ZUtil.TryGetString(PrefString.PVP_GRADE, result) : null;
        if (!string.IsNullOrEmpty(strValue))
        {
            int value = 0;
            int.TryParse(strValue, out value);
            if (value != myPvpMatchData.pvpData.grade)
            {
                myPvpMatchData.pvpData.grade = value;
            }
        }

        strValue = result.ContainsKey(PrefString.PVP_POINT) ? ZUtil.TryGetString(PrefString.PVP_POINT, result) : null;
        if (!string.IsNullOrEmpty(strValue))
        {
            int.TryParse(strValue, out myPvpMatchData.pvpData.point);
        }

        strValue = result.ContainsKey(PrefString.PVP_RECORD_ATTACK) ? ZUtil.TryGetString(PrefString.PVP_RECORD_ATTACK, result) : null;
        if (!string.IsNullOrEmpty(strValue))
        {
            // The attack list is cleared only when a saved value exists, so an absent key keeps
            // the current list.
            myPvpMatchData.attackRecord.Clear();
            FriendListController.ParseFightRecord(strValue, ref myPvpMatchData.attackRecord, false);
        }

        strValue = result.ContainsKey(PrefString.PVP_RECORD_DEFENSE) ? ZUtil.TryGetString(PrefString.PVP_RECORD_DEFENSE, result) : null;
        if (!string.IsNullOrEmpty(strValue))
        {
            ParsePvPDefense(strValue);
        }
    }

    private void ParsePvPDefense(string strData)
    {
        // Clears before the empty check, so empty or missing input leaves an empty defense list.
        defenseRecord.Clear();

        if (string.IsNullOrEmpty(strData))
        {
            return;
        }

        FriendListController.ParseFightRecord(strData, ref defenseRecord, true);
    }

    /// <summary>
    /// Only the JsonObject overload is supported; the string form asserts.
    /// </summary>
    protected override void Parse(string result)
    {
        ZDebug.Assert(false, "USE Parse(JsonObject)");
    }

    public override SimpleJSON.JSONClass ToJson()
    {
        return myPvpMatchData.pvpData.ToJson();
    }

    /// <summary>
    /// Serializes each record as one comma-joined string in the order fid, username, myHero, isWin,
    /// fightsec, fightDate, gotPrize. Parse reads these back through
    /// FriendListController.ParseFightRecord. isWin and gotPrize are written as "True" or "False",
    /// and fightDate uses DateTime's default ToString, which follows the current culture.
    /// </summary>
    public SimpleJSON.JSONArray ToJsonFightRecord( ref List<FightRecord> recordList )
    {
        StringBuilder sb = new StringBuilder();

        SimpleJSON.JSONArray fightRecordArray = new SimpleJSON.JSONArray();
        for( int i = 0; i < recordList.Count; ++i )
        {
        	FightRecord record = recordList[i];

            sb.Length = 0;
            // fuid
            sb.Append(record.fid);
            sb.Append(",");
            // username
            sb.Append(record.username);
            sb.Append(",");
            // myhero
            sb.Append(record.myHero);
            sb.Append(",");
            // isWin
            sb.Append(record.isWin);
            sb.Append(",");
            // fightsec
            sb.Append(record.fightsec);
            sb.Append(",");
            // fightDate
            sb.Append(record.fightDate);
            sb.Append(",");
            // gotPrize
            sb.Append(record.gotPrize);
            fightRecordArray.Add(sb.ToString());
        }
        return fightRecordArray;
    }

    /// <summary>
    /// Handles the deferred match and defense-record responses. Each flag is cleared before its
    /// handler runs, so each response is processed once.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (isGetMatchReceived)
        {
            isGetMatchReceived = false;
            OnComplete_GetMatchFinal(getMatchData);
        }

        if (isDefenseRecordReceived)
        {
            isDefenseRecordReceived = false;
            OnComplete_DefenseRecordFinal(defenseRecordValueData);
        }
    }
    #endregion
}

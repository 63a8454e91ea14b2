/*
 * Keeps the player's friend dictionary, four friend lists (my friends, requests, recommendations,
 * search results) and the data of a visited player, all fetched through the network object. Each
 * load stores the caller's callback and starts a request. Its internal handler only saves the
 * result and raises a flag. On a later Update the flagged result is parsed into its list, and then
 * the caller's callback runs. Visit data uses the same deferred pattern with its own flag and
 * result field. Initialize must run before any load, because it builds the per-type lists and
 * wires the internal handlers.
 */
using System;
using System.Collections.Generic;

using SimpleJSON;
using SimpleJson;


public class FriendListController : MyDataController<UserInfo>
{

	/// <summary>
	/// Set by OnComplete_GetVisitData and cleared by Update before the final handler runs, so each
	/// response is handled once.
	/// </summary>
	protected bool			isReceived_GetVisitData = false;
	/// <summary>
	/// Last visit response, held until Update passes it to OnComplete_GetVisitDataFinal.
	/// </summary>
	protected JsonObject	resuld_GetVisitData;
	
	/// <summary>
	/// Friends keyed by uid. Parse and AddMyFriend fill it, and DelMyFriend removes from it. A
	/// repeated uid reaching Parse makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, UserInfo>			myFriendData			= new Dictionary<string, UserInfo>();
	
	/// <summary>
	/// One list per eFRIENDLIST value below MAX, indexed by that value and rebuilt in Initialize.
	/// GetFriendList never returns the MYFRIEND slot.
	/// </summary>
	private List<List<UserInfo>>					friendListList			= new List<List<UserInfo>>();
	
	/// <summary>
	/// Saving references and confirm the data loading
	/// </summary>
	private JsonObject[] completeResultList 						= new JsonObject[(int)eFRIENDLIST.MAX];
	/// <summary>
	/// Caller callbacks per list type. Update clears each one before invoking it.
	/// </summary>
	private Action<JsonObject>[] completeCallbackFinalList			= new Action<JsonObject>[(int)eFRIENDLIST.MAX];
	/// <summary>
	/// Internal handlers handed to the network calls, wired in Initialize. Slots without a handler
	/// stay null.
	/// </summary>
	private Action<JsonObject>[] completeCallbackList				= new Action<JsonObject>[(int)eFRIENDLIST.MAX];
	/// <summary>
	/// Raised by the OnData_* handlers and lowered by Update, marking a result that is waiting to
	/// be finalized.
	/// </summary>
	private bool[] isCompleteCallReady 								= new bool[(int)eFRIENDLIST.MAX];
	
	private FriendData				visitData				= new FriendData();
	
	private OnCompelteDelegate		onComplete_GetVisitData;
	
	
	public FriendListController()
	{
	}
	
	/// <summary>
	/// The inner lists are cleared before the outer list is dropped, so any list a caller still
	/// holds from GetFriendList also ends up empty.
	/// </summary>
	public override void Initialize(ZNetData newNetData)
	{
		isReady = false;
		
		myFriendData.Clear();
		for(int i=0; i<friendListList.Count; ++i)
		{
			if((friendListList[i] != null))
			{
				friendListList[i].Clear();
			}
		}
		friendListList.Clear();
		
		for(int i=0; i<(int)eFRIENDLIST.MAX; ++i)
		{
			List<UserInfo> tempList = new List<UserInfo>();
			friendListList.Add(tempList);
			
			completeCallbackFinalList[i]	= null;
			completeCallbackList[i]			= null;
			completeResultList[i]			= null;
			isCompleteCallReady[i]			= false;
		}
		
		completeCallbackList[(int)eFRIENDLIST.MYFRIEND]			= OnData_MYFRIEND;
		completeCallbackList[(int)eFRIENDLIST.REQUEST]			= OnData_REQUEST;
		completeCallbackList[(int)eFRIENDLIST.RECOMMEND]		= OnData_RECOMMEND;
		completeCallbackList[(int)eFRIENDLIST.SEARCH]			= OnData_SEARCH;
		
		// Assigned before the base call, so anything the base Initialize reads from strPrefKey
		// already holds the friend-list key.
		strPrefKey = PrefString.FRIEND_LIST;
		
		base.Initialize(newNetData);
	}
	
	/// <summary>
	/// Requests only the FRIEND_LIST key. onCompleteLoad is kept for whatever handles the
	/// GetNetworkData response.
	/// </summary>
	override public void LoadData(OnNetCompleteDelegate onComplete = null)
	{
		onCompleteLoad = onComplete;
		
		List<String> strKeyList = new List<String>();
		strKeyList.Add( PrefString.FRIEND_LIST );
		GetNetworkData( strKeyList );
	}
	
	/// <summary>
	/// Writes nothing. If a callback is given, it reports SUCCESS at once.
	/// </summary>
	override public void SaveData(OnNetCompleteDelegate onComplete = null)
	{
		onCompleteSave = onComplete;
		
		// Do nothing
		if( onCompleteSave != null )
		{
			onCompleteSave.Invoke(eNETCODE.SUCCESS);
		}
	}
	
	/// <summary>
	/// Rebuilds myFriendData from the stored text. For empty input the dictionary is left empty.
	/// </summary>
	protected override void Parse(string strData)
	{
		myFriendData.Clear();
		if( string.IsNullOrEmpty(strData) )
		{
			return;;
		}
		
		JSONNode jsonRoot = JSON.Parse(strData);
		JSONNode jsonArrayUserInfo = jsonRoot[StaticString.STR_DATA_ROOT];
		
		for(int i=0; i<jsonArrayUserInfo.Count; ++i)
		{
			UserInfo tmpData = new UserInfo();
			ParseUserInfo(jsonArrayUserInfo[i].ToString(), ref tmpData);
			
			// A user whose uid equals the username counts as having no name and is skipped. For
			// example, uid "a1" with username "a1" is not added.
			if(tmpData.uid.CompareTo( tmpData.username ) != 0)
			{
				myFriendData.Add(tmpData.uid, tmpData);
			}
		}
	}
	
	public override JSONClass ToJson()
	{
		return ToJsonUserInfoList(ref myFriendData);
	}
	
	/// <summary>
	/// Output shape is {root: [{uid, username, myHero}]}, which Parse can read back. heartTime is
	/// not written. The dictionary is only enumerated, never changed.
	/// </summary>
	public JSONClass ToJsonUserInfoList(ref Dictionary<string, UserInfo> userInfoDic)
	{
		JSONClass jsonRoot = new JSONClass();
		JSONArray jsonArrayUserInfo = new JSONArray();
		
		foreach(KeyValuePair<string, UserInfo> userInfoData in userInfoDic)
		{
			UserInfo userInfo = userInfoData.Value;
			JSONClass jsonUserInfo = new JSONClass();
			jsonUserInfo[ StaticString.STR_USER_UID ]		= userInfo.uid;
			jsonUserInfo[ StaticString.STR_USER_USERNAME ]	= userInfo.username;
			jsonUserInfo[ PrefString.MY_HERO ]				= userInfo.myHero.ToString();
			jsonArrayUserInfo.Add(jsonUserInfo);
		}
		
		jsonRoot[StaticString.STR_DATA_ROOT] = jsonArrayUserInfo;
		return jsonRoot;
	}
	
	override public String ToString()
	{
		return base.ToString();
	}
	
	
	
	/// <summary>
	/// For MYFRIEND this builds a new list from myFriendData, so changes to the returned list do
	/// not touch the dictionary. The other types return the stored list itself.
	/// </summary>
	public List<UserInfo> GetFriendList(eFRIENDLIST listType)
	{
		if(eFRIENDLIST.MYFRIEND == listType)
		{
			return GetMyFriendList();
		}
		
		return friendListList[(int)listType];
	}
	
	/// <summary>
	/// Re-flagging to false discards a pending result that Update has not yet handled. A second
	/// call before the response arrives replaces the stored callback, so only the latest caller is
	/// notified.
	/// </summary>
	public void Load_MYFRIEND(Action<JsonObject> callback)
	{
		eFRIENDLIST listType = eFRIENDLIST.MYFRIEND;
		completeCallbackFinalList[(int)listType] = callback;
		isCompleteCallReady[(int)listType] = false;
		
		GetFriendList(listType).Clear();
		// The response lands in OnData_MYFRIEND and is finished in Update.
		myNetData.GetValue(PrefString.FRIEND_LIST, completeCallbackList[(int)listType]);
	}
	
	public void Load_REQUEST(Action<JsonObject> callback)
	{
		eFRIENDLIST listType = eFRIENDLIST.REQUEST;
		completeCallbackFinalList[(int)listType] = callback;
		isCompleteCallReady[(int)listType] = false;
		
		GetFriendList(listType).Clear();
		myNetData.GetValue(PrefString.FRIEND_REQ, completeCallbackList[(int)listType]);
	}
	
	public void FindRecommendFriend(Action<JsonObject> callback)
	{
		eFRIENDLIST listType = eFRIENDLIST.RECOMMEND;
		completeCallbackFinalList[(int)listType] = callback;
		isCompleteCallReady[(int)listType] = false;
		
		GetFriendList(listType).Clear();
		// The result comes back through OnData_RECOMMEND and later Update.
		myNetData.FindRecommendFriend(completeCallbackList[(int)listType]);
	}
	
	public void FindUsername(string strUsername, Action<JsonObject> callback)
	{
		eFRIENDLIST listType = eFRIENDLIST.SEARCH;
		completeCallbackFinalList[(int)listType] = callback;
		isCompleteCallReady[(int)listType] = false;
		
		GetFriendList(listType).Clear();
		// Searches on the username field, and the response is handled by OnData_SEARCH.
		myNetData.FindUsername(StaticString.STR_USER_USERNAME, strUsername, completeCallbackList[(int)listType]);
	}
	
	/// <summary>
	/// Same JSON shape as ToJsonUserInfoList, but built from the list for the given type, in list
	/// order.
	/// </summary>
	public string ToStringFriendList(eFRIENDLIST listType)
	{
		List<UserInfo> list = GetFriendList(listType);
		
		// Convert list to JSOM message
		JSONClass jsonRoot = new JSONClass();
		JSONArray jsonArrayUserInfo = new JSONArray();
		
		for(int i=0; i<list.Count; ++i)
		{
			UserInfo userInfo		= list[i];
			JSONClass jsonUserInfo	= new JSONClass();
			jsonUserInfo[ StaticString.STR_USER_UID ]		= userInfo.uid;
			jsonUserInfo[ StaticString.STR_USER_USERNAME ]	= userInfo.username;
			jsonUserInfo[ PrefString.MY_HERO ]				= userInfo.myHero.ToString();
			jsonArrayUserInfo.Add(jsonUserInfo);
		}
		
		jsonRoot[StaticString.STR_DATA_ROOT] = jsonArrayUserInfo;
		return jsonRoot.ToString();
	}
	
	/// <summary>
	/// Clears the target list first, so empty input leaves it empty.
	/// </summary>
	protected void ParseFriendList(eFRIENDLIST listType, string strData)
	{
		List<UserInfo> list = GetFriendList(listType);
		
		list.Clear();
		if( string.IsNullOrEmpty(strData) )
		{
			return;
		}
		
		JSONNode jsonRoot				= JSON.Parse(strData);
		JSONNode jsonObjDataRoot		= null;
		
		// Get array object
		if(listType == eFRIENDLIST.RECOMMEND || listType == eFRIENDLIST.SEARCH)
		{
			// Recommend and search responses are a bare array, while the other types wrap their
			// array under the data root key.
			jsonObjDataRoot	= jsonRoot;
		}
		else
		{
			jsonObjDataRoot	= jsonRoot[StaticString.STR_DATA_ROOT];
		}
		
		for(int i=0; i<jsonObjDataRoot.Count; ++i)
		{
			UserInfo tmpData = new UserInfo();
			ParseUserInfo(jsonObjDataRoot[i].ToString(), ref tmpData);
			
			switch(listType)
			{
				case eFRIENDLIST.MYFRIEND :
					// Nameless entries are kept but shown with the localized NO_NAME_USER text.
					if(tmpData.uid.CompareTo( tmpData.username ) == 0)
					{
						tmpData.username = Localization.Get("NO_NAME_USER");
					}
					list.Add(tmpData);
				break;
				
				case eFRIENDLIST.REQUEST :
					if(tmpData.uid.CompareTo( tmpData.username ) == 0)
					{
						tmpData.username = Localization.Get("NO_NAME_USER");
					}
					list.Add(tmpData);
				break;
				
				case eFRIENDLIST.RECOMMEND :
					// Recommendations drop nameless users and anyone already in myFriendData.
					if((tmpData.uid.CompareTo( tmpData.username ) != 0
						&& !IsMyFriend(tmpData) ))
					{
						list.Add(tmpData);
					}
				break;
				
				case eFRIENDLIST.SEARCH :
					// Search results drop nameless users. Existing friends stay listed but are
					// marked isRequested.
					if(tmpData.uid.CompareTo( tmpData.username ) != 0)
					{
						if(IsMyFriend(tmpData))
						{
							tmpData.isRequested = true;
						}
						list.Add(tmpData);
					}
				break;
				
				default:
					list.Add(tmpData);
				break;
			}
		}
	}
	
	
	
	public override void OnGetValError(JsonObject result)
	{
		UnityEngine.Debug.LogWarning("OnGetValError: if you see this, derive from base");
	}
	
	public override void OnSetValueComplete(JsonObject result)
	{
		UnityEngine.Debug.LogWarning("OnSetValueComplete: if you see this, derive from base");
	}
	
	public override void OnSetValError(JsonObject result)
	{
		UnityEngine.Debug.LogWarning("OnSetValError: if you see this, derive from base");
	}
	
	/// <summary>
	/// Returns a new list in the dictionary's enumeration order. Callers may change it freely.
	/// </summary>
	public List<UserInfo> GetMyFriendList()
	{
		List<UserInfo> list = new List<UserInfo>();
		
		foreach(KeyValuePair<string, UserInfo> friendData in myFriendData)
		{
			UserInfo userInfo = friendData.Value;
			list.Add(userInfo);
		}
		
		return list;
	}
	
	
	public void GetValueFriend(string strFID, string strKey)
	{
		// Call base class function
		myNetData.GetValueFriend(strFID, strKey,
								 OnGetValueCompleteFriend);
	}
	
	public void OnGetValueCompleteFriend(JsonObject result)
	{
		// Use in derived class if u need
	}
	
	/// <summary>
	/// An empty uid means no visit data has been parsed.
	/// </summary>
	public bool HasVisitData()
	{
		if( string.IsNullOrEmpty(visitData.userInfo.uid) )
		{
			return false;
		}
		
		return true;
	}
	
	public FriendData GetVisitData()
	{
		return visitData;
	}
	
	/// <summary>
	/// Calls the user data and generate pvp matching data
	/// </summary>
	/// <param name="strFID">User FID to visit</param>
	/// <param name="onComplete">On complete.</param>
	public void GetVisitData(string strFID, OnCompelteDelegate onComplete)
	{
		// Cleared first, so HasVisitData and GetVisitData() reflect only the new response once it
		// has been parsed.
		visitData.Reset();
		
		isReceived_GetVisitData			= false;
		onComplete_GetVisitData			= onComplete;
		
		myNetData.GetVisitData( strFID, OnComplete_GetVisitData );
	}
	
	/// <summary>
	/// Stores the result only. Parsing and the caller's callback are deferred to Update.
	/// </summary>
	public void OnComplete_GetVisitData(JsonObject result)
	{
		resuld_GetVisitData				= result;
		isReceived_GetVisitData			= true;
	}
	
	/// <summary>
	/// Only code 200 is parsed. On any other code the error is logged, the callback still runs, and
	/// visitData keeps whatever it held.
	/// </summary>
	public void OnComplete_GetVisitDataFinal(JsonObject result)
	{
		UnityEngine.Debug.LogWarning( "OnComplete_GetVisitDataFinal: " + result );
		
		int code = ZUtil.TryGetInt( "code", result );
		if(code == 200)
		{
			visitData.Reset();
			string strData = ZUtil.TryGetString( eNETDATA.GET_VISIT_DATA.ToString(), result );
			ParseVisitData(strData, ref visitData);
		}
		else
		{
			UnityEngine.Debug.LogError( "OnComplete_GetVisitDataFinal error " + result );
		}
		
		if( onComplete_GetVisitData != null ) 
		{
			onComplete_GetVisitData();
		}
		// Cleared after the call, so each request's callback runs at most once.
		onComplete_GetVisitData			= null;
	}
	
	/// <summary>
	/// Empty input leaves userInfo untouched. myHero changes only when the node is present and not
	/// the literal text "null". heartTime is read with STR_DATE_FORMAT, and ParseExact throws if
	/// the text does not match.
	/// </summary>
	public static void ParseUserInfo(string strData, ref UserInfo userInfo)
	{
		if( string.IsNullOrEmpty(strData) )
		{
			return;
		}
		
		// Disable split token strings. Use json parse
		JSONNode jsonData	= JSON.Parse(strData);
		userInfo.uid		= jsonData[StaticString.STR_USER_UID];
		userInfo.username	= jsonData[StaticString.STR_USER_USERNAME];
		
		// TempSection.... HeroTown VisitData does not receive "myHero", "heartTime" node.
		string strTempMyHero = jsonData[PrefString.MY_HERO];
		if(string.IsNullOrEmpty(strTempMyHero) == false && strTempMyHero.CompareTo("null") != 0)
		{
			userInfo.myHero = (eHEROPREFAB)ZUtil.ParseEnum<eHEROPREFAB>(strTempMyHero);
		}
		
		string strTime		= jsonData[StaticString.STR_DATA_TIME];
		if( !string.IsNullOrEmpty(strTime) )
		{
			userInfo.heartTime = DateTime.ParseExact(strTime, StaticString.STR_DATE_FORMAT, null);
		}
	}
	
	/// <summary>
	/// The same top-level object supplies both the user fields and the PvP sections.
	/// </summary>
	public static void ParseVisitData(string strData, ref FriendData matchData)
	{
		if( string.IsNullOrEmpty(strData) )
		{
			return;
		}
		
		JSONNode vistData = JSON.Parse(strData);
		
		// Parse UserInfo(uid, username, myHero)
		ParseUserInfo(strData, ref matchData.userInfo);
		
		// Parse PVP data(floor, gold, relic)
		matchData.pvpData.Parse( vistData[PrefString.PVP_DATA] );
		
		// Parse attack reord data
		string strDataPvpRecord = vistData[PrefString.PVP_RECORD_ATTACK];
		// isDefense is false, so attack records keep server order. Records are appended to
		// whatever attackRecord already holds.
		ParseFightRecord( strDataPvpRecord, ref matchData.attackRecord, false );
		
		// Parse defense setup index
		matchData.defenseSet = vistData[PrefString.PVP_DEFENSE_SET].AsInt;
		
		// Parse defense squad data(normal squad data)
		string strSquadData = vistData[PrefString.SQUAD_DATA];
		// The last argument picks squad parsing here and hero parsing in the next call.
		MySquadData.ParseData( strSquadData, ref matchData.squadList, false );
		
		// Parse defense hero data(hero squad data)
		string strHeroData = vistData[PrefString.HERO_DATA];
		MySquadData.ParseData( strHeroData, ref matchData.heroList, true );
		
		UnityEngine.Debug.LogWarning("squadList count: " + matchData.squadList.Count);
		UnityEngine.Debug.LogWarning("heroList count: " + matchData.heroList.Count);
	}
	
	/// <summary>
	/// Each array element is a comma-separated string whose fields are indexed by eNET_FIGHTRECORD.
	/// Records are appended without clearing recordList. isDefense reverses the whole list
	/// afterwards, including any entries it held before the call.
	/// </summary>
	public static void ParseFightRecord(string strData, ref List<FightRecord> recordList, bool isDefense = false)
	{
		if( string.IsNullOrEmpty(strData) || recordList == null )
		{
			return;
		}
		
		JSONNode jsonRecordList = JSON.Parse(strData);
		
		for(int i=0; i<jsonRecordList.Count; ++i)
		{
			string[] arrInfo = ZUtil.GetSplitString(jsonRecordList[i], ",");
			
			FightRecord data = new FightRecord();
			data.fid = arrInfo[(int)eNET_FIGHTRECORD.ID];
			
			try
			{
				// When the USERNAME slot holds "True" or "False", the record lacks a name. isWin
				// is read from the USERNAME slot, fightsec from MYHERO, the date from ISWIN and
				// gotPrize from FIGHTSEC.
				if(arrInfo[(int)eNET_FIGHTRECORD.USERNAME].CompareTo("True") == 0 || arrInfo[(int)eNET_FIGHTRECORD.USERNAME].CompareTo("False") == 0)
				{
					// This section is a getting matched-defense-record.
					// Cause some player do not have 3-record, server sends "0" data.
					// So, we can't parse the data. Need to redirect about the data
					data.username = "Warband " + (i+1).ToString();
					data.myHero = eHEROPREFAB.W_01_00;
					
					try
					{
						bool.TryParse(arrInfo[(int)eNET_FIGHTRECORD.USERNAME], out data.isWin);
					}
					catch
					{
						data.isWin = false;
					}
					
					try
					{
						int.TryParse(arrInfo[(int)eNET_FIGHTRECORD.MYHERO], out data.fightsec);
					}
					catch
					{
						data.fightsec = 0;
					}
					
					try
					{
						data.fightDate = DateTime.ParseExact(arrInfo[(int)eNET_FIGHTRECORD.ISWIN], StaticString.STR_DATE_FORMAT, null);
					}
					catch
					{
						// An unparsable date falls back to the current UTC time.
						data.fightDate = DateTime.UtcNow;
					}
					
					try
					{
						bool.TryParse(arrInfo[(int)eNET_FIGHTRECORD.FIGHTSEC], out data.gotPrize);
					}
					catch
					{
						data.gotPrize = false;
					}
				}
				else
				{
					// Cause all people do not have 3-match-record, try-catch all elements
					data.username = arrInfo[(int)eNET_FIGHTRECORD.USERNAME];
					
					data.myHero = (eHEROPREFAB)ZUtil.ParseEnum<eHEROPREFAB>(arrInfo[(int)eNET_FIGHTRECORD.MYHERO]);
					// Optional trailing fields are read only when the split produced enough parts.
					// Missing ones keep their defaults.
					if(arrInfo.Length > (int)eNET_FIGHTRECORD.MYHERO)
					{
						data.myHero = (eHEROPREFAB)ZUtil.ParseEnum<eHEROPREFAB>(arrInfo[(int)eNET_FIGHTRECORD.MYHERO]);
					}
					
					if(arrInfo.Length > (int)eNET_FIGHTRECORD.ISWIN)
					{
						bool.TryParse(arrInfo[(int)eNET_FIGHTRECORD.ISWIN], out data.isWin);
					}
					
					if(arrInfo.Length > (int)eNET_FIGHTRECORD.FIGHTSEC)
					{
						int.TryParse(arrInfo[(int)eNET_FIGHTRECORD.FIGHTSEC], out data.fightsec);
					}
					
					// A bad date is logged, and the default date is kept.
					try
					{
						if(arrInfo.Length > (int)eNET_FIGHTRECORD.FIGHTDATE)
						{
							data.fightDate = DateTime.ParseExact(arrInfo[(int)eNET_FIGHTRECORD.FIGHTDATE], StaticString.STR_DATE_FORMAT, null);
						}
					}
					catch
					{
						UnityEngine.Debug.LogWarning("eNET_FIGHTRECORD.FIGHTDATE error: ");
					}
					
					if(arrInfo.Length > (int)eNET_FIGHTRECORD.PRIZE)
					{
						bool.TryParse(arrInfo[(int)eNET_FIGHTRECORD.PRIZE], out data.gotPrize);
					}
				}
				
				recordList.Add(data);
			}
			catch
			{
				// The record is still added after an exception, so the list gets one entry per
				// element, possibly only partly filled.
				recordList.Add(data);
				UnityEngine.Debug.LogWarning("ParseFightRecord error: " + i + ":" + jsonRecordList[i].Value);
			}
		}
		
		if(isDefense)
		{
			recordList.Reverse();
		}
	}
	
	
	
	public bool IsMyFriend(UserInfo newFriendData)
	{
		if(myFriendData.ContainsKey(newFriendData.uid))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Stores a new UserInfo with uid, username and myHero only, so heartTime is not carried over.
	/// A uid already present is ignored.
	/// </summary>
	public void AddMyFriend(UserInfo newFriendData)
	{
		if(!IsMyFriend(newFriendData))
		{
			UserInfo userInfo = new UserInfo();
			userInfo.uid	= newFriendData.uid;
			userInfo.username= newFriendData.username;
			userInfo.myHero	= newFriendData.myHero;
			myFriendData.Add(userInfo.uid, userInfo);
		}
	}
	
	/// <summary>
	/// Removing an absent uid does nothing.
	/// </summary>
	public void DelMyFriend(UserInfo delFriendData)
	{
		if(IsMyFriend(delFriendData))
		{
			myFriendData.Remove(delFriendData.uid);
		}
	}
	
	
	
	/// <summary>
	/// Runs as the network callback. It only records the result and raises the flag, leaving
	/// parsing to Update.
	/// </summary>
	public void OnData_MYFRIEND(JsonObject result)
	{
		eFRIENDLIST listType = eFRIENDLIST.MYFRIEND;
		
		completeResultList[(int)listType]			= result;
		isCompleteCallReady[(int)listType]			= true;
	}
	
	public void OnData_REQUEST(JsonObject result)
	{
		eFRIENDLIST listType = eFRIENDLIST.REQUEST;
		
		completeResultList[(int)listType]			= result;
		isCompleteCallReady[(int)listType]			= true;
	}
	
	public void OnData_RECOMMEND(JsonObject result)
	{
		eFRIENDLIST listType = eFRIENDLIST.RECOMMEND;
		
		completeResultList[(int)listType]			= result;
		isCompleteCallReady[(int)listType]			= true;
	}
	
	public void OnData_SEARCH(JsonObject result)
	{
		eFRIENDLIST listType = eFRIENDLIST.SEARCH;
		
		completeResultList[(int)listType]			= result;
		isCompleteCallReady[(int)listType]			= true;
	}
	
	/// <summary>
	/// Each type reads its payload from a different result key. On success with an empty payload
	/// the list stays as the load call cleared it.
	/// </summary>
	private void OnDataFinalize(eFRIENDLIST listType, JsonObject result)
	{
		eNETCODE code = (eNETCODE)ZUtil.TryGetInt( "code", result );
		if(code == eNETCODE.SUCCESS)
		{
			string strData = null;
			switch(listType)
			{
				case eFRIENDLIST.MYFRIEND :
					strData = ZUtil.TryGetString( PrefString.FRIEND_LIST, result );
				break;
				case eFRIENDLIST.REQUEST :
					strData = ZUtil.TryGetString( PrefString.FRIEND_REQ, result );
				break;
				case eFRIENDLIST.RECOMMEND :
					strData = ZUtil.TryGetString( eNETDATA.FIND_RECOMMEND.ToString(), result );
				break;
				case eFRIENDLIST.SEARCH :
					strData = ZUtil.TryGetString( eNETDATA.FIND_USERNAME.ToString(), result );
				break;
				default:
				break;
			}
			
			if( !string.IsNullOrEmpty(strData) )
			{
				ParseFriendList(listType, strData);
			}
		}
		else
		{
			UnityEngine.Debug.LogError("OnDataFinalize error " + result);
		}
	}
	
	/// <summary>
	/// Visit data is handled first, then each list type in index order.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		if( isReceived_GetVisitData )
		{
			isReceived_GetVisitData		= false;
			OnComplete_GetVisitDataFinal( resuld_GetVisitData );
		}
		
		for(int i=0; i<(int)eFRIENDLIST.MAX; ++i)
		{
			if(isCompleteCallReady[i])
			{
				// Lowered before handling, so a result flagged during handling waits for the next
				// Update.
				isCompleteCallReady[i] = false;
				
				// Copy reference type
				Action<JsonObject> tmpCompleteCallBack	= completeCallbackFinalList[i];
				JsonObject			tmpResultData		= completeResultList[i];
				
				OnDataFinalize((eFRIENDLIST)i, tmpResultData);
				
				// Callback and result slots are emptied before the caller's callback runs, so a
				// callback that starts a new load of the same type keeps its new callback.
				completeCallbackFinalList[i]		= null;
				completeResultList[i]				= null;
				
				if(tmpCompleteCallBack != null)
				{
					tmpCompleteCallBack(tmpResultData);
				}
			}
		}
	}
}

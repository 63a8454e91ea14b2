/*
 * Sends data-handler requests and hands their JSON replies back to callers, and in standalone mode
 * it answers key/value reads and writes from local player prefs. Most request methods build a
 * string dictionary and pass it, with a route named after an eNETDATA value, to the base
 * RequestData. Some pass the caller's callback straight through. Others park it in a per-type slot
 * and send a fixed OnData_ handler instead. That handler stores the reply and raises a flag, and
 * Update later invokes the parked callback and clears the slot.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using SimpleJson;

public class ZNetData : ZNetHandler
{
	public DateTime  serverTime = ZUtil.GetDefaultDate();

	StringBuilder  strKeys   = new StringBuilder();
	StringBuilder  strValues = new StringBuilder();

	/// <summary>
	/// One slot per eNETDATA value, indexed by the enum's integer, so any type used with these
	/// arrays must have a value below 27. Each type holds at most one pending callback and result:
	/// issuing the same type again before Update delivers replaces the earlier callback.
	/// </summary>
	JsonObject[]                completeResultList       = new JsonObject[27];
	/// <summary>
	/// Caller callbacks waiting for Update to run them; filled by the request methods and cleared
	/// by Update just before invoking.
	/// </summary>
	Action<JsonObject>[]        completeCallbackFinalList = new Action<JsonObject>[27];
	/// <summary>
	/// The fixed OnData_ handler per type that is given to RequestData; entries stay null for types
	/// not registered in Initialize_RegisterCallback.
	/// </summary>
	Action<JsonObject>[]        completeCallbackList      = new Action<JsonObject>[27];
	/// <summary>
	/// Set true by an OnData_ handler once its result is stored, and reset by Update or by a new
	/// request of the same type.
	/// </summary>
	bool  [] isCompleteCallReady = new bool[27];

	//============================================================================//

	public static string STR_DB_USERNAME   = "username";
	public static string STR_DB_SQUADNAME = "squadname";

	/// <summary>
	/// Uses the unique-value path with the "username" key, so outside standalone the server
	/// receives key and value as separate fields on the SETUNIQUE route.
	/// </summary>
	public void SetUsername(string strName, Action<JsonObject> callback)
	{
		SetUniqueValue(STR_DB_USERNAME, strName, callback);
	}
	public void SetSquadname(string strName, Action<JsonObject> callback)
	{
		SetUniqueValue(STR_DB_SQUADNAME, strName, callback);
	}

	/// <summary>
	/// Deferred pattern: the caller's callback is parked and the registered OnData_WITHDRAW handler
	/// is sent instead, so the reply reaches the caller from Update rather than from the network
	/// callback.
	/// </summary>
	public void Withdraw( Action<JsonObject> callback )
	{
		eNETDATA       reqType = eNETDATA.WITHDRAW;
		string strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		RequestData(strRoute, completeCallbackList[(int)reqType], null);
	}

	/// <summary>
	/// Direct pattern: the callback goes to RequestData unchanged, so it runs wherever the network
	/// layer invokes it, not from Update.
	/// </summary>
	public void GetValueFriend(string strFID, string strKey, Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.GETVALUE_FRIEND.ToString();
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict[StaticString.STR_USER_FID] = strFID;
		msgDict["key"] = strKey;
		RequestData(strRoute, callback, msgDict);
	}

	public void GetVisitData(string strFID, Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.GET_VISIT_DATA.ToString();
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict[StaticString.STR_USER_FID] = strFID;
		RequestData(strRoute, callback, msgDict);
	}

	public void FindUsername(string strFindKey, string strFindValue, Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.FIND_USERNAME.ToString();
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		// The caller's own username is sent alongside the search key and value.
		msgDict[StaticString.STR_USER_USERNAME] = ZCV.m.myUserInfo.GetUsername();
		msgDict["fkey"] = strFindKey;
		msgDict["fvalue"] = strFindValue;
		RequestData(strRoute, callback, msgDict);
	}

	public void FindRecommendFriend(Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.FIND_RECOMMEND.ToString();
		RequestData(strRoute, callback, null);
	}

	/// <summary>
	/// Sends only the friend id; the reply comes back through OnData_FRIEND_REQ and Update.
	/// </summary>
	public void FriendRequest(string strFid, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.FRIEND_REQ;
		string strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"] = strFid;
		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	public void FriendAdd(UserInfo fUserInfo, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.FRIEND_ADD;
		string strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"] = fUserInfo.uid;
		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	public void FriendDel(UserInfo fUserInfo, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.FRIEND_DEL;
		string strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"] = fUserInfo.uid;
		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	/// <summary>
	/// Sends a heart to a friend as an item inbox message, with the cooldown passed for the server
	/// to apply.
	/// </summary>
	public void SendHeart(UserInfo fUserInfo, Action<JsonObject> callback)
	{
		eNETDATA             reqType = eNETDATA.FRIEND_HEART;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"] = fUserInfo.uid;
		// Cooldown and reward count both come from the play-info parser, so changing those
		// settings changes what is sent without touching this code.
		msgDict["cooltime"] = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartCooltime().ToString();

		// An InboxData is built only so its fields and reward serialisation can fill the message;
		// its senderInfo.uid is set but is not among the fields copied into msgDict.
		InboxData    fInboxData = new InboxData();
		fInboxData.inboxType                = eINBOX.ITEM;
		fInboxData.senderInfo.uid           = ZCV.m.zNetwork.GetUDID();
		fInboxData.reward.itemType          = eITEM.RUN;
		fInboxData.reward.count             = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartCount();
		fInboxData.strMessage = "MSG_HEART_RECEIVE";
		Debug.Log(fInboxData.strMessage);

		// The enum is sent as its integer value, and the reward as its own ToString form.
		msgDict["inboxType"]         = ((int)fInboxData.inboxType).ToString();
		msgDict["reward"]     = fInboxData.reward.ToString();
		msgDict["msg"]          = fInboxData.strMessage;
		msgDict["msgLong"]      = fInboxData.strMessageLong;

		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	public void GetPvpMatch(PvpData pvpData, Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.GET_PVP_MATCH.ToString();
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["grade"] = pvpData.grade.ToString();
		msgDict["point"] = pvpData.point.ToString();
		msgDict["lastWin"] = pvpData.lastWin.ToString();
		msgDict["lastResult"] = ((int)pvpData.lastResult).ToString();
		RequestData(strRoute, callback, msgDict);
	}

	public void AddPvpDefense(string strFid, FightRecord newRecord, Action<JsonObject> callback)
	{
		string strRoute = eNETDATA.ADD_PVP_DEFENSE.ToString();
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"] = strFid;
		msgDict["value"] = newRecord.ToString();
		RequestData(strRoute, callback, msgDict);
	}

	public void GetLeaderboard(int grade, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.GET_LEADERBOARD;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["grade"] = grade.ToString();

		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	/// <summary>
	/// Mails an inbox entry to strFid. Optional extra key/value pairs travel alongside it, and item
	/// rewards are applied locally as well.
	/// </summary>
	public void SendInbox(string strFid, InboxData newData, Dictionary<string, string> additionSaveData, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.SEND_INBOX;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"]          = strFid;
		msgDict["inboxType"]         = ((int)newData.inboxType).ToString();
		msgDict["reward"]     = newData.reward.ToString();
		msgDict["msg"]          = newData.strMessage;
		msgDict["msgLong"]      = newData.strMessageLong;
		msgDict["sUsername"]    = ZCV.m.myUserInfo.GetUsername();
		// Extra pairs are packed into one JSON object string under "key", the same shape
		// SetValueLocal parses, e.g. {a:1} becomes "key":"{\"a\":\"1\"}"; with no extra pairs
		// "key" is absent.
		if(additionSaveData != null && additionSaveData.Count > 0)
		{
			JsonObject json = new JsonObject();
			foreach (KeyValuePair<string, string> item in additionSaveData)
			{
				json.Add(item.Key, item.Value);
			}
			msgDict["key"] = json.ToString();
		}

		if (zNetwork.isStandAlone )
		{
			// In standalone the extra pairs are written to local prefs; without them SetValueLocal
			// finds no "key" and, with a null callback, returns silently.
			SetValueLocal(null, msgDict);
		}

		// Reward
		if(newData.inboxType == eINBOX.ITEM)
		{
			// The reward is applied here before the request is sent and regardless of the server's
			// reply.
			ZCV.m.rewardManager.RewardDirect(newData.reward, null);
		}

		RequestData(strRoute, completeCallbackList[(int)reqType], msgDict);
	}

	/// <summary>
	/// Removes the given mail from the player's own inbox, using the player's UDID as fid; the
	/// callback is passed through directly.
	/// </summary>
	public void RemoveInbox(string strMailNo, Dictionary<string, string> additionSaveData, Action<JsonObject> callback)
	{
		string         strRoute = eNETDATA.REMOVE_INBOX.ToString();

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["fid"]          = GetUDID();
		msgDict["mailNo"]       = strMailNo;

		if(additionSaveData != null && additionSaveData.Count > 0)
		{
			JsonObject json = new JsonObject();
			foreach (KeyValuePair<string, string> item in additionSaveData)
			{
				json.Add(item.Key, item.Value);
			}
			msgDict["key"] = json.ToString();
		}

		// Standalone mirrors SendInbox: extra pairs go to local prefs, yet the request is still
		// sent.
		if (zNetwork.isStandAlone)
			SetValueLocal(null, msgDict);
		RequestData(strRoute, callback, msgDict);
	}

	public void GetInboxCount(Action<JsonObject> callback )
	{
		eNETDATA       reqType = eNETDATA.INBOX_COUNT;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;

		RequestData(strRoute, completeCallbackList[(int)reqType], null);
	}

	/// <summary>
	/// Rare-type requests send the eSERVERRARE value as an integer string under "raretype".
	/// </summary>
	public void GetServerRareCount(eSERVERRARE rareType, Action<JsonObject> callback )
	{
		eNETDATA       reqType = eNETDATA.GET_RARE_COUNT;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> keyValueObj = new Dictionary<string, string>();
		keyValueObj.Add("raretype" , ((int)rareType).ToString());
		RequestData(strRoute, completeCallbackList[(int)reqType], keyValueObj);
	}

	public void GetServerRare(eSERVERRARE rareType, Action<JsonObject> callback )
	{
		eNETDATA       reqType = eNETDATA.GET_RARE;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> keyValueObj = new Dictionary<string, string>();
		keyValueObj.Add("raretype" , ((int)rareType).ToString());
		RequestData(strRoute, completeCallbackList[(int)reqType], keyValueObj);
	}

	/// <summary>
	/// Asks the server for its time, reporting a fixed "AOS" os string, the game version and the
	/// system language.
	/// </summary>
	public void GetTime(Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.GETTIME;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> keyValueObj = new Dictionary<string, string>();
		keyValueObj.Add("os" , "AOS");
		keyValueObj.Add("version" , GameInfo.GameVersion);
		keyValueObj.Add("lang" , Application.systemLanguage.ToString());

		if (zNetwork.isStandAlone )
		{
			// Standalone answers at once with a synthesized code-200 reply stamped with current
			// UTC and sends nothing. The flag stays false, so Update never runs the parked
			// callback; the caller's callback is called directly instead.
			if (callback != null)
			{
				JsonObject result = new JsonObject();
				result["code"] = 200;
				result["route"] = strRoute;
				result["time"] = ZUtil.GetTimeString(DateTime.UtcNow, false);
				callback(result);
			}
		}
		else
		{
			RequestData(strRoute, completeCallbackList[(int)reqType], keyValueObj);
		}
	}

	public void GetLinkInfo(Action<JsonObject> callback)
	{
		eNETDATA             reqType = eNETDATA.LINK_INFO;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		// Link requests identify the player by the origin UDID instead of the current UDID.
		RequestData(strRoute, completeCallbackList[(int)reqType], null, true);
	}

	public void SetLinkDevice(string strSocialID, bool isSetLink, Action<JsonObject> callback)
	{
		eNETDATA       reqType = eNETDATA.LINK_DEVICE;
		string         strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;
		Dictionary<string, string> keyValueObj = new Dictionary<string, string>();
		keyValueObj.Add("socialid" , strSocialID);
		keyValueObj.Add("setLink" , isSetLink.ToString());
		RequestData(strRoute, completeCallbackList[(int)reqType], keyValueObj, true);
	}

	/// <summary>
	/// Uses the current UDID and the direct pattern; with the default null callback the reply is
	/// ignored.
	/// </summary>
	public void DisconnectOtherLink( Action<JsonObject> callback = null)
	{
		eNETDATA       reqType = eNETDATA.LINK_DISCONNECT_OTHER;
		string         strRoute = reqType.ToString();
		RequestData(strRoute, callback, null, false);
	}

	/// <summary>
	/// Generic deferred request with no payload. The callback only comes back for types that have a
	/// registered OnData_ handler; for others RequestData receives null and the parked callback is
	/// never delivered.
	/// </summary>
	public void Request(eNETDATA reqType, Action<JsonObject> callback)
	{
		string strRoute = reqType.ToString();
		completeCallbackFinalList[(int)reqType] = callback;
		isCompleteCallReady      [(int)reqType] = false;

		RequestData(strRoute, completeCallbackList[(int)reqType], null);
	}

	//============================================================================//
	//============================================================================//
	//============================================================================//

	public override void Initialize(ZNetwork newZNetwork)
	{
		// isReady stays false while the base is initialised and handlers are registered, and
		// becomes true only at the end of Initialize_RegisterCallback.
		isReady 			= false;
		base.Initialize		(newZNetwork);
		// Routes become "data.dataHandler." plus the enum name, e.g. "data.dataHandler.GETTIME".
		strRouteHander		= ZNetHandler.STR_ROUTE_HANDER_DATA;
		Initialize_RegisterCallback	();
	}

	void Initialize_RegisterCallback()
	{
		// Clearing every slot drops any callbacks and results still pending from before.
		for (int i = 0; i < 27; ++i) {
			completeCallbackFinalList[i] = null;
			completeCallbackList     [i] = null;
			completeResultList       [i] = null;
			isCompleteCallReady      [i] = false;
		}

		// Only these thirteen types can use the deferred pattern; any other type's entry stays
		// null.
		completeCallbackList[(int)eNETDATA.GETTIME   				] = OnData_GETTIME;
		completeCallbackList[(int)eNETDATA.INBOX_COUNT   			] = OnData_INBOX_COUNT;
		completeCallbackList[(int)eNETDATA.GET_RARE_COUNT   		] = OnData_GET_RARE_COUNT;
		completeCallbackList[(int)eNETDATA.GET_RARE   				] = OnData_GET_RARE;
		completeCallbackList[(int)eNETDATA.FRIEND_REQ   			] = OnData_FRIEND_REQ;
		completeCallbackList[(int)eNETDATA.FRIEND_ADD   			] = OnData_FRIEND_ADD;
		completeCallbackList[(int)eNETDATA.FRIEND_DEL   			] = OnData_FRIEND_DEL;
		completeCallbackList[(int)eNETDATA.FRIEND_HEART   			] = OnData_FRIEND_HEART;
		completeCallbackList[(int)eNETDATA.SEND_INBOX   			] = OnData_SEND_INBOX;
		completeCallbackList[(int)eNETDATA.WITHDRAW   				] = OnData_WITHDRAW;
		completeCallbackList[(int)eNETDATA.GET_LEADERBOARD   			] = OnData_GET_LEADERBOARD;
		completeCallbackList[(int)eNETDATA.LINK_INFO   				] = OnData_LINK_INFO;
		completeCallbackList[(int)eNETDATA.LINK_DEVICE   				] = OnData_LINK_DEVICE;

		isReady = true;
	}

	//============================================================================//
	//============================================================================//
	//============================================================================//

	public void GetValue(string strKey, Action<JsonObject> callback, bool isLocal = false)
	{
		// Standalone always forces the local path, whatever the caller passed.
		if(zNetwork.isStandAlone)
		{
			isLocal = true;
		}

		// Wraps the single key into a list and delegates to the list overload.
		List<string> keyList = new List<string>();
		keyList.Add( strKey );

		GetValue(keyList, callback, isLocal);
	}

	public void SetValue(string strKey, string strValue, Action<JsonObject> callback, bool isLocal = false)
	{
		if(zNetwork.isStandAlone)
		{
			isLocal = true;
		}

		// Wraps the single pair into a dictionary and delegates to the dictionary overload.
		Dictionary<string, string > setList = new Dictionary<string, string>();
		setList.Add(strKey, strValue);

		SetValue(setList, callback, isLocal);
	}

	/// <summary>
	/// Writes a value that the server is asked to accept only if unique; locally it is stored
	/// without any uniqueness check.
	/// </summary>
	public void SetUniqueValue(string strKey, string strValue, Action<JsonObject> callback, bool isLocal = false)
	{
		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["key"] = strKey;
		msgDict["value"] = strValue;

		if(zNetwork.isStandAlone )
		{
			isLocal = true;
		}

		if(isLocal)
		{
			JsonObject jsonObj = new JsonObject();
			jsonObj.Add(strKey, strValue);
			// The local path replaces the plain key with a one-pair JSON object string, because
			// SetValueLocal expects "key" to hold a JSON object.
			msgDict["key"] = jsonObj.ToString();
			SetValueLocal(callback, msgDict);
		}
		else
		{
			// The remote path sends key and value as two separate fields.
			RequestData(eNETDATA.SETUNIQUE.ToString(), callback, msgDict);	
		}
	}

	public void GetValue(List<string> keyList, Action<JsonObject> callback, bool isLocal = false)
	{
		string strRoute = eNETDATA.GETVALUE.ToString();

		strValues.Length = 0;

		JsonArray jsonArr = new JsonArray();
		for(int i = 0; i < keyList.Count; ++i)
		{
			jsonArr.Add(keyList[i]);
		}

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		// Keys are sent as one JSON array string, e.g. ["gold","level"] becomes
		// "key":"[\"gold\",\"level\"]", which GetValueLocal parses back.
		msgDict["key"] = jsonArr.ToString();

		if(zNetwork.isStandAlone )
		{
			isLocal = true;
		}
		if(isLocal)
		{
			GetValueLocal(callback, msgDict);
		}
		else
		{
			RequestData(strRoute, callback, msgDict);	
		}
	}

	public void SetValue(Dictionary<string, string> reqDataList, Action<JsonObject> callback, bool isLocal = false)
	{
		string strRoute = eNETDATA.SETVALUE.ToString();

		// A null dictionary is logged and the callback is never called.
		if (reqDataList == null)
		{
			Debug.LogError("should not be reqDataList == null" );
			return;
		}

		// All pairs are packed into one JSON object string under "key", the same shape
		// SetValueLocal reads.
		JsonObject jsonObj = new JsonObject();
		foreach (KeyValuePair<string, string> item in reqDataList)
		{
			jsonObj.Add( item.Key, item.Value );
		}

		Dictionary<string, string> msgDict = new Dictionary<string, string>();
		msgDict["key"] = jsonObj.ToString();


		if(zNetwork.isStandAlone )
		{
			isLocal = true;
		}
		if(isLocal)
		{
			SetValueLocal(callback, msgDict);
		}
		else
		{
			RequestData(strRoute, callback, msgDict);
		}
	}

	/// <summary>
	/// Answers a read from player prefs in the reply shape used by this file's callers.
	/// </summary>
	void GetValueLocal(Action<JsonObject> callback, Dictionary<string, string> msgDict)
	{
		JsonObject result = new JsonObject();

		string strKeyList = msgDict["key"];
		// An empty key string yields only code 500 with no data.
		if( string.IsNullOrEmpty(strKeyList))
		{
			result.Add("code", 500);
		}
		else
		{
			result.Add("code", 200);
			// A successful local read carries code 200, the current UTC time string and one entry
			// per non-empty key. For keys ["gold","level"] the reply is {code:200, time,
			// gold:<pref>, level:<pref>}.
			result.Add(StaticString.STR_DATA_TIME, ZUtil.GetTimeString(DateTime.UtcNow, false));

			JsonArray keyArr = (SimpleJson.SimpleJson.DeserializeObject(strKeyList) as JsonArray);
			for(int i = 0; i < keyArr.Count; ++i)
			{
				string strKey = keyArr[i].ToString();
				if( !string.IsNullOrEmpty(strKey))
				{
					result.Add(strKey, ZPlayerPrefs.GetString(strKey));
				}
			}
		}

		if (callback != null)
			callback(result);
	}

	/// <summary>
	/// Applies a write to player prefs from the JSON object string stored under "key".
	/// </summary>
	void SetValueLocal(Action<JsonObject> callback, Dictionary<string, string> msgDict)
	{
		JsonObject result = new JsonObject();

		// Without "key" the reply is code 500, sent only when a callback exists; nothing is
		// written.
		if( !msgDict.ContainsKey("key") )
		{
			if (callback != null)
			{
				result.Add("code", 500);
				callback(result);
			}
			return;
		}
		result.Add("code", 200);

		string strKeyList = msgDict["key"];
		JsonObject keyObj = (SimpleJson.SimpleJson.DeserializeObject(strKeyList) as JsonObject);
		foreach (KeyValuePair<string, object> item in keyObj)
		{
			string strKey = item.Key;
			// Values that did not deserialise as strings are stored as null.
			string strValue = item.Value as string;
			if( !string.IsNullOrEmpty(strKey))
			{
				ZPlayerPrefs.SetString(strKey, strValue);
			}
		}

		if (callback != null)
			callback(result);
	}

	//============================================================================//
	//============================================================================//
	//============================================================================//

	public void OnData_GETTIME(JsonObject result )
	{
		// These handlers may run on a network thread, so each only stores the result and then
		// raises the flag; the caller's callback runs later in Update.
		eNETDATA       reqType = eNETDATA.GETTIME;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_INBOX_COUNT(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.INBOX_COUNT;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_GET_RARE_COUNT(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.GET_RARE_COUNT;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_GET_RARE(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.GET_RARE;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_FRIEND_REQ(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.FRIEND_REQ;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_FRIEND_ADD(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.FRIEND_ADD;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}
	public void OnData_FRIEND_DEL(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.FRIEND_DEL;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_FRIEND_HEART(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.FRIEND_HEART;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_SEND_INBOX(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.SEND_INBOX;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_WITHDRAW(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.WITHDRAW;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_GET_LEADERBOARD(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.GET_LEADERBOARD;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_LINK_INFO(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.LINK_INFO;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}

	public void OnData_LINK_DEVICE(JsonObject result )
	{
		eNETDATA       reqType = eNETDATA.LINK_DEVICE;
		completeResultList[(int)reqType] = result;
		isCompleteCallReady      [(int)reqType] = true;
	}
		//============================================================================//
	//============================================================================//
	//============================================================================//

	void Update()
	{
		// Multi Thread 에서 온 네트워크 결과에 의한 callback은 main thread 였다가 바뀔 수 있기 때문에 여기 Update 에서 호출함
		for (int i = 0; i < 27; ++i) {
			// Polled every frame so parked callbacks run on Unity's main thread.
			if (isCompleteCallReady [i] == true)
			{
				// The flag and both slots are cleared before invoking. A callback that issues the
				// same request again can then park a new callback without it being wiped
				// afterwards.
				isCompleteCallReady[i]   = false;
				Action<JsonObject> callback  = completeCallbackFinalList[i];
				JsonObject         result    = completeResultList[i];
				completeCallbackFinalList[i] = null;
				completeResultList[i]       = null;

				if (callback != null)
					callback(result);
			}
		}
	}
}

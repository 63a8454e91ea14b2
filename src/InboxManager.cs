/*
 * Models inbox mail as InboxData records and keeps the local list in InboxManager. An InboxData is
 * built from one JSON mail object and written back with ToJson. InboxManager.Parse fills its list
 * from the stored data root, while SendReward, SendInbox_Heart and RemoveItem build or drop mail
 * and pass the request to the network layer. Each request keeps its caller's delegate in a single
 * field, and the matching OnComplete handler reads the reply's "code" and passes it on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using SimpleJson;
using SimpleJSON;

public class InboxData : ZDataBase {
	public string		mailNo;
	public eINBOX		inboxType;
	public	UserInfo	senderInfo;
	public	InventoryData	reward;
	public	string		strMessage;
	public	string		strMessageLong;
	public	InboxData() { 
        senderInfo = new UserInfo();
		reward = new InventoryData();
		strMessage = null; 
		strMessageLong = null;
	}
	
	public	InboxData( string strData ) {
        senderInfo = new UserInfo();
        strMessage = null;
        strMessageLong = null;
		
		// The reward is read from the nested "reward" object only for ITEM mail. Other types get
		// an empty InventoryData.
		JSONNode jRoot = JSON.Parse( strData );
		mailNo                      = (string) jRoot[ "mailNo" ];
		inboxType					= (eINBOX) jRoot[ "inboxType" ].AsInt;
		senderInfo.uid				= (string) jRoot[ "sid" ];
		senderInfo.username         = (string) jRoot["username"];
		
		if ( inboxType == eINBOX.ITEM ) {
			reward					= new InventoryData( jRoot[ "reward" ].ToString() );
		} else {
			reward					= new InventoryData();
		}
		
		// The count goes through ZUtil.SetValue here, as counts do in the parsers.
		// InboxManager.ToJson passes it through ZUtil.GetValue before writing.
		reward.count = ZUtil.SetValue(reward.count);

		strMessage					= (string)jRoot[ "msg" ];

		// A heart-style message, matched by the exact key or by either fixed substring, is
		// replaced with the localized MSG_HEART_RECEIVE text formatted with the sender's username.
		if ( strMessage.CompareTo("MSG_HEART_RECEIVE") == 0 || strMessage.IndexOf("SENT you a Banner!") != -1 || strMessage.IndexOf("배너를 선물해왔습니다") != -1 ) 
		{
			strMessage = string.Format(Localization.Get("MSG_HEART_RECEIVE"), senderInfo.username);
		}	
		
		strMessageLong	            = (string) jRoot["msgLong"];
	}

	public override JSONClass ToJson() {
		JSONClass jRoot = base.ToJson();
		jRoot[ "mailNo" ]       = mailNo;
		jRoot[ "inboxType" ].AsInt = (int)inboxType;

		if ( string.IsNullOrEmpty( senderInfo.uid ) == false ) {
			jRoot[ "sid" ]      = senderInfo.uid;
		}

		if ( string.IsNullOrEmpty( senderInfo.username ) == false ) {
			jRoot[ "username" ] = senderInfo.username;
		}

		// The reward is serialized first, so the written JSON carries the count as it was. Only
		// afterwards is this object's reward count passed through ZUtil.GetValue.
		if ( inboxType == eINBOX.ITEM ) {
			jRoot[ "reward" ]	= reward.ToJson();
			reward.count = ZUtil.GetValue(reward.count);
		}

		if ( string.IsNullOrEmpty( strMessage ) == false ) {
			jRoot[ "msg" ] = strMessage;
		}

		if ( string.IsNullOrEmpty( strMessageLong ) == false ) {
			jRoot[ "msgLong" ] = strMessageLong;
		}

		return jRoot;
	}
}

public class InboxManager : MyDataController<InboxData> {
	/// <summary>
	/// Set to the list size after each Parse or RemoveItem, and replaced by the server's "count"
	/// when LoadCount succeeds.
	/// </summary>
	private	int		serverCount = 0;
	public	int		itemCount = 0;
	public	InboxData GetInbox( int index ) { if ( index < myDataList.Count ) { return myDataList[ index ]; } return null; }
	public	int		GetCount() { return myDataList.Count; }
	public	int		GetServerCount() { return serverCount; }
	public	void	SetServerCount( int newCount ) { serverCount = newCount; }
		
	public	void	SendReward( InventoryData reward, string strMsg, Dictionary<string, string> additionSaveData, OnNetCompleteDelegate onComplete ) {
		InboxData inboxData = new InboxData();
		inboxData.inboxType	= eINBOX.ITEM;
		// Sender and recipient are both this device's UDID, so the reward is mailed to the
		// player's own inbox.
		inboxData.senderInfo.uid = ZCV.m.zNetwork.GetUDID();
		inboxData.reward = reward;
		inboxData.strMessage = strMsg;
		SendInbox( ZCV.m.zNetwork.GetUDID(), inboxData, additionSaveData, onComplete );
	}

	public	void	SendInbox_Heart( string strFid, Dictionary<string, string> additionSaveData, OnNetCompleteDelegate onComplete ) {
		InboxData inboxData = new InboxData();
		inboxData.inboxType	= eINBOX.ITEM;
		inboxData.senderInfo.uid = ZCV.m.zNetwork.GetUDID();
		inboxData.reward.itemType = eITEM.RUN;
		// A heart is an ITEM mail carrying one RUN item, sent to the given friend id.
		inboxData.reward.count = 1;
		inboxData.strMessage = string.Format( Localization.Get( "MSG_HEART_RECEIVE" ), ZCV.m.myUserInfo.GetUsername() );
		SendInbox( strFid, inboxData, additionSaveData, onComplete );
	}

	public void	SendInbox(string strFid, InboxData inboxData, Dictionary<string,string> additionSaveData, OnNetCompleteDelegate onComplete )
	{
		// Only one send callback is kept. A second SendInbox before the first reply replaces it,
		// so only the later caller gets the result.
		onNetComplete_SendIbox = onComplete;
		myNetData.SendInbox( strFid, inboxData, additionSaveData, OnComplete_SendInbox);
	}
	
	OnNetCompleteDelegate			onNetComplete_RemoveInbox;
	public	void	RemoveInbox(InboxData inboxData, Dictionary<string,string> additionSaveData, OnNetCompleteDelegate onComplete)
	{
		RemoveInbox(inboxData.mailNo, additionSaveData, onComplete);
	}
	
	public	void	RemoveInbox(string mainNum, Dictionary<string,string> additionSaveData, OnNetCompleteDelegate onComplete)
	{
		onNetComplete_RemoveInbox = onComplete;
		myNetData.RemoveInbox(mainNum, additionSaveData, OnComplete_RemoveInbox);		
	}
	
	public	void	RemoveItem(InboxData inboxData, Dictionary<string,string> additionSaveData, OnNetCompleteDelegate onComplete)
	{
		// The entry is dropped locally and the counters updated before the server removal is
		// requested, so they change whatever that request later returns.
		myDataList.Remove(inboxData);
		serverCount = myDataList.Count;
		if( inboxData.inboxType == eINBOX.ITEM ) {
			itemCount--;
		}
		RemoveInbox(inboxData, additionSaveData, onComplete);
	}
	
	OnNetCompleteDelegate			onNetComplete_SendIbox;
	
	private	void	OnComplete_SendInbox( JsonObject result )
	{
		Debug.LogWarning("OnComplete_SendInbox: " + result );
		if ( onNetComplete_SendIbox != null ) {
			// A reply without "code" becomes -1 cast to eNETCODE.
			eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
			onNetComplete_SendIbox( netCode );
		}	
	}

	private	void	OnComplete_RemoveInbox( JsonObject result )
	{
		Debug.LogWarning("OnComplete_RemoveInbox: " + result );
		if ( onNetComplete_RemoveInbox != null ) {
			eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
			onNetComplete_RemoveInbox( netCode );
		}	
	}

	public	void	LoadCount(System.Action<JsonObject> callback = null) {
		ZCV.m.zNetwork.zNetData.GetInboxCount(delegate(JsonObject result) {
			eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
			if ( netCode == eNETCODE.SUCCESS ) {	
				// On success the server count replaces serverCount, falling back to the local list
				// size when "count" is absent. Any other code leaves it unchanged.
				serverCount = ZUtil.TryGetInt( "count", result, myDataList.Count );
			}
		});
	}
	
	public	InboxManager() : base() {}

	public	override	void	 Initialize( ZNetData newNetData ) {
		// Sets up the list, storage key and network object here instead of calling
		// base.Initialize, then marks the manager ready and requests the stored inbox.
		myDataList = new List<InboxData>();
		strPrefKey = PrefString.INBOX_DATA;
		myNetData = newNetData;
		isReady = true;
		LoadData( null );
	}

	protected override	void	Parse( string strData ) {
		myDataList.Clear();
		itemCount = 0;

		JSONNode jRoot = JSON.Parse( strData );
		JSONNode jDataRoot = jRoot[ StaticString.STR_DATA_ROOT ];
		for ( int i = 0; i < jDataRoot.Count; i++ ) {
			InboxData newInbox = new InboxData( jDataRoot[ i ].ToString() );
			if( newInbox.senderInfo.username.CompareTo(ZCV.m.myUserInfo.GetUsername()) == 0 ) {
				newInbox.senderInfo.username = "Admin";
			}
			myDataList.Add( newInbox );
			if( newInbox.inboxType == eINBOX.ITEM ) {
				itemCount++;
			}
		}

		// Reversal happens after itemCount is tallied, on every load that is not standalone.
		if( ZCV.m.zNetwork.isStandAlone == false ) {
			myDataList.Reverse();	
		}		
		serverCount = myDataList.Count;
	}
	
	public override JSONClass ToJson() {
		JSONClass jRoot = new JSONClass();
		JSONArray jDataRoot = new JSONArray();
		for ( int i = 0; i < myDataList.Count; i++ ) {
			// Each entry is copied into a fresh InboxData with its own reward, so the
			// ZUtil.GetValue step in InboxData.ToJson acts on the copy, not the stored mail.
			InboxData jChild = new InboxData();
			jChild.mailNo       = myDataList[i].mailNo;
			jChild.inboxType    = myDataList[i].inboxType;
			jChild.strMessage	= myDataList[i].strMessage;
			jChild.strMessageLong = myDataList[i].strMessageLong;
			jChild.senderInfo	= myDataList[i].senderInfo;
			
			if( jChild.inboxType == eINBOX.ITEM ) {
				jChild.reward		= new InventoryData();
				jChild.reward.itemType	= myDataList[i].reward.itemType;
				jChild.reward.subType	= myDataList[i].reward.subType;
				jChild.reward.count = ZUtil.GetValue(myDataList[i].reward.count);
			}
			
			JSONClass jsonData = jChild.ToJson();
			jDataRoot.Add( jsonData );
		}

		jRoot[ StaticString.STR_DATA_ROOT ] = jDataRoot;
		return jRoot;


	}
	
	public override	string	ToString()
	{
		JSONClass jsonClass = ToJson();
		string strData = jsonClass.ToString();
		return strData;	
	}

}

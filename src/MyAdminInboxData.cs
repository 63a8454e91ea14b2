/*
 * Delivers admin notices and item gifts to the player's own inbox once each, and remembers which
 * ones were delivered. The stored list of AdminInboxData ids is loaded first. Then
 * CheckInboxNotice, CheckInboxItem and FinalCheck run in that order as coroutines; the first two
 * fetch entries from the admin data manager and send those not yet expired or processed.
 * _totalCount grows by each fetched batch and _processedCount by each finished entry. FinalCheck
 * saves the id list only once every entry is counted and at least one send succeeded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using SimpleJson;
using SimpleJSON;

public class AdminInboxData : ZDataBase {
	public string				id;
	public DateTime				expire;
	
	public AdminInboxData() {}
	
	public AdminInboxData( JSONNode jsonData ) {
		// A missing or badly formatted field is logged and leaves the remaining fields at their
		// defaults.
		try {
			id 						= (string)( jsonData["id"] );
			expire 					= DateTime.ParseExact( (string)(jsonData["expire"]), StaticString.STR_DATE_FORMAT_YYYYMMDD, null );	
		} catch {
			Debug.LogError("AdminInboxData Parse Error");
		}
	}
	
	public override JSONClass ToJson() {
		JSONClass jData = base.ToJson();
		
		jData[ "id" ] 						= id;
		jData[ "expire" ]					= ZUtil.GetTimeStringYYYYMMDD( expire );
		return jData;
	}
}

public class MyAdminInboxData : MyDataController<AdminInboxData> {
	private	bool	_hasProcessedData = false;
	private	int		_totalCount = 0;
	private	int		_processedCount = 0;
	
	public MyAdminInboxData () : base () {}
    
    public override	void	 Initialize( ZNetData newNetData ) {
		// Counters and list are reset before base.Initialize starts the load, so a re-initialized
		// controller begins a fresh check.
		isReady = false;
		_hasProcessedData = false;
		_totalCount = 0;
		_processedCount = 0;
        if( myDataList == null ) {
            myDataList = new List<AdminInboxData>();
        }
		myDataList.Clear();
		strPrefKey = "ADMIN_INBOX";
		base.Initialize( newNetData );
	}
	
	/// <summary>
	/// Replaces the base handler. Empty stored data goes straight to the notice check instead of a
	/// first-time save, and stored data reaches the check through Parse.
	/// </summary>
	public	override void	OnGetValueComplete( JsonObject result ) {
		Debug.Log( "OnGetValueComplete: " + strPrefKey + ": " + result );
		string strData = null;
		if ( result.ContainsKey(strPrefKey) ) {			
			strData = ZUtil.TryGetString( strPrefKey, result, null );
		}

		if ( string.IsNullOrEmpty( strData) ) {			
			StartCoroutine( CheckInboxNotice() );
		} else {
			Parse( strData );
		}
		isReady = true;	
	}
	
	protected override	void	Parse( string strData ) {
		myDataList.Clear();
			
		JSONNode jRoot = JSON.Parse( strData );
		JSONNode jDataRoot = jRoot[ StaticString.STR_DATA_ROOT ];
		for ( int i = 0; i < jDataRoot.Count; i++ ) {
			AdminInboxData newNotice = new AdminInboxData( jDataRoot[ i ] );		
			myDataList.Add( newNotice );				
		}
		StartCoroutine( CheckInboxNotice() );
	}

	public override JSONClass ToJson() {
		JSONClass jRoot = base.ToJson();
		JSONArray jDataRoot = new JSONArray();
		for ( int i = 0; i < myDataList.Count; i++ ) {
			AdminInboxData jChild = myDataList[i];							

			JSONClass jsonData = jChild.ToJson();
			jDataRoot.Add( jsonData );
		}

		jRoot[ StaticString.STR_DATA_ROOT ] = jDataRoot;
		return jRoot;
	}

	bool	IsProcessed( string strID  ) {
		for( int i = 0 ; i < myDataList.Count; i++  ) {
			if( strID.CompareTo( myDataList[i].id ) == 0 ) {
				return true;
			}							
		}
		return false;
	}

	void	AddProcessed( string strID, DateTime expire  ) {
		AdminInboxData inboxData = new AdminInboxData();
		inboxData.id = strID;
		inboxData.expire = expire;
		myDataList.Add( inboxData );		
	}

	IEnumerator	CheckInboxNotice() {
		// Waiting one frame lets OnGetValueComplete finish and set isReady before the request goes
		// out.
		yield return null;

		ZCV.m.adminDataManager.CheckNotice(delegate( JsonObject result ) {
			eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
			if( netCode == eNETCODE.SUCCESS ) {	
				string strAdminInbox = ZUtil.TryGetString( eNETADMIN.ADMINDATA.ToString(), result, null );
				if ( string.IsNullOrEmpty( strAdminInbox ) == false ) {
					JSONNode adminInboxArray = JSON.Parse( strAdminInbox );	
					// The total is raised by the whole batch before any entry is handled, so
					// FinalCheck cannot reach it while sends are still pending.
					_totalCount += adminInboxArray.Count;
					for ( int i = 0; i < adminInboxArray.Count; i++ ) {
						JSONNode jNode = adminInboxArray[i];
						PorcessOneAdminInbox( jNode );
						Debug.LogWarning( "noticeArray: " + adminInboxArray[ i ].ToString() );
                    }
                }
			}	
			// The item check starts whatever the notice reply was, so a failed notice request does
			// not block items.
			StartCoroutine( CheckInboxItem() );
		});
	}

	IEnumerator	CheckInboxItem() {
		yield return null;

		ZCV.m.adminDataManager.CheckItem(delegate( JsonObject result ) {
			eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
			if( netCode == eNETCODE.SUCCESS ) {	
				string strAdminInbox = ZUtil.TryGetString( eNETADMIN.ADMINDATA.ToString(), result, null );
				if ( string.IsNullOrEmpty( strAdminInbox ) == false ) {
					JSONNode adminInboxArray = JSON.Parse( strAdminInbox );	
					_totalCount += adminInboxArray.Count;
					for ( int i = 0; i < adminInboxArray.Count; i++ ) {
						JSONNode jNode = adminInboxArray[i];
						PorcessOneAdminInbox( jNode );
						Debug.LogWarning( "noticeArray: " + adminInboxArray[ i ].ToString() );
                    }
                }
			}	

			StartCoroutine( FinalCheck() );
		});
	}
	
	IEnumerator	FinalCheck() {
		// Polls each frame until every fetched entry has been counted, including sends still
		// awaiting replies.
		while ( _processedCount < _totalCount ) {
			yield return null;
		}	
		
		Debug.LogWarning( _processedCount + "/" + _totalCount + " : " + _hasProcessedData );
		
		if( _hasProcessedData ) {
			SaveData( null );
		}
	}
	
	void	PorcessOneAdminInbox( JSONNode oneNotice ) {
		DateTime expire 	= DateTime.ParseExact( (string)(oneNotice["expire"]), StaticString.STR_DATE_FORMAT_YYYYMMDD, null );
		// Only entries whose expiry is later than the server time are sent. Expired and already
		// processed entries are counted at once.
		if( ZCV.m.timeController.GetServerTime() < expire ) {
			string noticeID = (string)(oneNotice["id"]);
			if( IsProcessed(noticeID) == false ) {							
				InboxData	newInbox = new InboxData();
				
				newInbox.inboxType	= (eINBOX)oneNotice["inboxType"].AsInt;
				newInbox.senderInfo.uid = myNetData.GetUDID();
				if( newInbox.inboxType == eINBOX.ITEM ) {					
					JSONNode jRewards = oneNotice["reward"];										
					newInbox.reward = new InventoryData(jRewards);
				}
				
				newInbox.strMessage = (string)oneNotice["msg"];				
				newInbox.strMessageLong = (string)oneNotice["msgLong"];				
								
				// The mail goes to this device's own UDID. The id is recorded only on a success
				// code, but the entry is counted either way.
				myNetData.SendInbox( myNetData.GetUDID(),  newInbox, null, delegate( JsonObject result ) {
					eNETCODE netCode = (eNETCODE)ZUtil.TryGetInt( "code", result, -1 );
					if( netCode == eNETCODE.SUCCESS ) {
						AddProcessed( noticeID, expire );
						_hasProcessedData = true;
						_processedCount += 1;
					} else {
						_processedCount += 1;	
					}
				});
			} else {
				_processedCount++;	
			}
		} else {
			_processedCount++;	
		}
	}
}

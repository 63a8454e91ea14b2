/*
 * Builds JSON log records for item use, game start, pause, resume and end, in-app purchase steps
 * and crashes, and sends each one through RequestData with a time stamp. Reply handlers (OnData_*)
 * only store the reply and raise a ready flag. Update then passes the stored reply to the caller's
 * callback on the next frame and clears the slot. General logs share one slot (result, final
 * callback, ready flag), while IAP logs have one slot per eLOGIAP value in three parallel arrays
 * indexed by (int)logType. Initialize must run first, since it wires the reply handlers that
 * SendLog and SendIAP pass on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ZNetLogger : ZNetHandler
{
	/// <summary>
	/// Reply to the latest general log, kept until Update hands it to completeLogCallbackFinal.
	/// </summary>
	private SimpleJson.JsonObject completeLogResult;
	/// <summary>
	/// Only one pending general-log callback is held, so a second SendLog before the first reply
	/// arrives replaces the first caller's callback.
	/// </summary>
	private Action<SimpleJson.JsonObject> completeLogCallbackFinal;

	/// <summary>
	/// One reply slot per eLOGIAP value, so a TRY and a PURCHASE can be pending at the same time,
	/// but two requests of the same type share a slot.
	/// </summary>
	private SimpleJson.JsonObject[]				completeResultList 			= new SimpleJson.JsonObject[3];
	private Action<SimpleJson.JsonObject>[]		completeCallbackFinalList 	= new Action<SimpleJson.JsonObject>[3];

	/// <summary>
	/// Per-type reply handlers passed to RequestData; they stay null until
	/// Initialize_RegisterCallback fills them.
	/// </summary>
	private Action<SimpleJson.JsonObject>[] 	completeCallbackList 	 	= new Action<SimpleJson.JsonObject>[3];

	private Action<SimpleJson.JsonObject> 		completeLogCallback; 

	/// <summary>
	/// Raised by OnData_TRY/PURCHASE/CONSUME and lowered by Update when it delivers the slot's
	/// result.
	/// </summary>
	private bool[]								isCompleteCallReady 		= new bool[3];
	private bool 								isCompleteLogCallReady 		= false;

	/// <summary>
	/// UseGold, UseRuby and UseRun differ only in itemType; each sends subType 0 with count set to
	/// addValue.
	/// </summary>
	public void UseGold( int addValue, int resultValue, Action<SimpleJson.JsonObject> callback = null )
	{
		InventoryData useData	= new InventoryData();
		useData.itemType 		= eITEM.GOLD;
		useData.subType 		= 0;
		useData.count 			= addValue;

		UseItem( useData, resultValue, callback );
	}

	public void UseRuby( int addValue, int resultValue, Action<SimpleJson.JsonObject> callback = null )
	{
		InventoryData useData 	= new InventoryData();
		useData.itemType 		= eITEM.RUBY;
		useData.subType 		= 0;
		useData.count 			= addValue;

		UseItem( useData, resultValue, callback );
	}

	public void UseRun( int addValue, int resultValue, Action<SimpleJson.JsonObject> callback = null )
	{
		InventoryData useData 	= new InventoryData();
		useData.itemType 		= eITEM.RUN;
		useData.subType 		= 0;
		useData.count 			= addValue;

		UseItem( useData, resultValue, callback );
	}

	public void UseItem( InventoryData useData, int resultValue, Action<SimpleJson.JsonObject> callback = null )
	{
		// The item's string form is parsed back into a JSON object so that its fields become log
		// keys; the cast requires useData.ToString() to produce JSON object text.
		SimpleJson.JsonObject logObject 	= ( SimpleJson.JsonObject )SimpleJson.SimpleJson.DeserializeObject( useData.ToString() );
		logObject[StaticString.STR_LOG_RESULT] 	= resultValue;

		SendLog( logObject, callback ); 
	}

	public void StartGame( Action<SimpleJson.JsonObject> callback = null )
	{
		SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
		// Each lifecycle log carries a single key whose value is the current time string.
		logObject[StaticString.STR_LOG_GAME_START] = ZUtil.GetTimeString();

		SendLog( logObject, callback );
	}

	public void PauseGame( Action<SimpleJson.JsonObject> callback = null )
	{
		SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
		logObject[StaticString.STR_LOG_GAME_PAUSE] = ZUtil.GetTimeString();

		SendLog( logObject, callback );
	}

	public void ResumeGame( Action<SimpleJson.JsonObject> callback = null )
	{
		SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
		logObject[StaticString.STR_LOG_GAME_RESUME] = ZUtil.GetTimeString();

		SendLog( logObject, callback );
	}

	public void EndGame( Action<SimpleJson.JsonObject> callback = null )
	{
		SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
		logObject[StaticString.STR_LOG_GAME_END] = ZUtil.GetTimeString();

		SendLog( logObject, callback );
	}

	public void LogIAP( eLOGIAP logType, bool isSuccess, string strProductID, string strMsg, Action<SimpleJson.JsonObject> callback = null )
	{
		SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
		logObject[StaticString.STR_LOG_PRODUCT] = strProductID;
		// Stored as "True" or "False" text; the message key is added only when strMsg is
		// non-empty.
		logObject[StaticString.STR_LOG_RESULT] = isSuccess.ToString();
		if ( !string.IsNullOrEmpty( strMsg ) ) {
			logObject[StaticString.STR_LOG_MESSAGE] = strMsg;
		}
		Debug.Log( "LogIAP: " + logObject.ToString() );

		SendIAP( logType, logObject, callback );
	}

	public void SendIAP( eLOGIAP logType, SimpleJson.JsonObject logObject, Action<SimpleJson.JsonObject> callback )
	{
		// The slot for this type is cleared before sending, so a result left from an earlier
		// request of the same type is not delivered to the new callback.
		completeResultList[(int)logType] = null;
		completeCallbackFinalList[(int)logType] = callback;
		isCompleteCallReady[(int)logType] 		= false;

		eNETDATA netDataType 	= eNETDATA.LOGIAP;
		string strLog 			= netDataType.ToString();
		Dictionary<string, string> dicReq = new Dictionary<string, string>();
		// The request holds the serialized log under the route name, plus a send-time stamp.
		dicReq[strLog] 		= logObject.ToString();
		dicReq[StaticString.STR_LOG_TIME] 		= ZUtil.GetTimeString();

		RequestData( strLog, completeCallbackList[(int)logType], dicReq );
	}

    public void LogCrash(string log, string callStack, Action<SimpleJson.JsonObject> callback)
    {
        SimpleJson.JsonObject logObject = new SimpleJson.JsonObject();
        logObject["Version"] = GameInfo.GameVersion;
        // The patch value is empty when no data version has been saved in PlayerPrefs.
        logObject["Patch"] = PlayerPrefs.GetString(FileUpdater.DATA_VERSION, string.Empty);
        logObject["Exception"] = log;
        logObject[StaticString.STR_LOG_CRASH] = callStack;

        Debug.Log("LogCrash: " + logObject.ToString());

        SendLog(logObject, callback);
    }

    public void SendLog( SimpleJson.JsonObject logObject, Action<SimpleJson.JsonObject> callback )
	{
		eNETDATA netDataType = eNETDATA.LOG;
		string strLog = netDataType.ToString();

		// The slot is reset before sending so a stale reply cannot reach the new callback.
		completeLogResult = null;
		completeLogCallbackFinal = callback;
		isCompleteLogCallReady = false;

		Dictionary<string, string> dicReq = new Dictionary<string, string>();
		dicReq[strLog] 			= logObject.ToString();
		dicReq[StaticString.STR_LOG_TIME] 		= ZUtil.GetTimeString();

        RequestData( strLog, completeLogCallback, dicReq );
	}

	#region MonoBehaviour functions

	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns; each sends
	/// a pause or resume log with no callback.
	/// </summary>
	void OnApplicationPause( bool pauseStatus )
	{
		if ( pauseStatus ) {
			PauseGame();
		}
		else {
			ResumeGame();
		}
	}

	void OnApplicationQuit()
	{
		EndGame();
	}

	#endregion


	#region Initialize
	
	//초기 세팅 
	public override void Initialize( ZNetwork newZNetwork )
	{
		// Base setup runs first, then callback wiring, which ends by raising isReady.
		base.Initialize( newZNetwork );

		Initialize_RegisterCallback();
	}

	// 데이터 받아오는 루틴 등록, 데이터 보낼 준비 
	private void Initialize_RegisterCallback()
	{
		// Clears every IAP slot, so any result or callback still pending from before is dropped.
		for ( int i = 0; i <3 ; ++i ) {
			completeCallbackFinalList[i] 	= null;
			completeCallbackList[i] 		= null;
			completeResultList[i] 			= null;
			isCompleteCallReady[i]			= false;
		}

		completeCallbackList[(int)eLOGIAP.TRY] 			= OnData_TRY;
		completeCallbackList[(int)eLOGIAP.PURCHASE] 	= OnData_PURCHASE;
		completeCallbackList[(int)eLOGIAP.CONSUME] 		= OnData_CONSUME;

		completeLogResult = null;
		completeLogCallbackFinal = null;
		completeLogCallback = OnData_LOG;

		isCompleteLogCallReady = false;

		// isReady is raised only after every reply handler has been assigned.
		isReady = true;
	}

	#endregion


	#region OnData_XXX

	/// <summary>
	/// Only records the reply; the caller's callback runs later from Update.
	/// </summary>
	private void OnData_LOG( SimpleJson.JsonObject result )
	{
		completeLogResult = result;
		isCompleteLogCallReady = true;
	}

	/// <summary>
	/// The three IAP handlers are identical except for the slot they fill.
	/// </summary>
	private void OnData_TRY( SimpleJson.JsonObject result )
	{
		eLOGIAP logType = eLOGIAP.TRY;
		completeResultList[(int)logType] = result;
		isCompleteCallReady[(int)logType] = true;
	}

	private void OnData_PURCHASE( SimpleJson.JsonObject result )
	{
		eLOGIAP logType = eLOGIAP.PURCHASE;
		completeResultList[(int)logType] = result;
		isCompleteCallReady[(int)logType] = true;
	}

	private void OnData_CONSUME( SimpleJson.JsonObject result )
	{
		eLOGIAP logType = eLOGIAP.CONSUME;
		completeResultList[(int)logType] = result;
		isCompleteCallReady[(int)logType] = true;
	}

	#endregion

	void Update()
	{
		// helps sync with process, not has to
		if ( isCompleteLogCallReady ) { 
			// The flag and slot are cleared before the callback runs, so a callback that calls
			// SendLog again sets up a new slot that this frame does not wipe.
			isCompleteLogCallReady = false;
			Action<SimpleJson.JsonObject> callbackComplete 			= completeLogCallbackFinal;
			SimpleJson.JsonObject completeLogResultTmp 		= completeLogResult;
			completeLogCallbackFinal 	= null;
			completeLogResult 			= null;

			if ( callbackComplete != null ) {
				callbackComplete( completeLogResultTmp );
			}
		}

		// helps sync with process, not has to
		for ( int i = 0 ; i < 3; ++i ) {
			// Each IAP type is handled the same way, so at most one callback per type fires per
			// frame.
			if ( isCompleteCallReady[i] ) { 
				isCompleteCallReady[i] = false;
				Action<SimpleJson.JsonObject> callbackComplete 			= completeCallbackFinalList[i];
				SimpleJson.JsonObject completeResultLogIAP 		= completeResultList[i];
				completeCallbackFinalList[i] 	= null;
				completeResultList[i] 			= null;

				if ( callbackComplete != null ) {
					callbackComplete( completeResultLogIAP );
				}
			}
		}
	}
}

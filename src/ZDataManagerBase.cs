/*
 * An abstract base for data managers that read and write keyed values through the ZNetData object
 * given to Initialize. Requests go out through GetNetworkData and SetNetworkData. Their replies
 * arrive in OnGetValueReceived or OnSetValueReceived, which only store the result and raise a
 * flag. Update picks up each flag on a later frame and routes the stored reply through
 * HandleNetworkdata to the subclass's complete or error handler. The handlers therefore run inside
 * Update rather than inside the network callback. When there is no ZNetData object, a request
 * calls the error handler at once with null.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using SimpleJSON;
using LitJson;
using SimpleJson;
using System.Collections.Generic;
using P31RestKit;

public abstract class ZDataManagerBase : MonoBehaviour
{
	protected OnNetCompleteDelegate onCompleteSave;
	protected OnNetCompleteDelegate onCompleteLoad;

    protected string strPrefKey = "BASE";
	
	protected DateTime dataTime;

	protected bool _isReady;
	public virtual bool isReady {
		get { return _isReady; }
		set { _isReady = value; }
	}

	protected ZNetData myNetData;

	public  DateTime GetDataTime() {
		return dataTime;
	}

    /// <summary>
    /// Sets isReady to false. Nothing in this class sets it back to true, so callers or subclasses
    /// must do that.
    /// </summary>
    public virtual void Initialize(ZNetData newNetData) {
        isReady = false;
        myNetData = newNetData;
    }

	public virtual void InitData() {
	}

	public virtual void SaveData(OnNetCompleteDelegate onComplete = null) {
	}
	
	public virtual void LoadData(OnNetCompleteDelegate onComplete = null) {
	}
	
	public virtual void FirsttimeLoad() {
	}

//////////////////////////////////////////////////////////////////////////
	protected bool isGetValueReceived;
	protected SimpleJson.JsonObject getValueData;

	protected bool isSetValueReceived;
	protected SimpleJson.JsonObject setValueData;

	/// <summary>
	/// Only stores the reply and sets a flag, and Update does the handling. A second reply that
	/// arrives before the next Update overwrites the first one.
	/// </summary>
	public virtual void OnGetValueReceived(SimpleJson.JsonObject result) {
		getValueData = result;
		isGetValueReceived = true;
	}

	public virtual void OnSetValueReceived(SimpleJson.JsonObject result) {
		setValueData = result;
		isSetValueReceived = true;
	}

	/// <summary>
	/// Get replies are handled before set replies in the same frame, and each flag is cleared only
	/// after its handler has returned.
	/// </summary>
	protected virtual void Update() {
		if(isGetValueReceived) {
			HandleNetworkdata(getValueData, OnGetValueComplete, OnGetValError);
			isGetValueReceived = false;
		}
		if(isSetValueReceived) {
			HandleNetworkdata(setValueData, OnSetValueComplete, OnSetValError);
			isSetValueReceived = false;
		}
	}

	public abstract void OnGetValueComplete(SimpleJson.JsonObject result);
	public abstract void OnGetValError(SimpleJson.JsonObject result);
	public abstract void OnSetValueComplete(SimpleJson.JsonObject result);
	public abstract void OnSetValError(SimpleJson.JsonObject result);

//////////////////////////////////////////////////////////////////////////
	public virtual void GetNetworkData(string strKey) {
		// When there is no network object, the error handler runs immediately with a null result
		// instead of going through Update.
		if(myNetData != null) {
			myNetData.GetValue(strKey, OnGetValueReceived);
		}
		else {
			OnGetValError(null);
		}
	}

	public virtual void SetNetworkData(string strKey, string strValue) {
		if(myNetData != null) {
			myNetData.SetValue(strKey, strValue, OnSetValueReceived);
		}
		else {
			OnSetValError(null);
		}
	}

	public virtual void GetNetworkData(List<string> keyList) {
		if(myNetData != null) {
			myNetData.GetValue(keyList, OnGetValueReceived);
		}
		else {
			OnGetValError(null);
		}
	}

	public virtual void SetNetworkData(Dictionary<string, string> reqDataList) {
		if(myNetData != null) {
			myNetData.SetValue(reqDataList, OnSetValueReceived);
		}
		else {
			OnSetValError(null);
		}
	}
	
//////////////////////////////////////////////////////////////////////////
	protected void HandleNetworkdata(JsonObject result, System.Action<JsonObject> onComplete, System.Action<JsonObject> onError) {
		// Only a code of exactly 200 counts as success. For example, 404 calls onError and 200
		// calls onComplete. When TryGetInt falls back to its default of 500, the error path is
		// taken.
		int httpStatusCode = ZUtil.TryGetInt("code", result, 500);
		if(httpStatusCode == 200) {
			if(onComplete != null) {
				onComplete(result);
			}
		}
		else if(onError != null) {
			onError(result);
		}
	}

    //------------------------------------------------------------//
	protected virtual void Parse(string strData) {		
    }
    
    //------------------------------------------------------------//
    public virtual JSONClass ToJson() {
        return new JSONClass();
    }
    
    //------------------------------------------------------------//
    public override string ToString() {
        return ToJson().ToString();
    }
}

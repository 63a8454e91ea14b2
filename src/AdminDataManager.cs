/*
 * Fetches admin settings from the server once through ZNetAdmin and exposes them as public flags.
 * Initialize resets state, requests ADMINDATA, and in the callback reads maintenance, review,
 * Facebook, version and block fields before setting isReady. IsVersionOK and IsBlockUser read what
 * that callback stored. CheckNotice and CheckItem pass raw inbox responses straight to the caller.
 */
using UnityEngine;
using SimpleJson;

public class AdminDataManager : MonoBehaviour
{
	private ZNetAdmin myNetAdmin;

	public bool isReady = false;
	public int blockStatus = 0;
	public bool isMaintenance = false;
	public string strMaintenanceMsg;
	public bool isMarketReviewEnable = false;
	public bool enableFacebook = false;
	private string _minVersion = string.Empty;
	private string _newVersion = string.Empty;

	/// <summary>
	/// Compares versions one dot-separated number at a time, and the first differing part decides.
	/// A missing current part counts as 0. For example, minimum 1.2.0 against current 1.1.9 returns
	/// false at the second part; equal versions return true.
	/// </summary>
	public bool IsVersionOK()
	{
		int[] minVer = ZUtil.GetSplitInt(_minVersion, @"\.");
		int[] curVer = ZUtil.GetSplitInt(GameInfo.GameVersion, @"\.");
		for (int i=0; i<minVer.Length; i++)
		{
			int cur = i < curVer.Length ? curVer[i] : 0;
			if (cur > minVer[i])
				return true;
			if (cur < minVer[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// Only the value 1 counts as blocked.
	/// </summary>
	public bool IsBlockUser()
	{
		if (blockStatus == 1)
			return true;
		return false;
	}

	/// <summary>
	/// enableFacebook, the maintenance message and the version strings keep their previous values.
	/// </summary>
	public void Reset()
	{
		this.isReady = false;
		this.isMaintenance = false;
		this.isMarketReviewEnable = false;
		this.blockStatus = 0;
	}

	public void Initialize(ZNetAdmin netAdmin)
	{
		myNetAdmin = netAdmin;

		Reset();

		myNetAdmin.GetAdminData(eNETADMIN.ADMINDATA, delegate(JsonObject result)
		{
			eNETCODE code = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
			// On a failure code isReady stays false and ZCV.NetDataError is called.
			if( code == eNETCODE.SUCCESS )
			{
				string jsonStr = ZUtil.TryGetString(eNETADMIN.ADMINDATA.ToString(), result);
				if( !string.IsNullOrEmpty(jsonStr) )
				{
					try
					{
						SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(jsonStr);
						// Any nonzero value turns maintenance on; the review and Facebook flags
						// below follow the same rule.
						if(N["maintanance"].AsInt == 0) isMaintenance = false;
						else isMaintenance = true;
						
						jsonStr = (string)N["maintananceMsg"];
						if (!string.IsNullOrEmpty(jsonStr))
						{
							strMaintenanceMsg = jsonStr;
						}
						
						int isReview = N["review_aos"].AsInt;
						int isFacebook = N["facebook_aos"].AsInt;
						if(isReview == 0) isMarketReviewEnable = false;
						else isMarketReviewEnable = true;
						if(isFacebook == 0) enableFacebook = false;
						else enableFacebook = true;

						jsonStr = (string)N["minVersion"];
						if (!string.IsNullOrEmpty(jsonStr))
						{
							_minVersion = jsonStr;
						}

						jsonStr = (string)N["newVersion"];
						if (!string.IsNullOrEmpty(jsonStr))
						{
							_newVersion = jsonStr;
						}
					}
					catch
					{
						Debug.LogError("Admin data parse error");
					}
				}
				
				jsonStr = ZUtil.TryGetString("block", result);
				if( !string.IsNullOrEmpty(jsonStr) )
				{
					try
					{
						// If the text is not a number, TryParse leaves blockStatus at 0.
						System.Int32.TryParse(jsonStr, out blockStatus);
					}
					catch
					{
						blockStatus = 0;
					}
				}
				
				this.isReady = true;
			}
			else
			{
				ZCV.NetDataError();
			}
		});
	}

	public void CheckNotice(System.Action<JsonObject> callback)
	{
		myNetAdmin.GetAdminData(eNETADMIN.INBOX_NOTICE, delegate(JsonObject result)
		{
			// A null callback still sends the request, and the result is dropped.
			if (callback != null)
			{
				callback(result);
			}
		});
	}

	public void CheckItem(System.Action<JsonObject> callback)
	{
		myNetAdmin.GetAdminData(eNETADMIN.INBOX_ITEM, delegate(JsonObject result)
		{
			if (callback != null)
			{
				callback(result);
			}
		});
	}
}

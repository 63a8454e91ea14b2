/*
 * Tracks whether this device is linked to another uid and which social id it uses, and syncs that
 * state with the server through ZNetData. LinkInfo round-trips through JSON with the keys
 * isLinked, linked_uid and socialid. MyLinkInfo requests it on Initialize and becomes ready only
 * when the reply arrives; a linked reply makes linked_uid the device UDID. SetSocialIDAndLink
 * sends a link request and restarts the game when the returned linked_uid differs from the current
 * UDID.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class LinkInfo : ZDataBase {
	public bool isLinked;
	public string linked_uid;
	public string socialID;

	public LinkInfo() {
		Reset();
	}

	public LinkInfo(string strData) {
		JSONNode jNode = JSON.Parse(strData);
		isLinked = jNode["isLinked"].AsBool;
		linked_uid = jNode["linked_uid"];
		socialID = jNode["socialid"];
	}

	public override JSONClass ToJson() {
		JSONClass jsonData = base.ToJson();

		// isLinked is written in every case, while empty ids are left out of the JSON.
		jsonData["isLinked"].AsBool = isLinked;

		if(!string.IsNullOrEmpty(linked_uid)) {
			jsonData["linked_uid"] = linked_uid;
		}

		if(!string.IsNullOrEmpty(socialID)) {
			jsonData["socialid"] = socialID;
		}

		return jsonData;
	}

	public void Reset() {
		isLinked = false;
		linked_uid = null;
		socialID = null;
	}
}

public class MyLinkInfo : MyDataController<LinkInfo> {
	private OnNetCompleteDelegate onCompleteDelegate_Link;

	private static string LINKED_UID = "linked_uid";
	private static string SOCIAL_ID = "socialid";

	public void Reset() {
		myOneData.Reset();
	}

	public void SetLinkInfo(LinkInfo newLinkInfo) {
		myOneData.isLinked = newLinkInfo.isLinked;
		myOneData.linked_uid = newLinkInfo.linked_uid;
		myOneData.socialID = newLinkInfo.socialID;
	}

	public LinkInfo GetLinkInfo() {
		return myOneData;
	}

	public override void Initialize(ZNetData newNetData) {
		strPrefKey = SOCIAL_ID;

		if(myOneData == null) myOneData = new LinkInfo();
		myOneData.Reset();

		myNetData = newNetData;
		
		// isReady stays false until OnGetValueComplete_LinkInfo runs, and SetSocialIDAndLink
		// checks it.
		LoadLinkInfo();
	}

	public void LoadLinkInfo() {
		myNetData.GetLinkInfo(OnGetValueComplete_LinkInfo);
	}

	void OnGetValueComplete_LinkInfo(SimpleJson.JsonObject result) {
		Debug.Log("OnGetValueComplete_LinkInfo");
		eNETCODE resultCode = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
		if(resultCode == eNETCODE.SUCCESS) {
			string linkInfo = ZUtil.TryGetString(eNETDATA.LINK_INFO.ToString(), result);

			if(!string.IsNullOrEmpty(linkInfo)) {
				myOneData = new LinkInfo(linkInfo);
				
				if(myOneData.isLinked && !string.IsNullOrEmpty(myOneData.linked_uid)) {
					myNetData.SetUDID(myOneData.linked_uid);
				}
			}
			// 현재 디바이스가 해당 계정으로 연결되었는지 여부를 체크한다.
			myNetData.DisconnectOtherLink();
		}

		isReady = true;
	}

	public void SetSocialID(string newSocialID) {
		myOneData.socialID = newSocialID;
	}

	public void SetSocialIDAndLink(string newSocialID, bool isSetLink, OnNetCompleteDelegate callback = null) {
		onCompleteDelegate_Link = callback;
		// Before the first load finishes, the request is dropped and the callback is not invoked.
		if(!isReady) return;
		
		myOneData.socialID = newSocialID;
		myNetData.SetLinkDevice(myOneData.socialID, isSetLink, (result)=> {
			eNETCODE resultCode = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
			if(onCompleteDelegate_Link != null) {
				onCompleteDelegate_Link.Invoke(resultCode);
			}
			onCompleteDelegate_Link = null;
			
			if(resultCode == eNETCODE.SUCCESS) {
				string strAttachList = ZUtil.TryGetString(eNETDATA.LINK_DEVICE.ToString(), result);
				if(!string.IsNullOrEmpty(strAttachList)) {
					LinkInfo newLinkInfo = new LinkInfo(strAttachList);
					// When the server reports a link to a uid other than this device's, the game
					// is restarted through ZCV; the new info is stored on both paths.
					if(!string.IsNullOrEmpty(newLinkInfo.linked_uid) && myNetData.GetUDID().CompareTo(newLinkInfo.linked_uid) != 0) {
						ZCV.PopupCloseDelegate_RestartGame(null, 0);
					}
					myOneData = newLinkInfo;
				}
			}
		});
	}
}

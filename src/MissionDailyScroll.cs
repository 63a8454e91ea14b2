/*
 * Shows every daily quest as a row in a UIGrid, plus the icons for the all-done rewards and a
 * collect-all button. Initialize hooks the button and starts a coroutine that waits for
 * ZCV.isReady before calling Reload. Collect-all walks the quests with collectIndex and requests
 * one reward at a time. Each reward callback only stores the result, and Update handles it on a
 * later frame, marks the row, and moves on to the next quest. After the last index, the daily data
 * is saved, and that save callback shows a toast and removes the loading overlay opened at the
 * click.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionDailyScroll : MonoBehaviour
{
	#region // Variable
	public static readonly string	STR_TITLE_FORMAT 	= "QUEST_DAILY_{0}";
	/// <summary>
	/// An NGUI colored format for "done / total". For example, 3 and 5 are shown as "3 / 5", with
	/// the 3 in one color and the rest in another.
	/// </summary>
	private static string STR_COMPLETE = "[ffaa00]{0}[-][885416] / {1}[-]";

	// ListView
	UIGrid			myGrid;
	UIScrollView	uiScrollView;
	
	// ListItem
	readonly string STR_PREFAB_ITEM = "prefab_menu/Mission_DailyItem";
	List<Mission_DailyItem> itemList = new List<Mission_DailyItem>();
	
	//전부 체크하기.
	public UIButton			btnCollectAll;
	public UISprite			spriteAllComplteRewardCollect;
	/// <summary>
	/// The daily quest being processed by collect-all. It is used both as a controller index and as
	/// an itemList index.
	/// </summary>
	int 					collectIndex;
	/// <summary>
	/// Set by the reward callback and read by Update, so the result is handled on the main loop,
	/// one frame later at most.
	/// </summary>
	private bool   isRewardCallbackReceived  = false;
	private eNETCODE rewardNetCode = eNETCODE.NONE;	
	public UILabel lblComplete;
	public UISprite[] spriteAllDoneRewards;
	public UILabel[] lbl_AllDoneRewards;
	public GameObject		allComplteRewardCollect;
	#endregion
	
	#region // 위치 초기화용
	public void Initialize() {		
		if(myGrid==null) {
			myGrid = GetComponentInChildren<UIGrid>();
		}
		if(uiScrollView==null) {
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}

		// The handler is removed before it is added, so calling Initialize more than once leaves a
		// single handler.
		UIEventListener.Get(btnCollectAll.gameObject).onClick -= OnButtonClick_CollectAll;
		UIEventListener.Get(btnCollectAll.gameObject).onClick += OnButtonClick_CollectAll;

		StartCoroutine(ZCVCheck());
	}

	IEnumerator ZCVCheck () {
		while (!ZCV.isReady)
			yield return null;
		Reload();
	}

	private void RemoveAll() {
		for(int i=0; i<itemList.Count; i++) {
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}

	private void SetCollectAllButton () {
		List <InventoryData> items = ZCV.m.questManager.dailyController.GetAllDoneReward();
		// spriteAllDoneRewards and lbl_AllDoneRewards need at least as many entries as there are
		// all-done rewards, or the loop throws IndexOutOfRange.
		for (int i = 0; i < items.Count; i++) {
			InventoryData allDoneReward = items[i];
			string itemKey = InventoryData.GetItemKey (allDoneReward);
			InventoryData allDoneRewardCopy = new InventoryData();
			allDoneRewardCopy.itemType  = allDoneReward.itemType;
			allDoneRewardCopy.subType   = allDoneReward.subType;
			allDoneRewardCopy.count	 = allDoneReward.count;
			// Currency rewards use fixed sprite keys. Other items keep the key from GetItemKey,
			// and an unknown key falls back to DummyIcon128x128.
			switch (allDoneReward.itemType) {
			case eITEM.GOLD:
				itemKey = "GOLD_01";
				break;
			case eITEM.RUBY:
				itemKey = "RUBY_02";
				break;
			case eITEM.RUN:
				itemKey = "RUN_01";
				break;
			case eITEM.VALOR:
				itemKey = "VALOR";
				break;
			}
			spriteAllDoneRewards [i].atlas = InventoryItem.GetAtlas (allDoneReward.itemType);
			if (spriteAllDoneRewards [i].atlas.GetSprite (itemKey) != null) {
				spriteAllDoneRewards [i].spriteName = itemKey;
			} else {
				spriteAllDoneRewards [i].spriteName = "DummyIcon128x128";
			}
			
			lbl_AllDoneRewards [i].text = ZUtil.GetValue (allDoneRewardCopy.count).ToString ();
		}
		UpdaetAllCollectButton();
	}
	
	public void UpdaetAllCollectButton() {
		btnCollectAll.gameObject.SetActive(true);
		// 정보버튼 활성화 여부에 따라버튼을 On Off 한다.
		if(ZCV.m.questManager.dailyController.GetCollectableCount() > 0) {
			btnCollectAll.isEnabled	= true;
		}
		else {
			btnCollectAll.isEnabled	= false;
		}
	}
	
	public void Reload() {
		RemoveAll();
		SetCollectAllButton();
		spriteAllComplteRewardCollect.gameObject.SetActive(ZCV.m.questManager.dailyController.IsAllDoneCollectable());
		allComplteRewardCollect.SetActive (ZCV.m.questManager.dailyController.GetAllDoneCollect ());
		
		
		lblComplete.text = string.Format (STR_COMPLETE, ZCV.m.questManager.dailyController.GetSuccessCount (),
		                                  ZCV.m.questManager.dailyController.Count);
		
		GameObject prefabObject = (GameObject)Resources.Load(STR_PREFAB_ITEM, typeof(GameObject));
		
		int questCount		= ZCV.m.questManager.dailyController.Count;
		// Rows are created in controller order, so itemList[i] matches daily quest i.
		// OnComplete_RewardFinal relies on this.
		for(int i=0; i<questCount; i++) {
			GameObject obj = NGUITools.AddChild(myGrid.gameObject, prefabObject);
			Mission_DailyItem newItem = obj.GetComponent<Mission_DailyItem>();
			newItem.myManager = this;
			
			if(newItem.gameObject.activeInHierarchy == false) {
				newItem.gameObject.SetActive(true);
			}
			newItem.SetItem(i, ZCV.m.questManager.dailyController.GetData(i));
			itemList.Add(newItem);
		}
		GridRepositon();
	}
	
	public void GridRepositon() {
		uiScrollView.gameObject.SetActive(false);
		uiScrollView.gameObject.SetActive(true);
		
		myGrid.Reposition();
		uiScrollView.ResetPosition();
		Debug.Log("UIGrid Reposition");
	}
	#endregion
	
	void OnButtonClick_CollectAll(GameObject senderObject) {
		Debug.Log("OnButtonClick_CollectAll");
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		MSing.m.popupManager.AddLoading();
		collectIndex	= 0;
		CollectAll_Start();
	}
	
	void CollectAll_Start() {
		Debug.Log("CollectAll_Start " + collectIndex);
		// Quests that are not collectable are skipped by calling this method again. For example,
		// with three quests where only index 1 is collectable, index 0 is skipped, a reward is
		// requested for 1, and the walk resumes at 2 from the callback. Index 2 is skipped, and at
		// index 3 the data is saved.
		if(collectIndex < ZCV.m.questManager.dailyController.Count) {
			Quest questObj	= ZCV.m.questManager.dailyController.GetData(collectIndex);
			InventoryData reward = new InventoryData();
			reward.itemType	= questObj.reward.itemType;
			reward.subType	= questObj.reward.subType;
			reward.count	= questObj.reward.count;
			reward.count	= ZUtil.GetValue (reward.count);
			
			if(questObj.IsCollectable() == true) {
				
				string questLocalizedKey	= Quest.GetLocalizedTitle_Daily(questObj.type);
				
				ZCV.m.rewardManager.Reward (reward, questLocalizedKey.ToString(), null,OnComplete_Reward);
			}
			else {
				collectIndex++;
				CollectAll_Start();
				
			}
		}
		else {
			// Once every index has been visited, the button state is refreshed and the daily data
			// is saved. The loading overlay stays up until the save callback.
			SetCollectAllButton();
			
			ZCV.m.questManager.dailyController.SaveData(OnComplete_SaveData);
		}
	}
	
	void OnComplete_RewardFinal(eNETCODE netCode) {
		Debug.Log ("OnComplete_RewardFinal: "+netCode);
		if(netCode == eNETCODE.SUCCESS) {
			// On success the row's collect marker is hidden and the quest is marked collected. On
			// failure the marker stays shown and the quest is left uncollected.
			itemList[collectIndex].SetCollect(false);
			ZCV.m.questManager.dailyController.SetCollect(collectIndex, true);
		}
		else {
			itemList[collectIndex].SetCollect(true);
		}
		itemList[collectIndex].SetComplete(ZCV.m.questManager.dailyController.GetData(collectIndex).IsComplete());
		collectIndex++;
		CollectAll_Start();
	}
	
	void OnComplete_Reward(eNETCODE netCode)
	{
		Debug.Log ("OnComplete_Reward: "+netCode);
		rewardNetCode = netCode;
		isRewardCallbackReceived = true;		
	}
	
	void Update() {
		if(isRewardCallbackReceived)
		{
			// The result is copied and the flags cleared before the call. OnComplete_RewardFinal
			// can request the next reward at once, and a callback from that request must set the
			// flag again without being erased.
			eNETCODE receivedNetCode = rewardNetCode;
			isRewardCallbackReceived = false;
			rewardNetCode = eNETCODE.NONE;
			OnComplete_RewardFinal(receivedNetCode);
		}
	}

	void OnComplete_SaveData(eNETCODE netCode) {
		Debug.Log ("OnComplete_SaveData: "+netCode);
		if(netCode == eNETCODE.SUCCESS) {
			MSing.m.popup_Toast.SetToast(Localization.Get ("MSG_QUEST_REWARD_DAILY"));
		}
		// The overlay is removed whether the save succeeded or not. Only a successful save shows
		// the toast.
		MSing.m.popupManager.RemoveLoading();
	}
}

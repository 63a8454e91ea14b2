/*
 * A single row in the daily quest list, created by MissionDailyScroll.Reload. Its index is the
 * daily quest's position in the daily controller. SetItem shows the quest's title, category icon,
 * reward, clamped progress and markers. Clicking a collectable row hides its marker, flags the
 * quest as collected and requests the reward with the serialized daily data attached. The reward
 * callback only stores the result, and Update then calls OnComplete_RewardFinal, which reverts on
 * failure, refreshes the manager's collect-all button, updates the stamp and removes the loading
 * overlay.
 */
using UnityEngine;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;



public class Mission_DailyItem : ZItem
{
	#region // public Resources.
	public UISprite		sprite_Quest;
	public UISprite		sprite_Item;
	public UISprite		sprite_Progress;
	public UIProgressBar 		progressBar;
	public UISprite		sprite_Collect;
	public UILabel		lbl_Value;
	public UILabel		lbl_Title;
	public UILabel		lbl_progress;
	
	public GameObject			completeObj;
	#endregion
	#region // private Resources.
	readonly	int 	progressMax_X	= 329;	// 게이지 바 최대 길이 X.	
	readonly	int 	progressMax_Y	= 14;	// 게이지 바 최대 길이 Y.
	private bool   isRewardCallbackReceived  = false;
	/// <summary>
	/// Stored by OnComplete_Reward until Update handles it.
	/// </summary>
	private eNETCODE rewardNetCode = eNETCODE.NONE;
	#endregion
	#region // Method.
	public void SetComplete(bool enable) {
		completeObj.gameObject.SetActive(enable);
	}
	
	public void SetCollect(bool enable) {
		sprite_Collect.gameObject.SetActive(enable);
	}
	
	
	private void SetProgress(float currentNumber) {
		if(currentNumber == 1){
			sprite_Progress.spriteName = "GaugeFull";
		}else{
			sprite_Progress.spriteName = "Gauge";
		}
		progressBar.value = currentNumber;
	}
	
	/// <summary>
	/// Assigned by MissionDailyScroll.Reload. When it is null, the collect-all button refresh is
	/// skipped.
	/// </summary>
	public MissionDailyScroll myManager = null;
	public void SetItem(int newIndex, Quest questData) {
		index						= newIndex;
		lbl_Title.text 				= Quest.GetLocalizedTitle_Daily(questData.type);
		sprite_Quest.spriteName = MissionLayer.STR_QUEST_SPRITE[(int)QuestParser.GetCategory(questData.type)];	
		string itemKey = InventoryData.GetItemKey(questData.reward);
		// Currency rewards replace the item key with fixed sprite names. A key missing from the
		// atlas shows DummyIcon128x128.
		switch(questData.reward.itemType) {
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
		
		sprite_Item.atlas = InventoryItem.GetAtlas(questData.reward.itemType);
		if(sprite_Item.atlas.GetSprite(itemKey) != null) {
			sprite_Item.spriteName = itemKey;
		}
		else {
			sprite_Item.spriteName = "DummyIcon128x128";
		}
		
		lbl_Value.text 				= ZUtil.GetValue (questData.reward.count).ToString ();
		
		int currentNumber = questData.achieve;
		int maxNumber     = questData.goal;
		// Progress text is capped at the goal. For example, 7 achieved against a goal of 5 reads
		// "5/5".
		if(currentNumber > maxNumber){
			currentNumber = maxNumber;			
		}
		
		StringBuilder tempSB = new StringBuilder();
		tempSB.Length	= 0;
		tempSB.Append(currentNumber);
		tempSB.Append("/");
		tempSB.Append(maxNumber);
		
		lbl_progress.text = tempSB.ToString();		
		
		// 달성도에 따라서 스프라이트 변경.
		SetProgress(questData.GetProgress());
		// 달성도에 따라서 버튼 표시.
		SetCollect(questData.IsCollectable());
		SetComplete(questData.IsComplete());
	}
	
	public override void OnButtonClick(GameObject senderObject) {
		Debug.Log(gameObject.name + " OnButtonClick: " + senderObject.name + ": "+index);
		
		// Checked by index, which must match the quest's position in dailyController.
		if(ZCV.m.questManager.dailyController.IsCollectable(index) == true) {
			MSing.m.popupManager.AddLoading();
			
			SetCollect(false);
			// Set before ToString, so the attached daily data already records this quest as
			// collected.
			ZCV.m.questManager.dailyController.SetCollect(index, true);
			
			Dictionary<string, string> mailAttach = new Dictionary<string, string>();
			mailAttach[PrefString.QUEST_DAILY_DATA] = ZCV.m.questManager.dailyController.ToString();
			string key = Localization.Get (lbl_Title.text);
			Debug.Log ("DATA : "+
			           		ZCV.m.questManager.dailyController.GetData(index).reward.count);
			InventoryData reward = new InventoryData();
			reward.itemType	= ZCV.m.questManager.dailyController.GetData(index).reward.itemType;
			reward.subType	= ZCV.m.questManager.dailyController.GetData(index).reward.subType;
			reward.count	= ZCV.m.questManager.dailyController.GetData(index).reward.count;
			Debug.Log ("BF Daily reward.count : "+reward.count);
			reward.count	= ZUtil.GetValue (reward.count);
			Debug.Log ("AF Daily reward.count : "+reward.count);
			ZCV.m.rewardManager.Reward(reward, key.ToString(), mailAttach, OnComplete_Reward);
		}
	}
	
	void OnComplete_Reward (eNETCODE netCode) {	
		Debug.Log ("OnComplete_Reward: "+netCode);
		rewardNetCode = netCode;
		isRewardCallbackReceived = true;
	}
	
	void OnComplete_RewardFinal(eNETCODE netCode) {
		Debug.Log ("OnComplete_RewardFinal: "+netCode);
		if(netCode == eNETCODE.SUCCESS) {
		}
		else {
			// On failure the marker is shown again and the collected flag is cleared. On success
			// the optimistic marks from the click stay.
			SetCollect(true);
			ZCV.m.questManager.dailyController.SetCollect(index, false);
			MSing.m.popup_Toast.SetToast(Localization.Get ("MSG_QUEST_REWARD_DAILY_ERROR"));
		}
		if(myManager!=null) {
			myManager.UpdaetAllCollectButton();
		}
		// The stamp is recomputed from the controller's quest data, whatever the outcome.
		SetComplete(ZCV.m.questManager.dailyController.GetData(index).IsComplete());
		MSing.m.popupManager.RemoveLoading();
	}
	
	void Update() {
		// Each stored callback is handled once on the next Update, after which the flag and the
		// code are reset.
		if(isRewardCallbackReceived) {
			OnComplete_RewardFinal(rewardNetCode);
			isRewardCallbackReceived = false;
			rewardNetCode = eNETCODE.NONE;
		}
	}
	#endregion
}

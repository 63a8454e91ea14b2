/*
 * A single row in the achievement quest list. SetItem fills it from a Quest: title, category icon,
 * progress text and bar, collect marker, reward display and complete stamp. Clicking a collectable
 * row first marks it collected on screen and in the quest controller, then requests the reward
 * with the serialized quest state attached. The callback either removes completed quests from the
 * controller or reverts the marks and shows an error toast. The loading overlay added on click is
 * removed in that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Mission_AchievementItem : ZItem
{
	#region // public Resources.
	public UILabel		lbl_Title;
	public UILabel		lbl_itemName;
	public UISprite		sprite_Quest;
	public UISprite		sprite_Item;
	public UISprite		sprite_Progress;
	public UIProgressBar		progressBar;
	public UISprite		sprite_Collect;
	public GameObject 		sprite_Level;
	public UILabel 			lbl_Level;
	public UISprite 		sprite_Star;
	public UILabel		lbl_progress;

	public GameObject				itemOther;
	public GameObject				itemGRN;
	public UISprite					spriteGRN;
	public UILabel					lbl_GRNCount;
	
	public GameObject				completeBG;
	public GameObject 				spriteComplete;
	/// <summary>
	/// Where the complete stamp moves in lists other than CURRENT, which have no complete
	/// background.
	/// </summary>
	Vector3 COMPLETE_LIST_POSITION = new Vector3(480,0,0);
	public Transform 				spriteCompleteTrans;
	#endregion
	#region // private Resources.
	readonly	int 				progressMax_X	= 379;	// 게이지 바 최대 길이 X.
	readonly	int 				progressMax_Y	= 14;	// 게이지 바 최대 길이 Y.
	Quest							myQuest = null;
	MissionLayer.eTOPBUTTON myListType;
	#endregion
	#region // Method.
	/// <summary>
	/// In the CURRENT list the stamp sits centered over its background. Other lists hide the
	/// background and shift the stamp to COMPLETE_LIST_POSITION.
	/// </summary>
	public void SetComplete(bool enable) {
		if(enable == true) {
			spriteComplete.gameObject.SetActive(true);
			if(myListType != MissionLayer.eTOPBUTTON.CURRENT) {
				completeBG.gameObject.SetActive(false);
				spriteCompleteTrans.localPosition = COMPLETE_LIST_POSITION; 
			}else{
				completeBG.gameObject.SetActive(true);
				spriteCompleteTrans.localPosition = Vector3.zero;
			}
		}
		else {
			completeBG.gameObject.SetActive(false);
			spriteComplete.gameObject.SetActive(false);
		}
	}
	
	
	private void SetProgress(float currentNumber) {
		// Only an exact 1 selects the full gauge sprite. For example, 0.5 uses Gauge and a bar
		// filled halfway.
		if(currentNumber == 1){
			sprite_Progress.spriteName = "GaugeFull";
		}else{
			sprite_Progress.spriteName = "Gauge";
		}
		progressBar.value = currentNumber;
	}
	
	public void SetItem(int newIndex, Quest questData, MissionLayer.eTOPBUTTON listType) {
		myQuest	= questData;
		index = newIndex;
		myListType = listType;
		sprite_Star.cachedGameObject.SetActive(false);
		sprite_Level.gameObject.SetActive(false);
		lbl_Title.text = questData.GetLocalizedTitle();
		sprite_Quest.spriteName = MissionLayer.STR_QUEST_SPRITE[(int)QuestParser.GetCategory(questData.type)];
		InventoryData data = questData.reward;
		int currentNumber = questData.achieve;
		int maxNumber     = questData.goal;
		// The shown count is capped at the goal, so 12 achieved against a goal of 10 reads
		// "10/10".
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
		SetProgress(questData.GetProgress ());
		// 달성도에 따라서 버튼 표시.
		SetCollect(questData.IsCollectable());
		lbl_itemName.text = InventoryData.GetItemName (data);
		Debug.Log ("reward.itemType : "+data.itemType+" reward.subType : "+data.subType+"reward.count : "+ZUtil.GetValue (data.count));
		// Gold, ruby, run and valor rewards use the currency block with a fixed sprite and a
		// localized type name. This replaces the item name set above. Every other reward uses the
		// item block with an atlas sprite.
		if (data.itemType == eITEM.GOLD
		    || data.itemType == eITEM.RUBY
		    || data.itemType == eITEM.RUN
		    || data.itemType == eITEM.VALOR) {
			itemGRN.gameObject.SetActive (true);
			itemOther.gameObject.SetActive (false);
			lbl_itemName.text = Localization.Get (data.itemType.ToString ());
			if (data.itemType == eITEM.GOLD) {
				spriteGRN.spriteName = "Gold";
			} else if (data.itemType == eITEM.RUBY) {				
				spriteGRN.spriteName = "Ruby";
			} else if (data.itemType == eITEM.RUN) {
				spriteGRN.spriteName = "RUN_03";
			} else {
				spriteGRN.spriteName = "VALOR";
			}
			
			lbl_GRNCount.text = ZUtil.GetValue (data.count).ToString ();
			
		} else {
			string itemKey = InventoryData.GetItemKey (data);
			sprite_Item.atlas = InventoryItem.GetAtlas (data.itemType);
			if (sprite_Item.atlas.GetSprite (itemKey) != null) {
				sprite_Item.spriteName = itemKey;
			} else {
				sprite_Item.spriteName = "DummyIcon128x128";
			}

			itemGRN.gameObject.SetActive (false);
			itemOther.gameObject.SetActive (true);
			// Addon rewards also show a star sprite and the addon level.
			if (data.itemType == eITEM.ADDON) {
				sprite_Star.cachedGameObject.SetActive(true);
				sprite_Level.gameObject.SetActive(true);
				eADDON type = (eADDON)data.subType;
				SetStar(type);
				lbl_Level.text 		= ZCV.m.xmlManager.GetAddonParser(type).GetLevel(type).ToString();
			}
		}
		SetComplete (questData.IsComplete ());
	}

	private void SetStar(eADDON type) {
		int star = AddonInfo.GetAddonStar(type);
		// The star count is turned into a zero-based index into the atlas sprite list, so 3 stars
		// selects spriteList[2]. This depends on the order of the sprites in the atlas and needs a
		// star value of at least 1.
		star--;
		
		BetterList<string> spriteList  =  sprite_Star.atlas.GetListOfSprites();
		sprite_Star.spriteName = spriteList[star];
	}
	
	public void SetCollect(bool enable) {
		sprite_Collect.gameObject.SetActive(enable);
	}
	
	public override void OnButtonClick(GameObject senderObject) {
		Debug.Log(gameObject.name + " OnButtonClick: " + senderObject.name + ": "+index+": "+myQuest.strID);
		// Collectability is checked again through the controller by strID, not from the cached
		// quest.
		if(ZCV.m.questManager.questController.IsCollectable(myQuest.strID) == true) {
			MSing.m.popupManager.AddLoading();
			
			SetCollect(false);
			SetComplete(true);
			// Set before serialization, so the quest data attached below already marks this quest
			// as collected.
			ZCV.m.questManager.questController.SetCollect(myQuest.strID, true);
						
			Dictionary<string, string> mailAttach = new Dictionary<string, string>();
			mailAttach[PrefString.QUEST_DATA] = ZCV.m.questManager.questController.ToString();

			string rewardKey = Localization.Get (lbl_Title.text);
			InventoryData reward = new InventoryData();
			reward.itemType	= ZCV.m.questManager.questController.GetData(myQuest.strID).reward.itemType;
			reward.subType	= ZCV.m.questManager.questController.GetData(myQuest.strID).reward.subType;
			reward.count	= ZCV.m.questManager.questController.GetData(myQuest.strID).reward.count;
			Debug.Log ("BF Daily reward.count : "+reward.count);
			reward.count	= ZUtil.GetValue (reward.count);
			Debug.Log ("AF Daily reward.count : "+reward.count);
			// OnComplete_RewardFinal is the direct reward callback here. It is not deferred to
			// Update as in the daily list.
			ZCV.m.rewardManager.Reward(reward, rewardKey.ToString(), mailAttach, OnComplete_RewardFinal);

			// Called right after the reward request is issued, not in the callback.
			MSing.m.layerController.goldRubyRunLayer.UpdateValue();
		}
	}
	
	void OnComplete_RewardFinal(eNETCODE netCode) {
		Debug.Log ("OnComplete_RewardFinal: "+netCode);
		if(netCode == eNETCODE.SUCCESS) {
			// On success, completed quests are cleared from the controller. On failure, the
			// collected flag, the collect marker and the stamp are reverted so the reward can be
			// collected again.
			ZCV.m.questManager.questController.RemoveComplete();
		}
		else {
			ZCV.m.questManager.questController.SetCollect(myQuest.strID, false);
			SetCollect(true);
			SetComplete(false);
			MSing.m.popup_Toast.SetToast(Localization.Get ("MSG_QUEST_REWARD_DAILY_ERROR"));
		}
		MSing.m.popupManager.RemoveLoading();
	}
	#endregion
}

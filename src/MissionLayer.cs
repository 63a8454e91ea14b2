/*
 * Shows the mission screen, which has a daily tab and an achievement tab. Initialize removes the
 * HUD, refreshes the quest done list and opens the daily tab. The achievement tab has three filter
 * buttons. Their sprite names are built by joining a base name from STR_TOP_BUTTON with a down or
 * normal suffix, and the chosen filter is passed to the achievement scroll. Collecting the
 * all-done daily reward runs a coroutine that sends each reward in turn and waits for each
 * callback. It then marks the collection done and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

public class MissionLayer : ZLayer
{
	public static string[] STR_QUEST_SPRITE = {	"QuestIcon_Clear", 
												"QuestIcon_Hunt", 
												"QuestIcon_PVP", 
												"QuestIcon_Shop", 
												"QuestIcon_Social", 
												"QuestIcon_Upgrade"};

	/// <summary>
	/// These values index STR_TOP_BUTTON, so the two orders must match. DOWN and NORMAL select the
	/// suffix entries rather than a button.
	/// </summary>
	public enum eTOPBUTTON
	{
		ALL, CURRENT, COMPLETED, DAILY, ACHIEVEMENT, DOWN, NORMAL, MAX
	}
		
	public UIButton 		btn_Daily;
	public UIButton 		btn_Achievement;

	public UIButton[] 		topRightButton;
	
	public GameObject dailyLayer;
	public GameObject achievementLayer;
		
	public GameObject achievementButtons;
	public GameObject dailyButtons;
	
	public GameObject topBase;

	public MissionAchievementScroll missionAchievementScroll;
	public MissionDailyScroll 		missionDailyScroll;

	/// <summary>
	/// For example, DAILY (3) plus DOWN (5) gives "DailyBtn_Down" and NORMAL (6) gives
	/// "DailyBtn_Nor".
	/// </summary>
	readonly string[] STR_TOP_BUTTON = {"Achievement_AllBtn", "Achievement_CurrentBtn", "Achievement_CompleteBtn", "DailyBtn", "AchievementBtn", "_Down", "_Nor"};

	#region Init
	
	public override void Initialize ()
	{
		base.Initialize ();

		_layerController.RemoveCoLayer(eLAYER.HUD);

		ZCV.m.questManager.questController.UpdateDoneList();

		SetDaily();
	}
	
	/// <summary>
	/// Index i picks both the button and its base name, so topRightButton must be ordered ALL,
	/// CURRENT, COMPLETED. The selected button gets the down suffix and all others get the normal
	/// one.
	/// </summary>
	void SelectTopRightButton( eTOPBUTTON tobButton )
	{
		for( int i = 0; i < topRightButton.Length; ++i )
		{
			if( (int)tobButton == i )
			{
				topRightButton[i].normalSprite 	= STR_TOP_BUTTON[i] + STR_TOP_BUTTON[(int)eTOPBUTTON.DOWN];
			}else {
				topRightButton[i].normalSprite 	= STR_TOP_BUTTON[i] + STR_TOP_BUTTON[(int)eTOPBUTTON.NORMAL];
			}
		}
		
		missionAchievementScroll.Initialize ( tobButton );
	}
	
	/// <summary>
	/// The achievement layer, its top base and its buttons are shown together, always opposite to
	/// the daily layer.
	/// </summary>
	void SetLayer( bool isDailyLayer )
	{
		this.achievementLayer.SetActive( !isDailyLayer );
		this.topBase.SetActive( !isDailyLayer );
		this.achievementButtons.SetActive( !isDailyLayer );
		
		this.dailyLayer.SetActive( isDailyLayer );
	}
	
	void SetDaily()
	{
		SetLayer ( true );

		btn_Daily.normalSprite 		= STR_TOP_BUTTON[(int)eTOPBUTTON.DAILY] 	+ STR_TOP_BUTTON[(int)eTOPBUTTON.DOWN];
		btn_Achievement.normalSprite 	= STR_TOP_BUTTON[(int)eTOPBUTTON.ACHIEVEMENT] 	+ STR_TOP_BUTTON[(int)eTOPBUTTON.NORMAL];
	
		missionDailyScroll.Initialize();
	}
	
	void SetAchievement()
	{
		SetLayer ( false );
		
		btn_Daily.normalSprite = STR_TOP_BUTTON[(int)eTOPBUTTON.DAILY] 	+ STR_TOP_BUTTON[(int)eTOPBUTTON.NORMAL];
		btn_Achievement.normalSprite = STR_TOP_BUTTON[(int)eTOPBUTTON.ACHIEVEMENT] + STR_TOP_BUTTON[(int)eTOPBUTTON.DOWN];
		
		SelectTopRightButton( eTOPBUTTON.ALL );
	}

	#endregion
	
	#region Button Event

	public override void OnButtonClick (GameObject senderObject)
	{
		base.OnButtonClick (senderObject);
		
		if( senderObject.name.CompareTo("Button_Daily") == 0 ) 
		{
			SetDaily();
		}else if( senderObject.name.CompareTo("Button_Achievement") == 0 )
		{
			SetAchievement();
		}else if( senderObject.name.CompareTo("Button_All") == 0 )
		{
			SelectTopRightButton( eTOPBUTTON.ALL );
		}else if( senderObject.name.CompareTo("Button_Current") == 0 )
		{
			SelectTopRightButton( eTOPBUTTON.CURRENT );
		}else if( senderObject.name.CompareTo("Button_Completed") == 0 )
		{
			SelectTopRightButton( eTOPBUTTON.COMPLETED );
		}else if( senderObject.name.CompareTo("Button_AllDoneCollect") == 0 )
		{
			if(ZCV.m.questManager.dailyController.IsAllDoneCollectable())
			{
				StartCoroutine(StartDailyAlldoneReward());
			}
		}
	}

	/// <summary>
	/// Shared by StartDailyAlldoneReward and OnComplete_Reward. The coroutine clears the flag after
	/// each reply so the next reward waits for its own callback.
	/// </summary>
	bool isRewardCallbackReceived = false;
	eNETCODE rewardNetCode = eNETCODE.SUCCESS;

	/// <summary>
	/// The collect sprite is swapped for the collected state before any request is sent;
	/// OnComplete_SaveData swaps it back if a reward or the save fails. Rewards go one at a time,
	/// each with its count passed through ZUtil.GetValue. An empty reward list goes straight to
	/// SetAllDoneCollect and the save.
	/// </summary>
	IEnumerator StartDailyAlldoneReward()
	{	
		MSing.m.popupManager.AddLoading();

		missionDailyScroll.spriteAllComplteRewardCollect.gameObject.SetActive(false);
		missionDailyScroll.allComplteRewardCollect.SetActive(true);
		
		string strMsg = Localization.Get("QUEST_ALL_DONE_REWARD");
		List<InventoryData> allDoneRewards = ZCV.m.questManager.dailyController.GetAllDoneReward();

		for (int i = 0; i < allDoneRewards.Count; ++i)
		{
			InventoryData reward = allDoneRewards[i];

			InventoryData newReward = new InventoryData();
			newReward.itemType = reward.itemType;
			newReward.subType  = reward.subType;
			newReward.count    = reward.count;
			newReward.count    = ZUtil.GetValue(newReward.count);

			ZCV.m.rewardManager.Reward( newReward, strMsg.ToString(), null, OnComplete_Reward );

			// Any reply sets the flag; a failed reward stops the sequence and reverts the buttons.
			while(isRewardCallbackReceived == false )
			{
				yield return new WaitForEndOfFrame();
			} 
			isRewardCallbackReceived = false;
			if( rewardNetCode != eNETCODE.SUCCESS )
			{
				OnComplete_SaveData(rewardNetCode);
				yield break;
			}
		}

		ZCV.m.questManager.dailyController.SetAllDoneCollect(true);
		ZCV.m.questManager.dailyController.SaveData(OnComplete_SaveData);
	}

	void OnComplete_Reward( eNETCODE netCode )
	{
		Debug.Log("OnComplete_Reward: " + netCode);
		rewardNetCode = netCode;
		isRewardCallbackReceived = true;
	}

	/// <summary>
	/// Also handles a failed reward, called from the coroutine. It removes the loading indicator in
	/// both branches, which ends the AddLoading started by the coroutine.
	/// </summary>
	void OnComplete_SaveData(eNETCODE netCode)
	{
		Debug.Log("OnComplete_SaveData: " + netCode);
		if( netCode == eNETCODE.SUCCESS )
		{
			MSing.m.popup_Toast.SetToast( Localization.Get("QUEST_ALL_DONE_REWARD") );
		}
		else
		{
			// Revert the collect buttons
			missionDailyScroll.spriteAllComplteRewardCollect.gameObject.SetActive(true);
			missionDailyScroll.allComplteRewardCollect.SetActive(false);
			MSing.m.popup_Toast.SetToast( Localization.Get("NETWORK_ERROR_OCCURED") );
		}

		MSing.m.popupManager.RemoveLoading();
	}
	
	#endregion
}

/*
 * Drives the PvP lobby. Initialize sets the camp music, hides the realm reward popup, selects the
 * report tab, shows a loading overlay and requests defense records. When the records arrive, it
 * also fetches the leaderboard if that is still empty, then shows the report list and raises any
 * pending realm-change popup. A one-second repeating call updates the countdown to the weekly
 * reward. Buttons switch list tabs, push the battle-ready or match layer, play the reward popup
 * tween, or request a match, with AddLoading paired to RemoveLoading in the reply handlers.
 */
using UnityEngine;
using System;
using SimpleJson;
using System.Text;

public class PVPLayer : ZLayer {

	/// <summary>
	/// Indexes both topButton and STR_BUTTON_SPRITE. MAX is the tab count, so each array needs at
	/// least three entries.
	/// </summary>
	public enum eTOPBUTTON
	{
		LEADERBOARD ,
		FRIENDS ,
		REPORT ,
		MAX 
	}

	public PVPListController pvpListController;
	public UIButton[] topButton;
	public UIButton collectAllButton;
	public GameObject popup_RealmReward;
	public TweenScale tweenScale_Popup;
	public UILabel lbl_Reward;

	public override void Initialize ()
	{
		// Stays false until the defense-record reply has been handled.
		isReady = false;
		base.Initialize ();
		MSing.m.pvpLayer = this;

		if( UISoundSing.m.uiSoundManager.GetBG() != UISOUND.BATTLE_CAMP )
		{
			UISoundSing.m.uiSoundManager.SetBG(UISOUND.BATTLE_CAMP, false);
		}

		MSing.m.layerController.goldRubyRunLayer.RefreshSprite();
		popup_RealmReward.SetActive( false );

		_layerController.RemoveCoLayer(eLAYER.HUD);

		SetTopButtonImage( eTOPBUTTON.REPORT );
		pvpListController.gameObject.SetActive( true );
		MSing.m.popupManager.AddLoading();
		ZCV.m.pvpDataManager.LoadData_DefenseRecord ( OnComplete_PvPData );

		// PVPMatchLayer sets this flag after a paid refresh. It is cleared first so a new opponent
		// is requested only once.
		if ( MSing.m.refreshMatchData)
		{
			MSing.m.refreshMatchData = false;
			GetNewMatchData();
		}

		// The first update runs immediately, then one runs every second.
		InvokeRepeating ("UpdateWeekRewardTime",0,1f);
	}

	/// <summary>
	/// The pending result is reset to MAX before any popup is shown. When OnComplete_Leaderboard
	/// calls this method again, it therefore returns at once instead of looping.
	/// </summary>
	void CheckRealmPopup()
	{
		eREALMGAUGE realmRank = ZCV.m.finalRealmGauge;
		if( realmRank == eREALMGAUGE.MAX) return;
		ZCV.m.finalRealmGauge = eREALMGAUGE.MAX;

		switch (realmRank)
		{
		case eREALMGAUGE.DOWN:
			MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_REALM_DOWN"), null);
			break;
		case eREALMGAUGE.UP:
			MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_REALM_UP"), null);
			break;
		// CHAPION shows the UP message first. Closing that popup chains a second, champion popup
		// through ChampionPopupDelegate.
		case eREALMGAUGE.CHAPION:
			MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_REALM_UP"), ChampionPopupDelegate);
			break;
		case eREALMGAUGE.STAY:
			MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_REALM_STAY"), null);
			break;
		}

		// Reloads the leaderboard after a realm change. Its callback removes this loading overlay.
		MSing.m.popupManager.AddLoading();
		ZCV.m.pvpDataManager.LoadData_Leaderboard( OnComplete_Leaderboard );
		
	}

	void ChampionPopupDelegate(GameObject go, int close)
	{
		MSing.m.popupManager.AddPopupOK(Localization.Get("PVP_REALM_CHAMPION"), null);
	}

	private readonly string[] STR_BUTTON_SPRITE = {"List_LeaderboardBtn_", "List_FriendsBtn_", "List_ReportBtn_" };

	/// <summary>
	/// Reused every second. Setting Length to 0 clears it instead of allocating a new one.
	/// </summary>
	StringBuilder strRemainTime = new StringBuilder();
	public UILabel lbl_rewardRemain;

	void UpdateWeekRewardTime()
	{
		// 주간보상 시간 갱신해줌
		DateTime now = ZCV.m.timeController.GetServerTime();
		// The target is the Monday that StartOfWeek returns, plus seven days. If that is Monday at
		// midnight and now is Wednesday at noon, the countdown reads 4 days 12 hours.
		DateTime weekEnd =  ZCV.m.timeController.GetServerTime().StartOfWeek( DayOfWeek.Monday ).AddDays( 7 );
		
		TimeSpan remainTime = weekEnd.Subtract(now);

		strRemainTime.Length = 0;
		// The localized format receives days, hours, minutes and seconds as arguments 0 to 3.
		strRemainTime.AppendFormat(Localization.Get("NEXT_WEEK_REWART_TIME"), remainTime.Days, remainTime.Hours, remainTime.Minutes, remainTime.Seconds );
		lbl_rewardRemain.text = strRemainTime.ToString();
	}

	public bool isReady;
	void OnComplete_PvPData( eNETCODE netCode)
	{
		// firstLadder
		if( ZCV.m.pvpDataManager.GetLeaderboard().Count == 0)
		{
			// With an empty leaderboard the loading overlay stays up. OnComplete_Leaderboard
			// removes it and shows the list.
			ZCV.m.pvpDataManager.LoadData_Leaderboard( OnComplete_Leaderboard ); 
		}
		else
		{
			pvpListController.SetList( eTOPBUTTON.REPORT );
			MSing.m.popupManager.RemoveLoading();
			CheckRealmPopup();
		}
		
		isReady = true;
	}

	void OnComplete_Leaderboard(JsonObject result)
	{

		pvpListController.SetList( eTOPBUTTON.REPORT );
		MSing.m.popupManager.RemoveLoading();

		CheckRealmPopup();
		
	}


	void SetTopButtonImage( eTOPBUTTON button )
	{
		
		// Collect All is visible only on the report tab.
		collectAllButton.gameObject.SetActive( button == eTOPBUTTON.REPORT );

		for( int i = 0; i < (int)eTOPBUTTON.MAX ; i ++)
		{
			UISprite topButtonSprite = topButton[ i ].GetComponent<UISprite>();
			string spriteName = string.Empty;
			
			if( i == (int)button )
			{
				spriteName = STR_BUTTON_SPRITE[i] + "Down";
			}
			else
			{
				spriteName = STR_BUTTON_SPRITE[i] + "Nor";
			}
			
			topButtonSprite.spriteName = spriteName;
			// normalSprite is set as well as the sprite so that the button's idle state keeps the
			// pressed or normal look.
			topButton[ i ].normalSprite = spriteName;
		}
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		base.OnButtonClick (senderObject);

		if( senderObject.name.CompareTo("Button_Leaderboard") == 0 ) 
		{
			SetTopButtonImage( eTOPBUTTON.LEADERBOARD );
			pvpListController.SetList( eTOPBUTTON.LEADERBOARD );
		}
		else if( senderObject.name.CompareTo("Button_MyFriends") == 0 ) 
		{
			SetTopButtonImage( eTOPBUTTON.FRIENDS );
			pvpListController.SetList( eTOPBUTTON.FRIENDS );
		}
		else if( senderObject.name.CompareTo("Button_Report") == 0 ) 
		{
			SetTopButtonImage( eTOPBUTTON.REPORT );
			pvpListController.SetList( eTOPBUTTON.REPORT );
		}
		// PVPDefenseUp
		else if( senderObject.name.CompareTo("Button_SetDefense") == 0 ) 
		{
			MSing.m.isPVPMode =true;
			MSing.m.popupManager.SetLoadingEnable( true, -1);
			// Defense setup enters battle-ready in PvP mode without setting isPVPStart, unlike the
			// match layer's start button.
			_layerController.PushLayer( eLAYER.BATTLE_READY , this, false, false );

		}

 		else if( senderObject.name.CompareTo("Button_RealmReward") == 0 ) 
		{
			popup_RealmReward.SetActive( true );
			// Clearing onFinished before Add keeps RewardLabelTween from piling up on repeated
			// opens. The label stays blank until the scale tween finishes.
			tweenScale_Popup.onFinished.Clear();
			tweenScale_Popup.ResetToBeginning();
			tweenScale_Popup.PlayForward();
			EventDelegate.Add( tweenScale_Popup.onFinished, RewardLabelTween);
			lbl_Reward.text = string.Empty;
		}
		else if( senderObject.name.CompareTo("Button_Popup_RealmReward_Close") == 0 ) 
		{
			popup_RealmReward.SetActive( false );
		}

		else if( senderObject.name.CompareTo("Button_FindMatch") == 0 ) 
		{
			// 매치데이터 없으면 초기값 다시받아오기
			MSing.m.popupManager.AddLoading();
			// OnCompelteDelegate_GetMatch removes this overlay. It runs after the server reply, or
			// directly when match data is already held.
			if( ZCV.m.pvpDataManager.HasMatchData() == false) 
			{
				ZCV.m.pvpDataManager.GetMatch( OnCompelteDelegate_GetMatch);
			}
			else
			{
				OnCompelteDelegate_GetMatch();
			}
		}
		else if( senderObject.name.CompareTo("Button_CollectAll") == 0 ) 
		{
			pvpListController.CollectReportItem();
		}
	}

	public void GetNewMatchData()
	{
		MSing.m.popupManager.AddLoading();
		// Any held match data is reset before a new match is requested.
		if( ZCV.m.pvpDataManager.GetMatchData() != null) ZCV.m.pvpDataManager.GetMatchData().Reset();
		ZCV.m.pvpDataManager.GetMatch( OnCompelteDelegate_GetMatch);
	}

	void OnCompelteDelegate_GetMatch()
	{
		// Opens the match layer only if a match was found; otherwise it shows a toast. The loading
		// overlay is removed in both cases.
		if( ZCV.m.pvpDataManager.HasMatchData() ) 
		{
			_layerController.PushLayer( eLAYER.PVP_MATCH, this, false, false );
		}
		else
		{
			MSing.m.popup_Toast.SetToast( Localization.Get("PVP_COUNT_NOT_FIND_A_MATCH") );
		}
		MSing.m.popupManager.RemoveLoading();
	}


	void RewardLabelTween()
	{
		lbl_Reward.text = Localization.Get("PVP_REWARD");
	}
}

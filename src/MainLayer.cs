/*
 * Runs the main menu layer. Initialize registers the layer with the layer controller, sets the
 * music and the HUD co-layer, and shows a popup if a quest is complete. It then sets the like and
 * arena buttons and may grant a membership ruby reward. That reward's network result reaches
 * ShopItemResult, while ShopItemResult_Routine waits on the shared shopItemResult flag before
 * clearing the loading indicator. Clicks are routed by the sender object's name, either to push
 * another layer or to send a rare request. The JSON replies to rare requests are handled by the
 * two OnComplete rare callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using SimpleJson;

using FacebookAPI;

public class MainLayer : ZLayer
{
	private const string BUTTON_OLYMPIC = "Button_olympic";
	public UIButton button_Olympic;
	public UILabel campTimerLabel;
	public UIButton btn_PVP;
	public UISprite sprite_PVP;
	
	public Transform btn_Start;

	public GameObject newIcon_PVP;
	public GameObject newIcon_Notice;

	public UIButton btnRare01;
	public UIButton btnRare50;
	/// <summary>
	/// Holds at most one queued rare type. OnComplete_GetServerRareCount requests its count and
	/// resets it to NONE, so each reply chains at most one follow-up request.
	/// </summary>
	eSERVERRARE nextRareCount = eSERVERRARE.NONE;

	public UIButton btn_FacebookLike;
	bool baseCampTimerFlag = false;
	/// <summary>
	/// The start of the next day in UTC, computed once when the layer object is created.
	/// </summary>
	DateTime dateTime = DateTime.UtcNow.AddDays(1).Date;

	public override void Initialize ()
	{
		base.Initialize ();
		
		_layerController.mainLayer = this;
		
		UISoundSing.m.uiSoundManager.SetBG ( UISOUND.BATTLE_CAMP, false );
		_layerController.AddCoLayer(eLAYER.HUD);
		SetNewIcon();
		
		if(ZCV.m.questManager.ChecSuccess())
		{
			MSing.m.popupManager.AddPopupOK(Localization.Get("HAS_QUEST_COMPLETE"), null );
		}
		
		// The like button shows only when admin data enables Facebook and GetLikeReward returns 0.
		// popupCallback sets that value to 1, so once the like is accepted the button stays hidden
		// on later visits.
		if(!ZCV.m.adminDataManager.enableFacebook)
		{
			btn_FacebookLike.gameObject.SetActive(false);
		}
		else
		{
			btn_FacebookLike.gameObject.SetActive(ZCV.m.gameData.GetLikeReward() == 0); 
		}
		
		CheckPVPAble();
		if( _layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.ENTER_ID ) &&
			_layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.INGAME_TUTORIAL_END_BEFORE_DIALOG ) &&
			_layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP ) &&
			_layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP ) ){
		}
		
		if(MSing.m.patrolUnit != null)
		{
			MSing.m.patrolUnit.Initialize();
		}

		// When Check_USER_HOOK_30 returns false, a ruby reward of the membership amount is sent.
		// The check day is advanced before the request, so the serialized game data in cascadeData
		// already carries the new day. tempDays keeps the old day so ShopItemResult can restore it
		// if the request fails.
		if(!ZCV.m.shopItemManager.Check_USER_HOOK_30())
		{
			// Cleared before the request so the routine waits for this reply rather than an
			// earlier true value.
			shopItemResult = false;

			InventoryData newReward = new InventoryData();
			newReward.itemType = eITEM.RUBY;
			newReward.subType = ZCV.MAIN_INDEX;
			newReward.count = ZCV.m.xmlManager.GetPlayInfoParser().GetMembershipRuby();

			string strMsg = Localization.Get("USER_HOOK_30_REWARD");	
			
			tempDays = ZCV.m.gameData.GetMembershipCheckDay();
			ZCV.m.gameData.SetMembershipCheckDay(ZCV.m.shopItemManager.Get_USER_HOOK_30(false));

			var cascadeData = new Dictionary<string, string>();
			cascadeData[PrefString.GAME_DATA] = ZCV.m.gameData.ToString();
			ZCV.m.rewardManager.Reward( newReward, strMsg, cascadeData, ShopItemResult);
			MSing.m.popupManager.AddLoading();
			StartCoroutine(ShopItemResult_Routine());
		}


		ZCV.m.pvpDataManager.CheckWeekReward();


		#region Google Login on startup
		// The flag is cleared at once, so this runs only on the first Initialize after it was set.
		// Authentication is attempted only when the stored AUTO_LOGIN pref is 1; an unset pref
		// reads as 0.
		if(ZCV.isTryLoginGoogle)
		{
			ZCV.isTryLoginGoogle = false;
			int isAutoLogin = PlayerPrefs.GetInt( PrefString.AUTO_LOGIN, 0 );
			if (isAutoLogin == 1)
			{
				// On success only, the Google Play user id is stored as the social id on the
				// network link info.
				GooglePlay.Instance.Authenticate( (eNETCODE netcode)=> {
					if( netcode == eNETCODE.SUCCESS ){
						string myId = Social.localUser.id;
						NetSing.m.myLinkInfo.SetSocialID(myId);
					} } );
			}
		}
		#endregion
	}

	int tempDays = 0;

	bool shopItemResult = false;
	/// <summary>
	/// Checks once per frame and removes the loading indicator only after a successful reward. The
	/// failure path in ShopItemResult removes the indicator itself.
	/// </summary>
	IEnumerator ShopItemResult_Routine()
	{
		while(shopItemResult == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		MSing.m.popupManager.RemoveLoading();
		Debug.Log("shopItemResult : " + shopItemResult);
	}
	
	/// <summary>
	/// Logs the Google Play authentication state every frame while it is in progress, then once
	/// more after it finishes.
	/// </summary>
	IEnumerator CheckLogin()
	{
		NGUIDebug.Log("START: " + GooglePlay.Instance.Authenticating + " : " + GooglePlay.Instance.Authenticated);
		while( GooglePlay.Instance.Authenticating )
		{
			NGUIDebug.Log("ING: " + GooglePlay.Instance.Authenticating + " : " + GooglePlay.Instance.Authenticated);
			yield return null;
		}
		NGUIDebug.Log("DONE: " + GooglePlay.Instance.Authenticating + " : " + GooglePlay.Instance.Authenticated);
	}

	/// <summary>
	/// On failure the check day is set back to the value saved in tempDays and the game data is
	/// saved, undoing the change made in Initialize.
	/// </summary>
	void ShopItemResult(eNETCODE netCode)
	{
		if( netCode == eNETCODE.SUCCESS )
		{
			shopItemResult = true;
		}
		else
		{
			Debug.LogError("30 DAY Reward Fail : " + netCode);
			MSing.m.popupManager.RemoveLoading();
			ZCV.m.gameData.SetMembershipCheckDay(tempDays);
			ZCV.m.gameData.SaveData();
		}
	}

	void SetNewIcon()
	{
		newIcon_PVP.SetActive(false);
		newIcon_Notice.SetActive(false);
	}

	/// <summary>
	/// The button's normal sprite and the separate sprite both follow isPVPAble, so the arena
	/// button looks the same as its enabled state.
	/// </summary>
	void CheckPVPAble()
	{
		btn_PVP.isEnabled = ZCV.m.gameData.isPVPAble();
		
		if(ZCV.m.gameData.isPVPAble())
		{
			btn_PVP.normalSprite = "Btn_Arena";
			sprite_PVP.spriteName = "Btn_Arena";
		}
		else
		{
			btn_PVP.normalSprite = "Btn_Arena_Disable";
			sprite_PVP.spriteName = "Btn_Arena_Disable";
		}
	}

	/// <summary>
	/// Every click first plays the click sound. The sender is then matched by exact GameObject
	/// name, so scene object names must match these strings. Button_Rare02 requests RARE_50.
	/// </summary>
	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType ( UISOUND.BUTTON_CLICK );
		
		Debug.Log (this.gameObject.name + " OnButtonClick: " + senderObject.name);
		if (senderObject.name == "Button_start")
		{
			_layerController.PushLayer( eLAYER.WORLDMAP, this );
		}
		else if (senderObject.name == "Button_battle")
		{
			// The button is hidden before the asynchronous load of scene index 2, so it cannot be
			// pressed again while loading.
			senderObject.SetActive(false);
			Application.LoadLevelAsync(2);
			
		}
		else if (senderObject.name == "Button_pvp")
		{
			_layerController.PushLayer( eLAYER.PVP, this );
		}
		else if (senderObject.name.CompareTo("Button_PassiveSkillUp") == 0)
		{
			Debug.Log("CanAddPassiveLevelAt: " + ZCV.m.squadData.CanAddPassiveLevelAt(0));
			Debug.Log("AddPassiveLevelAt: " + ZCV.m.squadData.AddPassiveLevelAt(0));
			ZCV.m.squadData.SaveData();
			// Only squad slot 0 is logged, matching the single index changed above.
			for ( int i = 0; i < 1; ++i )
			{
				if (ZCV.m.squadData.GetMySquadInfo(i) != null)
					Debug.Log(ZCV.m.squadData.GetPassiveSkill(i).ToString() + " Level: " + ZCV.m.squadData.GetLevel(i) + " PLevel: " + ZCV.m.squadData.GetPassiveLevel(i));
			}
		}
		else if (senderObject.name.CompareTo("Button_levelUp") == 0)
		{
			ZCV.m.squadData.AddLevelAt(0);
			ZCV.m.squadData.SaveData();
		}
		else if (senderObject.name.CompareTo(BUTTON_OLYMPIC) == 0)
		{
			_layerController.PushLayer( eLAYER.OLYMPIC, this );
		}
		
		else if (senderObject.name.CompareTo("Button_Rare01") == 0)
		{
			ZCV.m.zNetwork.zNetData.GetServerRare( eSERVERRARE.RARE_01, OnComplete_GetServerRare );
		}
		else if (senderObject.name.CompareTo("Button_Rare02") == 0)
		{
			ZCV.m.zNetwork.zNetData.GetServerRare( eSERVERRARE.RARE_50, OnComplete_GetServerRare );
		}


		else if (senderObject.name == "Button_Facebook_Gems")
		{
			MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, Localization.Get("FACEBOOK_LIKE_POPUP"), popupCallback );
		}
		
	}
	
	/// <summary>
	/// Any positive close value counts as acceptance. The handler hides the button, records the
	/// like reward as 1 and saves, all before opening the URL.
	/// </summary>
	void popupCallback ( GameObject go, int close )
	{
		if(close > 0)
		{
			btn_FacebookLike.gameObject.SetActive(false);
			ZCV.m.gameData.SetLikeReward(1);
			ZCV.m.gameData.SaveData();

			SendURL();
		}
	}
	
	void SendURL()
	{
		string url = string.Empty;
		// The URL comes from the support URL entry in play info.
		url = ZCV.m.xmlManager.GetPlayInfoParser().GetSupportUrl();
		Debug.LogWarning(url);
		Application.OpenURL(url);	
	}

	void OpenRewardPopup()
	{
		MSing.m.popupManager.AddPopupButton( PopupManager.BUTTON.OK, Localization.Get("FACEBOOK_LIKE_REWARD"), null);
	}

	#region Rare
	/// <summary>
	/// Acts only when the loaded scene name contains "menu" and MAIN is the top layer; otherwise it
	/// only logs. A reply without "code" defaults to 500 and takes the failure log. In either case
	/// a queued rare type is then requested, with this same method as the callback.
	/// </summary>
	void OnComplete_GetServerRareCount( SimpleJson.JsonObject result )
	{
		//{"code":200,"errmsg":"OK","errcode":0,"raretype":1,"count":0}
		if( Application.loadedLevelName.Contains("menu") )
		{
			if( MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MAIN ) 
			{
				int code = ZUtil.TryGetInt( "code", result, 500 );
				if( code == 200 )
				{
					eSERVERRARE rareT 	= (eSERVERRARE)ZUtil.TryGetInt( "raretype", result, 0);
					int 	leftCount 	= ZUtil.TryGetInt( StaticString.STR_KEY_COUNT, result, 0);
					if( leftCount > 0 )
					{
						switch(rareT)
						{
						case eSERVERRARE.RARE_01: break;
						case eSERVERRARE.RARE_50: break;
						}
					}
					Debug.Log( rareT + " OnComplete_GetServerRareCount Success: " + leftCount );
				} else {
					Debug.Log( "OnComplete_GetServerRareCount got failed" );
				}
				
				if( nextRareCount != eSERVERRARE.NONE ) 
				{ 
					eSERVERRARE queuedRareType = nextRareCount;
					nextRareCount = eSERVERRARE.NONE;
					ZCV.m.zNetwork.zNetData.GetServerRareCount( queuedRareType, OnComplete_GetServerRareCount ); 
				}
			} else { Debug.LogError( "OnComplete_GetServerRareCount Too Late" ); }
		} else { Debug.LogWarning( "NOT MAIN SCENE" ); }
	}

	/// <summary>
	/// A missing "code" defaults to 0 before the cast. Both SUCCESS and NOMORELEFT hide the button
	/// for the returned rare type, so it cannot be requested again; only the toast differs. Any
	/// other code leaves both buttons visible.
	/// </summary>
	void OnComplete_GetServerRare( SimpleJson.JsonObject result )
	{
		//{"code":200,"errmsg":"OK","errcode":0,"raretype":1,"count":0}
		eNETCODE getcode = (eNETCODE)ZUtil.TryGetInt( "code", result, 0);
		if( getcode == eNETCODE.SUCCESS || getcode == eNETCODE.NOMORELEFT  )
		{
			eSERVERRARE rareT 	= (eSERVERRARE)ZUtil.TryGetInt( "raretype", result, 0);
			switch(rareT)
			{
			case eSERVERRARE.RARE_01: btnRare01.gameObject.SetActive(false); break;
			case eSERVERRARE.RARE_50: btnRare50.gameObject.SetActive(false); break;
			}
			
			if( getcode == eNETCODE.SUCCESS )
				MSing.m.popup_Toast.SetToast( "OIKA! Got the Rare!!!, Check the Inbox" );
			else 
				MSing.m.popup_Toast.SetToast( "Hmmm. Too late! Next Time!!!" );

			Debug.Log( "OnComplete_GetServerRare Success" );
		} else {
			MSing.m.popup_Toast.SetToast( "Server Error" );
			Debug.Log( "OnComplete_GetServerRare got failed" );
		}
	}
	#endregion
	
	
	/// <summary>
	/// Stores no state of its own; it reads and writes the Olympic button's isEnabled directly.
	/// </summary>
	public  bool	isOlympic
	{
		get { return this.button_Olympic.isEnabled; }
		set { this.button_Olympic.isEnabled = value; }
	}

	public override void Start ()
	{
		base.Start();
	}
	

	/// <summary>
	/// Writes the current local time as a long time string into campTimerLabel. baseCampTimerFlag
	/// is true only while this call runs.
	/// </summary>
	void BaseCampTimer ()
	{
		this.baseCampTimerFlag = true;

		DateTime now = DateTime.Now;
			this.campTimerLabel.text = now.ToLongTimeString();
	
		this.baseCampTimerFlag = false;
	}
	
}

/*
 * Runs a tabbed friends screen. Each tab click goes through SetButton, which swaps the tab sprites
 * to their pressed or normal look and asks myFriendsListController to show that menu's list. The
 * recommended and add-friends tabs first load data through ZCV.m.flc. While a load runs, a loading
 * popup shows and isReady stops further clicks until the callback ends. isMenuReady remembers a
 * finished load, so later visits call the callback directly.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public class FriendsLayer : ZLayer
{
	public MyFriendsListController myFriendsListController;
	public UIButton[] btn_TopButton;
	public UISprite[] sprite_TopButton;
	/// <summary>
	/// Sprite name prefixes in eFRIENDSMENU order; SetButton appends "Down" or "Nor", so selecting
	/// ADD_FRIENDS gives "TabBtn_Add_Down".
	/// </summary>
	readonly string[] STR_BTN_FRIENDS_TOP = new string[]{"TabBtn_My_", "TabBtn_Add_", "TabBtn_Invite_", "TabBtn_Recommened_", "TabBtn_Search_"};
	public static string[] STR_MENU_FRIENDS = new string[]{ "My Friends List ","Add Friends List ", "Invite List ", "Recommened List ", "Search List "};
	public static int[] MAX_LIST_COUNT = new int[]{100, 30, 30, 10, 10};
	
	public enum eFRIENDSMENU
	{	
		MY_FRIENDS,
		ADD_FRIENDS,
		INVITE,
		RECOMMENED,
		SEARCH,
        MAX,
	}
	
	eFRIENDSMENU currentMenu = eFRIENDSMENU.MY_FRIENDS;
	
	/// <summary>
	/// One flag per menu, indexed by the enum value, set once that menu's data has been loaded.
	/// </summary>
	bool[] isMenuReady = new bool[(int)eFRIENDSMENU.MAX];
	
	/// <summary>
	/// False while a load is pending; OnButtonClick drops tab clicks until a callback sets it back
	/// to true.
	/// </summary>
	bool isReady = true;
	
	void SetButton(eFRIENDSMENU newMenu)
	{
		if(currentMenu != newMenu)
		{
			currentMenu = newMenu;
			
			// Index i must follow the enum order, and sprite_TopButton needs at least as many
			// entries as btn_TopButton.
			for(int i=0; i<btn_TopButton.Length; i++)
			{
				if(i == (int)currentMenu)
				{
					btn_TopButton[i].normalSprite = STR_BTN_FRIENDS_TOP[i] + "Down";
					sprite_TopButton[i].spriteName = STR_BTN_FRIENDS_TOP[i] + "Down";
				}
				else
				{
					btn_TopButton[i].normalSprite = STR_BTN_FRIENDS_TOP[i] + "Nor";
					sprite_TopButton[i].spriteName = STR_BTN_FRIENDS_TOP[i] + "Nor";
				}
			}
			
			switch(currentMenu)
			{
			case eFRIENDSMENU.MY_FRIENDS:
				myFriendsListController.SetList(currentMenu);
				break;
			case eFRIENDSMENU.RECOMMENED:
				MSing.m.popupManager.AddLoading();
				isReady = false;
				if(!isMenuReady[(int)currentMenu])
				{
					ZCV.m.flc.FindRecommendFriend(FinalRecommened);
				}
				else
				{
					FinalRecommened(null);
				}
				break;
			case eFRIENDSMENU.ADD_FRIENDS:
				MSing.m.popupManager.AddLoading();
				isReady = false;
				if(!isMenuReady[(int)currentMenu])
				{
					ZCV.m.flc.Load_REQUEST(OnComplete_ReqFriend);
				}
				else
				{
					OnComplete_ReqFriend(null);
				}
				break;
			default:
				myFriendsListController.SetList(currentMenu);
				break;
			}
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();
		MSing.m.friendsLayer = this;
		gameObject.SetActive(true);
		
		_layerController.RemoveCoLayer(eLAYER.HUD);
		
		SetButton(eFRIENDSMENU.MY_FRIENDS);
		
		myFriendsListController.Init();
	}
	
	public override  void OnButtonClick (GameObject senderObject)
	{
	base.OnButtonClick (senderObject);
		// The base handler has already run, so only the tab switching is skipped while a load is
		// pending.
		if(isReady == false)
			return;
		
		if(senderObject.name == "Button_MyFriends")
		{
			SetButton(eFRIENDSMENU.MY_FRIENDS);
		}
		else if(senderObject.name == "Button_AddFriends")
		{
			SetButton(eFRIENDSMENU.ADD_FRIENDS);
		}
		else if(senderObject.name == "Button_Invite")
		{
			SetButton(eFRIENDSMENU.INVITE);
		}
		else if(senderObject.name == "Button_Recommened")
		{
			SetButton(eFRIENDSMENU.RECOMMENED);
		}
		else if(senderObject.name == "Button_Search")
		{
			SetButton(eFRIENDSMENU.SEARCH);
		}
	}
	
	/// <summary>
	/// Marks the recommended menu ready only when the recommend list has entries, so an empty
	/// result is fetched again on the next visit; the result argument is not read.
	/// </summary>
	void FinalRecommened(JsonObject result)
	{
		eFRIENDSMENU menu = eFRIENDSMENU.RECOMMENED;
		
		isReady = true;
		if(ZCV.m.flc.GetFriendList(eFRIENDLIST.RECOMMEND).Count > 0)
			isMenuReady[(int)menu] = true;
		
		myFriendsListController.SetList(menu);
		
		MSing.m.popupManager.RemoveLoading();
	}
	
	/// <summary>
	/// Marks the menu ready whatever came back, so the request list is loaded once and later visits
	/// reuse it.
	/// </summary>
	void OnComplete_ReqFriend(JsonObject result)
	{
		eFRIENDSMENU menu = eFRIENDSMENU.ADD_FRIENDS;
		
		isReady = true;
		isMenuReady[(int)menu] = true;
		
		myFriendsListController.SetList(menu);
		
		MSing.m.popupManager.RemoveLoading();
	}
}

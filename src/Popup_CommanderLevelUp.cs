/*
 * Commander level-up panel shown in two pages. Initialize wires the buttons, shows the item page
 * and calls SetLevel, which fills the stat and level labels and also grants the level's gold, ruby
 * and run rewards to game data. The OK button moves from the item page to the stats page, then
 * hides the panel. The Facebook button shows a loading popup on the scene's popup manager, logs in
 * if needed, posts a feed and removes the loading popup when done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class Popup_CommanderLevelUp : MonoBehaviour
{
	enum eLABEL_STATS
	{
		AP,		// 공격력
		SLOT,	// 슬롯
		SKILL,
		MAX
	}

	private string[] STR_LEVEL_SPRITE = {
		"LvFont_0",
		"LvFont_1",
		"LvFont_2",
		"LvFont_3",
		"LvFont_4",
		"LvFont_5",
		"LvFont_6",
		"LvFont_7",
		"LvFont_8",
		"LvFont_9"
	};

	public GameObject menu_Item;
	public GameObject menu_Stats;

	public UISprite[] label_Level;
	public UILabel[] label_Stats;
	public UISprite[] sprite_Item;
	public UILabel[] lbl_Count;

	public UILabel lbl_Title;
	public UILabel lbl_Skill;

	public UIButton btn_Facebook;
	public UILabel lbl_Facebook_Desc;

	private UIButton[] btnList;

	public TweenScale tweenScale_Facebook;

	private bool rewardCallback;

	public void Initialize ()
	{
		gameObject.SetActive(true);
		// Listeners are removed before being added on every Initialize, so reopening keeps one
		// handler per button.
		btnList	= GetComponentsInChildren<UIButton>(true);
		if(btnList != null)
		{
			for(int i=0 ; i < btnList.Length ; ++i)
			{
				UIEventListener.Get(btnList[i].gameObject).onClick	-= this.OnButtonClick;
				UIEventListener.Get(btnList[i].gameObject).onClick	+= this.OnButtonClick;
			}
		}
		Debug.Log(btnList.Length);

		// 셋팅
		menu_Item.SetActive(false);
		// Both pages are switched off first, so only the item page is visible after the next line.
		menu_Stats.SetActive(false);

		menu_Item.SetActive(true);
		SetLevel ();

		/*Stats UI*/
		lbl_Title.text = Localization.Get ("COMMANDER_LEVELUP");

		// The Facebook button appears only when the admin data enables it.
		if(ZCV.m.adminDataManager.enableFacebook)
		{
			btn_Facebook.gameObject.SetActive (true);
			lbl_Facebook_Desc.text = Localization.Get ("FACEBOOK_FREEGEMS_DESC");
		}
		else
		{
			btn_Facebook.gameObject.SetActive (false);
		}

	}
	private void SetLevel()
	{
		int currentLevel = ZCV.m.gameData.GetCommanderLevel ();
		// The level shown is currentLevel + 1, while the stat lines compare currentLevel - 1 with
		// currentLevel.
		int nextLevel = currentLevel + 1;
		int beforeLevel = currentLevel - 1;

		Debug.Log (nextLevel);

		/* AP, Slot */
		StringBuilder tempString = new StringBuilder ();
		tempString.Length = 0;
		tempString.Append ("AP ");
		tempString.Append (ZCV.m.xmlManager.GetCommanderParser ().GetAP (beforeLevel));
		// NGUI color tag, so the new value is drawn green.
		tempString.Append (" -> [00FF00]");
		tempString.Append (ZCV.m.xmlManager.GetCommanderParser ().GetAP (currentLevel));
		label_Stats [0].text = tempString.ToString ();

		tempString.Length = 0;
		tempString.Append ("SLOT ");
		tempString.Append (ZCV.m.xmlManager.GetCommanderParser ().GetSlot (beforeLevel));
		tempString.Append (" -> [00FF00]");
		tempString.Append (ZCV.m.xmlManager.GetCommanderParser ().GetSlot (currentLevel));
		label_Stats [1].text = tempString.ToString ();

		/* Skill */
		lbl_Skill.gameObject.SetActive (false);

		// Every skill whose minimum level equals the current level sets its quest achievement; if
		// several match, the label keeps the name of the last one.
		for (int i=0; i<(int)eCOMMANDER_SKILL.MAX; ++i)
		{
			if (currentLevel == ZCV.m.xmlManager.GetCommanderParser ().GetSkillMinLevel ((eCOMMANDER_SKILL)i))
			{
				lbl_Skill.gameObject.SetActive (true);
				lbl_Skill.text = "[Commander Skill] " + Localization.Get (((eCOMMANDER_SKILL)i).ToString ());

				ZCV.m.questManager.SetAchieve (eQUEST.COMMANDER_SKILL, i);
			}
		}

		// Digits come from STR_LEVEL_SPRITE: 7 uses the middle sprite LvFont_7 alone, while 12
		// uses LvFont_1 and LvFont_2 on the outer sprites. The table covers digits 0 to 9, so it
		// handles values up to 99.
		if (nextLevel < 10)
		{
			label_Level[0].gameObject.SetActive (false);
			label_Level[2].gameObject.SetActive (false);
			label_Level[1].gameObject.SetActive (true);
			label_Level[1].spriteName = STR_LEVEL_SPRITE[nextLevel];
		}
		else
		{
			label_Level[1].gameObject.SetActive (false);
			label_Level[0].gameObject.SetActive (true);
			label_Level[2].gameObject.SetActive (true);
			label_Level[0].spriteName = STR_LEVEL_SPRITE[nextLevel/10];
			label_Level[2].spriteName = STR_LEVEL_SPRITE[nextLevel%10];
		}

		int gold = ZCV.m.xmlManager.GetCommanderParser ().GetGold (currentLevel);
		int ruby = ZCV.m.xmlManager.GetCommanderParser ().GetRuby (currentLevel);
		int run = ZCV.m.xmlManager.GetCommanderParser ().GetRun (currentLevel);

		// Rewards are added each time SetLevel runs, so every Initialize call grants them again.
		ZCV.m.gameData.AddGold (gold);
		ZCV.m.gameData.AddRuby (ruby);
		ZCV.m.gameData.AddRun (run);

		System.Collections.Generic.List<int> rewardList = new System.Collections.Generic.List<int> ();
		
		rewardList.Add (gold);
		rewardList.Add (ruby);
		rewardList.Add (run);

		// rewardList holds three values in gold, ruby, run order, so lbl_Count must not have more
		// than three labels.
		for (int i=0; i<lbl_Count.Length; ++i)
		{
			lbl_Count[i].text = rewardList[i].ToString ();
		}
	}

	/// <summary>
	/// 버튼 클릭 이벤트
	/// </summary>
	/// <param name="senderObject">Sender object.</param>
	private void OnButtonClick(GameObject senderObject)
	{
		if (senderObject.name == "Button_OK")
		{
			// The first OK press turns to the stats page, and the second hides the panel.
			if (menu_Item.activeInHierarchy) {
				menu_Item.SetActive(false);
				menu_Stats.SetActive(true);
			} else {
				gameObject.SetActive (false);
			}
		}
		else if (senderObject.name == "Button_Facebook")
		{
			// Turned off for the Facebook flow and restored by SendReward or by a failed login.
			ZCV.m.showPausePopup = false;
			tweenScale_Facebook.ResetToBeginning();
			tweenScale_Facebook.from = Vector3.one * 1.5f;
			tweenScale_Facebook.to = Vector3.one;
			tweenScale_Facebook.PlayForward();



			// The scene name picks which popup manager shows the loading popup; a scene name
			// containing neither word shows none.
			if(Application.loadedLevelName.Contains("menu"))
			{
				MSing.m.popupManager.AddLoading();
			}
			else if(Application.loadedLevelName.Contains("game"))
			{
				GS.m.popupManager.AddLoading();
			}
			// If already logged in, the feed is posted at once; otherwise the login callback posts
			// it only when login succeeded.
			if(FB.IsLoggedIn)
			{
				ZCV.m.fbHandler.CallFBFeed(SendReward);
			}
			else
			{
				ZCV.m.fbHandler.CallFBLogin((result)=>{
				if(FB.IsLoggedIn)
				{
					ZCV.m.fbHandler.CallFBFeed(SendReward);
				}
				else
				{
					if(Application.loadedLevelName.Contains("menu"))
					{
						MSing.m.popupManager.RemoveLoading();
					}
					else if(Application.loadedLevelName.Contains("game"))
					{
						GS.m.popupManager.RemoveLoading();
					}
					ZCV.m.showPausePopup = true;
				}});
			}
		}
	}

	private void SendReward()
	{
		// Disabling the button after a feed post keeps it from being used again on this panel.
		btn_Facebook.isEnabled = false;
		if(Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popupManager.RemoveLoading();
		}
		else if(Application.loadedLevelName.Contains("game"))
		{
			GS.m.popupManager.RemoveLoading();
		}
		ZCV.m.showPausePopup = true;
	}

	private void RewardCallback(eNETCODE netCode)
	{
		if(netCode == eNETCODE.SUCCESS)
		{
			rewardCallback = true;
		}
	}

	private IEnumerator CheckCallBack()
	{
		while(!rewardCallback)
		{
			yield return new WaitForEndOfFrame();
		}

		if(Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popupManager.RemoveLoading();
			MSing.m.popupManager.AddPopupOK(Localization.Get("FACEBOOK_FEED_REWARD"));
		}
		else if(Application.loadedLevelName.Contains("game"))
		{
			GS.m.popupManager.RemoveLoading();
			GS.m.popupManager.AddPopupOK(Localization.Get("FACEBOOK_FEED_REWARD"));
		}

		btn_Facebook.gameObject.SetActive (false);

		ZCV.m.showPausePopup = true;
	}

}

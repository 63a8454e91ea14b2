/*
 * Holds a player's PVP counters in a serializable class with getter and setter pairs, and drives a
 * list row that shows either a leaderboard or friend entry or a defense report. The setters for
 * win, lost and grade clamp negative input to 0, while attack and defense store any value. The row
 * switches between its two child groups, fills its labels and thumbnails, and for reports sets the
 * collect button state.
 */
using UnityEngine;

#region PVP_DATA
[System.Serializable]
public partial class PvpData
{
	#region MENBER_VARIABLE
	public int attack;		// 상대방 공격시 승리하면 늘어나는 수치.
	public int defense;		// 방어시 승리하면 오르는 수치. ( 승리시 만장일치. 점수 상승 시 경험치량이 늘어나는 개념... ) 
	public int win;			// Total Win
	public int lost;		// Total Lost.
	public int grade;		// 10단계 등급.
	
	#endregion MEMBER_VARIABLE

	#region GETTER_FUNCTION
	public int GetAttack()
	{
		return this.attack;
	}
	
	public int GetDefense()
	{
		return this.defense;
	}

	public int GetWin()
	{
		return this.win;
	}
	
	public int GetLost()
	{
		return this.lost;
	}

	public int GetGrade()
	{
		return this.grade;
	}
	
	#endregion
	
	#region SETTER_FUNCTION
	public void SetAttack(int setValue)
	{
		this.attack = setValue;
	}
	
	public void SetDefense(int setValue)
	{
		this.defense = setValue;
	}

	/// <summary>
	/// A negative value is stored first and then replaced by 0; SetLost and SetGrade do the same.
	/// </summary>
	public void SetWin(int setValue)
	{
		this.win = setValue;
		if(win < 0)
		{
			win = 0;
		}
	}

	public void SetLost(int setValue)
	{
		this.lost = setValue;
		if(lost < 0)
		{
			lost = 0;
		}
	}

	public void SetGrade(int setValue)
	{
		this.grade = setValue;
		if(grade < 0)
		{
			grade = 0;
		}
	}
	
	#endregion SETTER_FUNCTION
}
#endregion PVP_DATA

#region UI_PVP_ITEM
public class PVPItem : ZItem
{
	// PREFAB OBJECT
	public GameObject go_Report;
	public GameObject go_LearderBoard;

	// UI OBJECT
	public UISprite sprite_Result;
	public UILabel lbl_ReportUserID;
	public UILabel lbl_UserID;
	public UISprite spriteUserImage_Report;
	public UISprite spriteUserImage_Friend;

	public UILabel lbl_Rank;
	public UISprite sprite_ItemBackground;
	public UIButton button_Collect;
	public UISprite button_Collect_Sprite;
	
	public UserInfo myUserInfo;
	
	#region SPRITE_NAME_STRING
	private readonly string STR_STRIPE_COLLECT 				= "Report_CollectBtn";
	private readonly string STR_STRIPE_COLLECT_DISABLE 		= "Report_CollectBtnDisable";
	private readonly string STR_STRIPE_WINBASE 				= "Report_WinBase";
	private readonly string STR_STRIPE_WINICON 				= "Report_WinIcon";	// 방어팝업
	
	private readonly string STR_STRIPE_LOSEBASE 			= "Report_LoseBase";
	private readonly string STR_STRIPE_LOSEICON 			= "Report_LoseIcon";
	#endregion SPRITE_NAME_STRING


	/// <summary>
	/// Shows the number as given; the list controller passes a zero-based index plus one.
	/// </summary>
	public void SetSortNumber(int number)
	{
		lbl_Rank.text = number.ToString();
	}

	/// <summary>
	/// Shows the leaderboard group and hides the report group. The body matches SetLeaderboardItem,
	/// so friend and leaderboard rows look alike.
	/// </summary>
	public void SetFriendsItem(UserInfo userInfo, int index)
	{
		this.index = index;

		go_Report.gameObject.SetActive(false);
		go_LearderBoard.gameObject.SetActive(true);
		
		myUserInfo = userInfo;
		lbl_UserID.text = userInfo.username;
		spriteUserImage_Friend.spriteName = PrefabInfo.GetHeroThumbname(myUserInfo.myHero);
		
		sprite_ItemBackground.spriteName = STR_STRIPE_WINBASE;
	}

	public void SetLeaderboardItem(UserInfo userInfo, int index)
	{
		this.index = index;

		go_Report.gameObject.SetActive(false);
		go_LearderBoard.gameObject.SetActive(true);
		
		myUserInfo = userInfo;
		lbl_UserID.text = userInfo.username;
		spriteUserImage_Friend.spriteName = PrefabInfo.GetHeroThumbname(myUserInfo.myHero);
		
		sprite_ItemBackground.spriteName = STR_STRIPE_WINBASE;
	}
	
	/// <summary>
	/// A won defense is collectable only if its prize has not been taken; a lost one is never
	/// collectable.
	/// </summary>
	public void SetReportItem(FightRecord fightRecord, int index)
	{
		this.index = index;

		go_LearderBoard.gameObject.SetActive(false);
		go_Report.gameObject.SetActive(true);

		lbl_ReportUserID.text = fightRecord.username;	// PVP 방어 성공 / 실패 닉네임
		spriteUserImage_Report.spriteName = PrefabInfo.GetHeroThumbname(fightRecord.myHero);
		
		if(fightRecord.isWin == true)
		{
			sprite_Result.spriteName = STR_STRIPE_WINICON;
			SetCollectable(!fightRecord.gotPrize);
		}
		else
		{
			sprite_Result.spriteName = STR_STRIPE_LOSEICON;
			SetCollectable(false);
		}
	}
	
	/// <summary>
	/// Sets both the current sprite and the button's normal sprite, so the look holds when the
	/// button returns to its normal state. The background changes as well: win base when enabled,
	/// lose base when disabled.
	/// </summary>
	public void SetCollectable(bool enable)
	{
		if(enable == true)
		{
			button_Collect.isEnabled = true;
			button_Collect_Sprite.spriteName = STR_STRIPE_COLLECT;
			button_Collect.normalSprite = STR_STRIPE_COLLECT;
			sprite_ItemBackground.spriteName = STR_STRIPE_WINBASE;
		}
		else
		{
			button_Collect.isEnabled = false;
			button_Collect_Sprite.spriteName = STR_STRIPE_COLLECT_DISABLE;
			button_Collect.normalSprite = STR_STRIPE_COLLECT_DISABLE;
			sprite_ItemBackground.spriteName = STR_STRIPE_LOSEBASE;
		}
	}
}
#endregion UI_PVP_ITEM

/*
 * Shows one cell of the chart grid: a hero, squad, enemy or addon icon with stars, plus a level
 * label for addons. Each Set method stores the kind shown in myType and the enum value in
 * mySubType, then sets the stars and the icon sprite. OnButtonClick uses the same pair to open the
 * matching detail popup. The popup is created on first use and stored on the shared
 * ChartListController, so later clicks from any cell reuse it.
 */
using UnityEngine;
using System.Text;

public class ChartItem : ZItem
{
	public ChartListController myController;
	public UISprite spriteIcon;
	public UI2DSprite[] spriteStarList;
	public UILabel lbl_Level;

	/// <summary>
	/// A value of -1 marks an empty cell, and the default case of OnButtonClick ignores it.
	/// </summary>
	eCHARTSCROLL myType = (eCHARTSCROLL)(-1);
	int mySubType = -1;
	public int chapter;

	/// <summary>
	/// The array is indexed by the eCHARTSCROLL value cast to int.
	/// </summary>
	public static string[] STR_ATLAS_NAME = new string[]{
		@"thumbnail/thumbnail_hero",
		@"thumbnail/thumbnail_squad",
		@"thumbnail/thumbnail_enemy",
		string.Empty,
	};

	public static UIAtlas GetAtlas(eCHARTSCROLL itemType)
	{
		// The path is a Resources path to a prefab, and the atlas is read from that prefab's
		// UIAtlas component.
		GameObject obj = (GameObject)Resources.Load(STR_ATLAS_NAME[(int)itemType], typeof(GameObject));
		UIAtlas inventory = obj.GetComponent<UIAtlas>();
		return inventory;
	}

	public void SetClear()
	{
		// This resets the cell so that a click on it does nothing and no icon, level or stars
		// remain visible.
		lbl_Level.gameObject.SetActive(false);
		myType = (eCHARTSCROLL)(-1);
		mySubType = -1;
		SetStar(0);
		spriteIcon.gameObject.SetActive(false);
	}

	public void SetHero(eHEROPREFAB type)
	{
		lbl_Level.gameObject.SetActive(false);
		myType = eCHARTSCROLL.HERO;
		mySubType = ((int)type);
		eHEROSTAR thisTypeStar = PrefabInfo.GetStar(type);
		// The star enum is zero-based, so its first value shows one star.
		SetStar((int)thisTypeStar+1);
		spriteIcon.atlas = GetAtlas(eCHARTSCROLL.HERO);
		spriteIcon.spriteName = PrefabInfo.GetHeroThumbname(type);
		spriteIcon.MakePixelPerfect();
	}

	public void SetSquad(eUNITPREFAB type)
	{
		lbl_Level.gameObject.SetActive(false);
		myType = eCHARTSCROLL.SQUAD;
		mySubType = ((int)type);

		SetStar(0);

		// The sprite name is "SQUAD_" followed by the enum member's name.
		StringBuilder strBuild = new StringBuilder();
		strBuild.Length = 0;
		strBuild.Append("SQUAD_");
		strBuild.Append(type);

		spriteIcon.atlas = GetAtlas(eCHARTSCROLL.SQUAD);
		spriteIcon.spriteName = strBuild.ToString();
		spriteIcon.MakePixelPerfect();
	}

	public void SetEnemy(eENEMY type)
	{
		lbl_Level.gameObject.SetActive(false);
		myType = eCHARTSCROLL.ENEMY;
		mySubType = ((int)type);
		SetStar(0);
		
		StringBuilder strBuild = new StringBuilder();
		strBuild.Length = 0;
		// Boss enemies use a separate sprite named "Boss_" plus the enum name. Other enemies use
		// the bare enum name.
		if (EnemyInfo.IsBoss(type)) {
			strBuild.Append("Boss_");
		}
		strBuild.Append(type);
		
		spriteIcon.atlas = GetAtlas(eCHARTSCROLL.ENEMY);
		spriteIcon.spriteName = strBuild.ToString();
		spriteIcon.MakePixelPerfect();
	}

	public void SetAddon(eADDON type)
	{
		// Addons are the only kind that shows the level label.
		lbl_Level.gameObject.SetActive(true);
		myType = eCHARTSCROLL.ADDON;
		mySubType = ((int)type);
		
		SetStar(AddonInfo.GetAddonStar(type));
		
		// Addon icons come from the inventory atlas, not from STR_ATLAS_NAME.
		spriteIcon.atlas = InventoryItem.GetAtlas(eITEM.ADDON);
		spriteIcon.spriteName = type.ToString();
		// The level is looked up through the addon parser that the XML manager returns for this
		// addon.
		lbl_Level.text = ZCV.m.xmlManager.GetAddonParser(type).GetLevel(type).ToString();
		
		// The icon is given a fixed 100x100 size instead of MakePixelPerfect, which the other
		// kinds use.
		spriteIcon.width = 100;
		spriteIcon.height = 100;
	}

	public void SetStar(int starCount)
	{
		// This shows the first starCount star sprites and hides the rest. For example, with 5
		// sprites and starCount 3, sprites 0 to 2 are shown and 3 and 4 are hidden. A count of 0
		// hides them all.
		for (int i = 0; i < spriteStarList.Length; i++) {
			if (i < starCount) {
				spriteStarList[i].gameObject.SetActive(true);
			}
			else {
				spriteStarList[i].gameObject.SetActive(false);
			}
		}
	}

	public override void OnButtonClick(GameObject senderObject)
	{
		Debug.Log(gameObject.name+ " OnButtonClick: " + myType.ToString() + ": " + mySubType.ToString());
	
		switch (myType) {
		case eCHARTSCROLL.HERO:
			ShowPopup_Hero();
			break;
		case eCHARTSCROLL.SQUAD:
			ShowPopup_Squad();
			break;
		case eCHARTSCROLL.ENEMY:
			// The wrapper sets chapter before calling SetEnemy, so it matches the chapter row this
			// cell belongs to.
			ShowPopup_Enemy(chapter);
			break;
		case eCHARTSCROLL.ADDON:
			ShowPopup_Addon();
			break;
		default:
			break;
		}
	}
	
	void ShowPopup_Hero()
	{
		// The popup is created under the controller's transform and cached on the controller, so
		// every cell shares one instance.
		if (myController.popup_Hero_Skill_Info == null) {
			GameObject newPopupObj = PopupManager.MakePopup(ePOPUP.UNITDETAIL_HERO, myController.thisTransform);
			myController.popup_Hero_Skill_Info = (Popup_Hero_Skill_Info)newPopupObj.GetComponent<Popup_Hero_Skill_Info>();
		}
		myController.popup_Hero_Skill_Info.Popup_SkillSet((eHEROPREFAB)mySubType);
	}
	
	void ShowPopup_Squad()
	{
		if (myController.popup_Unit_Skill_Info == null) {
			GameObject newPopupObj = PopupManager.MakePopup(ePOPUP.UNITDETAIL_SQUAD, myController.thisTransform);
			myController.popup_Unit_Skill_Info = (Popup_Unit_Skill_Info)newPopupObj.GetComponent<Popup_Unit_Skill_Info>();
		}
		myController.popup_Unit_Skill_Info.Popup_SkillSetUnit((eUNITPREFAB)mySubType);
	}
	
	void ShowPopup_Enemy(int chapter)
	{
		// Enemies reuse the squad detail popup and its cached field, so squad and enemy clicks
		// drive the same popup object.
		if (myController.popup_Unit_Skill_Info == null) {
			GameObject newPopupObj = PopupManager.MakePopup(ePOPUP.UNITDETAIL_SQUAD, myController.thisTransform);
			myController.popup_Unit_Skill_Info = (Popup_Unit_Skill_Info)newPopupObj.GetComponent<Popup_Unit_Skill_Info>();	
		}
		myController.popup_Unit_Skill_Info.Popup_SkillSetEnemy((eENEMY)mySubType, chapter);
	}

	void ShowPopup_Addon()
	{
		if (myController.popup_AddonInfo == null)
		{
			GameObject newPopupObj = PopupManager.MakePopup(ePOPUP.ADDONINFO, myController.thisTransform);
			myController.popup_AddonInfo = newPopupObj.GetComponent<Popup_AddonInfo>();
		}
		myController.popup_AddonInfo.Initialize((eADDON)mySubType);
	}
}

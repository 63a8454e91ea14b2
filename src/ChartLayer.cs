/*
 * Runs the chart screen layer with two main tabs, unit and gear, and three unit sub-tabs: hero,
 * squad and monster. Button clicks are matched by GameObject name. Each tab change swaps the old
 * button back to its normal sprite, highlights the new one, and asks ChartListController to
 * reload. The gear tab shows the addon list, and the sub-tab buttons are visible only under the
 * unit tab.
 */
using UnityEngine;

public class ChartLayer : ZLayer 
{
	public UIButton[] tabButtonList;
	public GameObject subButtnObj;
	
	public ChartListController chartListController;
	
	/// <summary>
	/// The order of this enum matches tabButtonList and both sprite arrays, and the sub-tab buttons
	/// start at index 2.
	/// </summary>
	public enum eBUTTON
	{
		UNIT,
		GEAR,
		HERO,
		SQUAD,
		MONSTER,
		MAX,
	}

	string[] STR_BUTTON_SPRITE_ON = new string[]{
		@"UnitBtn_Down",
		@"GearBtn_Down",
		@"Unit_HeroBtn_Down",
		@"Unit_SquadBtn_Down",
		@"Unit_MonsterBtn_Down",
	};
	
	string[] STR_BUTTON_SPRITE_OFF = new string[]{
		@"UnitBtn_Nor",
		@"GearBtn_Nor",
		@"Unit_HeroBtn_Nor",
		@"Unit_SquadBtn_Nor",
		@"Unit_MonsterBtn_Nor",
	};
	
	eCHART_MAIN mainTab;
	eCHART_SUB subTab;
	
	static string STR_SPRITE_DUMMY	= "ClassIcon_Dummy";
		
	void SetMainTab(eCHART_MAIN newMain)
	{
		// The previous tab's button must be reset before mainTab is overwritten, or its
		// highlighted sprite would stay on.
		tabButtonList[(int)mainTab].normalSprite = STR_BUTTON_SPRITE_OFF[(int)mainTab];
		
		mainTab = newMain;
		tabButtonList[(int)mainTab].normalSprite = STR_BUTTON_SPRITE_ON[(int)mainTab];

		// Returning to the unit tab reloads whichever sub-tab was last selected.
		if (mainTab == eCHART_MAIN.UNIT) {
			ReloadSubtab();
		}
		else {
			chartListController.Reload(eCHARTSCROLL.ADDON);
		}
		subButtnObj.gameObject.SetActive(mainTab == eCHART_MAIN.UNIT);
	}
	
	void SetSubTab(eCHART_SUB newSub)
	{
		// Sub-tab value n maps to button 2+n, skipping the two main-tab buttons.
		int buttonIndex = 2+(int)subTab;
		tabButtonList[buttonIndex].normalSprite = STR_BUTTON_SPRITE_OFF[buttonIndex];
		
		subTab = newSub;
		
		buttonIndex = 2+(int)subTab;
		// Reload does nothing when the list type has not changed, so clicking the current sub-tab
		// again does not rebuild the list.
		ReloadSubtab();
		tabButtonList[buttonIndex].normalSprite = STR_BUTTON_SPRITE_ON[buttonIndex];
	}
	
	void ReloadSubtab()
	{
		switch (subTab)
		{
		case eCHART_SUB.HERO:
			chartListController.Reload(eCHARTSCROLL.HERO);
			break;
		case eCHART_SUB.SQUAD:
			chartListController.Reload(eCHARTSCROLL.SQUAD);
			break;
		case eCHART_SUB.MONSTER:
			chartListController.Reload(eCHARTSCROLL.ENEMY);
			break;
		default:
			// Any unmatched sub-tab value falls back to the enemy list.
			chartListController.Reload(eCHARTSCROLL.ENEMY);
			break;
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();
		// This removes the HUD co-layer while the chart screen is shown.
		_layerController.RemoveCoLayer(eLAYER.HUD);
		
		chartListController.Initialize();
		// The hero list is shown first, and Initialize on the controller must come before any
		// Reload.
		chartListController.Reload(eCHARTSCROLL.HERO);
	}
	
	public override void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		base.OnButtonClick(senderObject);
		
		if(senderObject.name.CompareTo("Button_Unit") == 0) {
			SetMainTab(eCHART_MAIN.UNIT);
		}
		else if (senderObject.name.CompareTo("Button_Gear") == 0) {
			SetMainTab(eCHART_MAIN.GEAR);
		}
		else if (senderObject.name.CompareTo("Button_Hero") == 0) {
			SetSubTab(eCHART_SUB.HERO);
		}
		else if (senderObject.name.CompareTo("Button_Squad") == 0) {
			SetSubTab(eCHART_SUB.SQUAD);
		}
		else if (senderObject.name.CompareTo("Button_Monster") == 0) {
			SetSubTab(eCHART_SUB.MONSTER);
		}
	}

}

/*
 * Builds the inventory screen's scrolling grid of items for the selected tab and addon sub-tab,
 * and controls its upgrade, sell and equip popups. Initialize hides the popups, loads the item
 * prefab and calls Reload. SetTab and SetAddonTab change the layer's state and call Reload only
 * when the value actually changes. Reload destroys the previous grid children, adds one child per
 * item through ReloadItemList, pads the grid with blank slots up to MIN_ITEM_COUNT, and finally
 * resets the grid and scroll position through GridRepositon.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryLayer : ZLayer
{
	/// <summary>
	/// MAX serves as "no sub-tab" in GetItemCount. ALL and MAX both fall through to the full addon
	/// list.
	/// </summary>
	public enum SUB_TAB
	{
		ALL,
		WEAPONARY,
		ARMOR,
		MAX,
	}
	
	/// <summary>
	/// Minimum number of slots the grid shows. Empty slots are padded with blank items.
	/// </summary>
	public const int MIN_ITEM_COUNT = 20;
	public UIGrid scrollGrid;
	public Transform scrollGridTransform;
	public UIScrollView uiScrollView;
	public GameObject inventoryScrollObject;
	
	public Popup_UpgradeSelection popup_UpgradeSelection;
	public Popup_Inventory_Sell inventory_Sell;
	public Popup_Inventory_Equip popup_InventoryEquip;
	public Popup_Inventory_Upgrade popup_InventoryUpgrade;
	public Popup_Inventory_Upgrade_Progress popup_UpgradeProgress;
	public Popup_Inventory_Upgrade_Finished popup_UpgradeFinished;
	
	private GameObject itemPrefab;
	
	
	/// <summary>
	/// Appended to the menu prefab base path to load the grid item prefab.
	/// </summary>
	private static string STR_PREFAB_ITEM		= "InventoryItem";

	private INVENTORY_TAB currentTab;
	private SUB_TAB subTab;
	private List<InventoryItem> itemList = new List<InventoryItem>();
	
	public override void Initialize()
	{
		base.Initialize();
		
		_layerController.RemoveCoLayer( eLAYER.HUD );
		
		MSing.m.inventoryLayer = this;
		Popup_Off();
		
		// AllObject Load
		itemPrefab	= ZUtil.LoadPrefabObject( ZCV.STR_BASE_LOCATION_PREFAB_MENU + STR_PREFAB_ITEM );

		Reload();
	}

	public void Popup_Off()
	{
		inventory_Sell.gameObject.SetActive( false );
		popup_InventoryEquip.gameObject.SetActive( false );
		popup_InventoryUpgrade.gameObject.SetActive( false );
        popup_UpgradeSelection.gameObject.SetActive(false);
		popup_UpgradeFinished.gameObject.SetActive(false);
		popup_UpgradeProgress.gameObject.SetActive(false);
	}

	/// <summary>
	/// Counts items straight from myInventoryData without touching the grid. subTab_ applies only
	/// to the ADDON tab and is independent of the layer's own subTab. Any tab that is not listed
	/// sums all four item types.
	/// </summary>
	public int GetItemCount(INVENTORY_TAB tab, SUB_TAB subTab_ = SUB_TAB.MAX)
	{
		int count = 0;
		switch (tab)
		{
		case INVENTORY_TAB.LICENSE:
			count = ZCV.m.myInventoryData.GetItemTypeCount(eITEM.LICENSE);
			break;
		case INVENTORY_TAB.MANUAL:
			count = ZCV.m.myInventoryData.GetItemTypeCount(eITEM.MANUAL);
			break;
		case INVENTORY_TAB.ADDON:
			switch (subTab_)
			{
			case SUB_TAB.WEAPONARY:
				count = ZCV.m.myInventoryData.GetItemWeaponaryCount();
				break;
			case SUB_TAB.ARMOR:
				count = ZCV.m.myInventoryData.GetItemArmorCount();
				break;
			default:
				count = ZCV.m.myInventoryData.GetItemTypeCount(eITEM.ADDON);
				break;
			}
			break;
		case INVENTORY_TAB.MATERIAL:
			count = ZCV.m.myInventoryData.GetItemTypeCount(eITEM.MATERIAL);
			break;
		default:
			count =  ZCV.m.myInventoryData.GetItemTypeCount(eITEM.LICENSE);
			count += ZCV.m.myInventoryData.GetItemTypeCount(eITEM.MANUAL);
			count += ZCV.m.myInventoryData.GetItemTypeCount(eITEM.ADDON);
			count += ZCV.m.myInventoryData.GetItemTypeCount(eITEM.MATERIAL);
			break;
		}
		return count;
	}

	public void Reload()
	{
		for (int i=0; i<itemList.Count; i++)
		{
			// DestroyImmediate removes the old children at once. With Destroy, they would linger
			// until the end of the frame and still be laid out by the Reposition call at the end
			// of Reload.
			DestroyImmediate( itemList[i].gameObject );
		}
		itemList.Clear();

		int count = 0;
		switch (currentTab)
		{
		case INVENTORY_TAB.LICENSE:
			count += ReloadItemList(eITEM.LICENSE);
			break;
		case INVENTORY_TAB.MANUAL:
			count += ReloadItemList(eITEM.MANUAL);
			break;
		case INVENTORY_TAB.ADDON:
			count += ReloadItemList(eITEM.ADDON);
			break;
		case INVENTORY_TAB.MATERIAL:
			count += ReloadItemList(eITEM.MATERIAL);
			break;
		default:
			count += ReloadItemList(eITEM.LICENSE);
			count += ReloadItemList(eITEM.MANUAL);
			count += ReloadItemList(eITEM.ADDON);
			count += ReloadItemList(eITEM.MATERIAL);
			break;
		}

		// Pads with blank slots. For example, 13 real items add 20 - 13 = 7 blanks. Every blank
		// shares the same InventoryData of type eITEM.MAX.
		if (count < MIN_ITEM_COUNT)
		{
			GameObject itemObj;
			InventoryItem item;
			InventoryData data = new InventoryData(eITEM.MAX, 0, 0);
			int	loopCount = MIN_ITEM_COUNT - count;
			for (int i=0; i<loopCount; i++)
			{
				itemObj = NGUITools.AddChild (scrollGridTransform.gameObject, itemPrefab);
				item	= itemObj.transform.GetComponent<InventoryItem>();
				item.SetItem( data, -1);
				item.gameObject.SetActive( true );
				itemList.Add( item );
			}
		}

		GridRepositon();
	}

	/// <summary>
	/// Adds one grid child per entry of the chosen list and returns how many were added. The
	/// layer's subTab is consulted only for ADDON.
	/// </summary>
	private int ReloadItemList(eITEM itemType)
	{
		GameObject itemObj;
		InventoryItem item;
		List<InventoryData> infoList = null;
		switch (itemType)
		{
		case eITEM.ADDON:
			switch (subTab)
			{
			case SUB_TAB.WEAPONARY:
				infoList = ZCV.m.myInventoryData.GetItemWeaponaryList();
				break;
			case SUB_TAB.ARMOR:
				infoList = ZCV.m.myInventoryData.GetItemArmorList();
				break;
			default:
				infoList = ZCV.m.myInventoryData.GetItemTypeList(itemType);
				break;
			}
			break;
		default:
			infoList = ZCV.m.myInventoryData.GetItemTypeList(itemType);
			break;
		}

		for (int i=0; i<infoList.Count; i++)
		{
			itemObj = NGUITools.AddChild (scrollGridTransform.gameObject, itemPrefab);
			item	= itemObj.transform.GetComponent<InventoryItem>();
			item.SetItem( infoList[i], -1);
			item.gameObject.SetActive( true );
			itemList.Add( item );
		}
		
		return infoList.Count;
	}

	/// <summary>
	/// Toggles every grid child, padding included. With the default argument, every child is
	/// hidden. The grid is re-laid out afterwards.
	/// </summary>
	public void ControlAllItem( bool isAllActive = false )
	{
		for (int i=0; i<scrollGridTransform.childCount; i++)
		{
			scrollGridTransform.GetChild( i ).gameObject.SetActive( isAllActive );
		}
		GridRepositon();
	}

	/// <summary>
	/// Switching tabs keeps the previous subTab value, so returning to ADDON shows the last chosen
	/// sub-tab.
	/// </summary>
	public void SetTab(INVENTORY_TAB newTab)
	{
		if (currentTab != newTab)
		{
			currentTab = newTab;
			Reload();
		}
	}
	
	/// <summary>
	/// Ignored unless the ADDON tab is current.
	/// </summary>
	public void SetAddonTab(SUB_TAB newSubTab)
	{
		if (currentTab == INVENTORY_TAB.ADDON && subTab != newSubTab)
		{
			subTab = newSubTab;
			Reload();
		}
	}

	public void GridRepositon()
	{
		//스크롤 뷰 위치 리셋, 처음위치로!
		scrollGridTransform.parent.gameObject.SetActive(false);	
		// The grid is laid out only after its parent is reactivated.
		scrollGridTransform.parent.gameObject.SetActive(true);	
		scrollGrid.Reposition(); //그리드 재배치	
		uiScrollView.ResetPosition();
		Debug.Log("UIGrid Reposition");
	}

	/// <summary>
	/// Unlike the other layers here, base.OnButtonClick is not called. Every click closes the squad
	/// skill info popup if that list layer is present.
	/// </summary>
	public override void OnButtonClick( GameObject senderObject )
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		_layerController.DisableSkillInfoPopup();
		if( senderObject.name == "Button_Close" )
		{
		}
		
		
	}

	/// <summary>
	/// Only LICENSE and MANUAL open the upgrade selection popup. The scroll area is hidden in every
	/// case, including the asserting default branch. DisablelectionPopup reverses this.
	/// </summary>
	public void EnableSelectionPopup(eITEM selectionItem, MySquadInfo mySquadInfo_)
	{
		switch (selectionItem)
		{
		case eITEM.LICENSE:
		case eITEM.MANUAL:
            popup_UpgradeSelection.Initialize(this, selectionItem, mySquadInfo_.index);
			break;
		default:
			ZDebug.Assert ( false, "HEY!!!" );
			break;
		}
		inventoryScrollObject.gameObject.SetActive(false);
	}

	public void DisablelectionPopup()
	{
		inventoryScrollObject.gameObject.SetActive(true);
		popup_UpgradeSelection.gameObject.SetActive(false);
	}
}

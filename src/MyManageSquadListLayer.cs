/*
 * Runs the squad-management screen. Initialize swaps the HUD co-layer for the squad-list and
 * inventory-list co-layers, keeps the InventoryLayer that AddCoLayer returns, and fills the unit
 * and item count labels. Clicks are routed by GameObject name. Each tab or sub-tab button changes
 * what the inventory layer shows and rewrites the item count to match. Back clears the stored
 * inventory reference, removes both co-layers and then runs the inherited back handling.
 * SetSelectionPopup forwards to the stored inventory layer, so it only works between Initialize
 * and Back.
 */
using UnityEngine;

public class MyManageSquadListLayer : ZLayer 
{
	public MyManageInventoryController myManageInventoryController;
	/// <summary>
	/// Set in Initialize from an "as" cast, which yields null if the added layer is not an
	/// InventoryLayer. It is set back to null on Back.
	/// </summary>
	InventoryLayer inventoryLayer;
	public UILabel unitCount;
	public UILabel itemCount;

	public override void Initialize ()
	{
		base.Initialize ();
		_layerController.RemoveCoLayer(eLAYER.HUD);

		_layerController.AddCoLayer( eLAYER.MANAGE_SQUAD_LIST );

		// 무조건 넣음
		inventoryLayer = _layerController.AddCoLayer( eLAYER.INVENTORY_LIST) as InventoryLayer ;

		// Shown as owned over cap; for example, 12 squads with a cap of 30 reads "12 / 30".
		unitCount.text = ZCV.m.squadData.Count.ToString ()+ " / " + ZCV.m.xmlManager.GetPlayInfoParser().GetMaxSquadCount();
		// The ALL tab combined with SUB_TAB.MAX is the query used for the whole inventory. It uses
		// the same "count / cap" format as the unit label.
		itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ALL, InventoryLayer.SUB_TAB.MAX).ToString() + " / " + ZCV.m.xmlManager.GetPlayInfoParser().GetMaxInventoryCount();
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		// 다른 버튼 누를떄 스킬 팝업 창 제거
		_layerController.DisableSkillInfoPopup();

		if( senderObject.name == "Button_back") 
		{
			// Order on Back: drop the reference, remove the inventory list, remove the squad list,
			// then run the inherited back step.
			inventoryLayer = null;

			_layerController.RemoveCoLayer( eLAYER.INVENTORY_LIST );			
			_layerController.RemoveCoLayer( eLAYER.MANAGE_SQUAD_LIST );
			
			OnButtonClick_back();
		}
		// Side Button
		else if( senderObject.name.CompareTo("Button_List_Side_All") == 0 ) 
		{
			// The All tab is the only side tab that keeps the " / cap" suffix.
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ALL, InventoryLayer.SUB_TAB.MAX).ToString() + " / " + ZCV.m.xmlManager.GetPlayInfoParser().GetMaxInventoryCount();
			inventoryLayer.SetTab( INVENTORY_TAB.ALL );

		 
		}
		else if( senderObject.name.CompareTo("Button_List_Side_ClassUpgrade") == 0 ) 
		{
			// The category tabs show the bare count without a cap, so the label format changes
			// when switching away from All.
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.LICENSE, InventoryLayer.SUB_TAB.MAX).ToString();
			inventoryLayer.SetTab( INVENTORY_TAB.LICENSE );
		 
		}
		else if( senderObject.name.CompareTo("Button_List_Side_SkillUpgrade") == 0 ) 
		{
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.MANUAL, InventoryLayer.SUB_TAB.MAX).ToString();
			inventoryLayer.SetTab( INVENTORY_TAB.MANUAL );
		 
		}
		else if( senderObject.name.CompareTo("Button_List_Side_Armor") == 0 ) 
		{
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ADDON, InventoryLayer.SUB_TAB.MAX).ToString();
			inventoryLayer.SetTab( INVENTORY_TAB.ADDON );		 
		}
		else if( senderObject.name.CompareTo("Button_List_Side_Material") == 0 ) 
		{
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.MATERIAL, InventoryLayer.SUB_TAB.MAX).ToString();
			inventoryLayer.SetTab( INVENTORY_TAB.MATERIAL );	 
		}

		// Top Button
		else if( senderObject.name.CompareTo("Button_List_Top_All") == 0 ) 
		{
			// Top buttons filter the ADDON items by sub-tab through SetAddonTab. They do not call
			// SetTab, so the main tab stays whichever was last chosen.
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ADDON, InventoryLayer.SUB_TAB.ALL).ToString();
			inventoryLayer.SetAddonTab( InventoryLayer.SUB_TAB.ALL );
		}
		else if( senderObject.name.CompareTo("Button_List_Top_Weapon") == 0 ) 
		{
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ADDON, InventoryLayer.SUB_TAB.WEAPONARY).ToString();
			inventoryLayer.SetAddonTab( InventoryLayer.SUB_TAB.WEAPONARY );			
		}
		else if( senderObject.name.CompareTo("Button_List_Top_Armor") == 0 ) 
		{
			itemCount.text = inventoryLayer.GetItemCount(INVENTORY_TAB.ADDON, InventoryLayer.SUB_TAB.ARMOR).ToString();
			inventoryLayer.SetAddonTab( InventoryLayer.SUB_TAB.ARMOR );	
		}
	}

	/// <summary>
	/// true opens the inventory's selection popup for the given item and squad. false closes it and
	/// ignores the other two arguments.
	/// </summary>
	public void SetSelectionPopup( bool enable, eITEM selectionItem, MySquadInfo mysquadInfo )
	{
		if( enable ) inventoryLayer.EnableSelectionPopup( selectionItem, mysquadInfo );
		else inventoryLayer.DisablelectionPopup();
	}
}

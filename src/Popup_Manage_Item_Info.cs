/*
 * Shows details for the addon in one squad slot and lets the player detach it. SetItemInfo fills
 * the icon, price, title, description, level and star from that slot's addon. The Clear button
 * returns the addon to the inventory, empties the slot, saves both, and refreshes the inventory
 * and unit info views. Any button closes the popup.
 */
using UnityEngine;

public class Popup_Manage_Item_Info : MonoBehaviour {

	private UIButton[] btnList; 
	private const int POPUP_SORTING_ORDER = 115 ;

	public UILabel itemDesc;

	public UILabel itemPrice;

	public UILabel itemTitle;

	public UISprite sprite_Item;

	MySquadInfo mySquadInfo;

	int slotNumber;

	public UILabel lbl_Level;
	public UISprite spriteStar;

	public void SetItemInfo(MySquadInfo squadInfo, int slotNum)
	{
		this.gameObject.SetActive(true);
		this.mySquadInfo = squadInfo;
		this.slotNumber = slotNum;
		sprite_Item.spriteName = InventoryData.GetItemKey(eITEM.ADDON,(int)squadInfo.squad.GetSlotAddon(slotNum));
		itemPrice.text = ZUtil.GetValue(ZCV.m.xmlManager.GetShopParser().GetSellPriceAt(eITEM.ADDON,(int)squadInfo.squad.GetSlotAddon(slotNum))).ToString();
		itemDesc.text = InventoryData.GetItemDesc(eITEM.ADDON,(int)squadInfo.squad.GetSlotAddon(slotNum));

		this.itemTitle.text = Localization.Get(squadInfo.squad.GetSlotAddon(slotNum).ToString());
		this.lbl_Level.text = ZCV.m.xmlManager.GetAddonParser(squadInfo.squad.GetSlotAddon(slotNum)).GetLevel(squadInfo.squad.GetSlotAddon(slotNum)).ToString();
		SetStar(squadInfo.squad.GetSlotAddon(slotNum));
	}

	void SetStar(eADDON type)
	{
		int tempStar = AddonInfo.GetAddonStar(type);

		tempStar--;
		// A star count of N picks the sprite at index N − 1 in the atlas's sprite list, so a
		// 3-star addon uses the third sprite in list order.
		BetterList<string> _list = spriteStar.atlas.GetListOfSprites();

		this.spriteStar.spriteName = _list[tempStar];
	}

	void Start()
	{
		// Click handlers are attached to every child button only once, while btnList is still
		// unset.
		if( this.btnList == null )
		{
			this.btnList = this.transform.GetComponentsInChildren<UIButton>() ;
			for( int i = 0 ; i < this.btnList.Length ; i++ ) 
			{
				UIEventListener.Get( this.btnList[i].gameObject ).onClick += this.OnButtonClick ;
			}
		}
		
		this.GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER ;
	}
	
	private void OnButtonClick( GameObject senderObject )
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK ) ;

		if( senderObject.name == "Button_Clear" )
		{
			// The addon is added back before the slot is emptied. If the inventory refuses it, the
			// slot keeps its addon and the full-inventory message is shown instead.
			if( ZCV.m.myInventoryData.AddItem(eITEM.ADDON, (int)this.mySquadInfo.squad.GetSlotAddon(this.slotNumber),1,false))
			{
				ZCV.m.myInventoryData.SaveData(null);
				this.mySquadInfo.squad.SetSlotEmpty(this.slotNumber);
				ZCV.m.squadData.SaveData(null);
				MSing.m.inventoryLayer.Reload();
				MSing.m.myManageSquadController.popup_Manage_Unit_Info.Refresh_ItemSlot();
				MSing.m.popup_Toast.SetToast(Localization.Get("Item Detached"));
				MSing.m.myManageSquadController.popup_Manage_Unit_Info.UpdateStats();
			}
			else
			{
				MSing.m.popupManager.AddPopupOK(Localization.Get("INVENTORY_MAX_COUNT"),null);
			}
		}
		this.gameObject.SetActive( false ) ;
	}
}

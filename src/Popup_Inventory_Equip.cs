/*
 * A popup that equips an inventory addon into one of four slots of the squad held in
 * MSing.m.clickSquadInfo. Set_Equip checks that a squad is selected and that its level meets the
 * addon's required level. It then works out the new item's stat (damage for weapons, HP otherwise)
 * and, if allowed, lays out the slots through Set_SlotAble and shows the popup; otherwise it shows
 * a toast. Clicking a slot returns any addon already there to the inventory, fits the new one,
 * removes one from the inventory, saves both data sets and refreshes the inventory and unit info
 * views. Set_Equip must run before a click, since it sets mysquadInfo and inventoryData.
 */
using UnityEngine;
using System.Text;

public class Popup_Inventory_Equip : PopupBase
{
	public GameObject[] slotAble;
	public GameObject[] slot_EquipAble;
	
	public UILabel[] curretnItemStatusLableList;
	public UILabel[] newItemStatusLableList;
	
	public UISprite[] slot_Item;
	public UILabel[] lbl_itemLevel;
	public UISprite[] sprite_Star;
	
	public UIButton[] slot_Button;
	
	private MySquadInfo mysquadInfo;
	private InventoryData inventoryData;
	private AddonParser addonParser;
	/// <summary>
	/// Both are set in Set_Equip and read by Set_SlotAble to build the gain label for each slot.
	/// </summary>
	private bool isItemWeaponary;
	private float newItemStat;
	
	public void Set_Equip(  InventoryData itemData )
	{
		if( MSing.m.clickSquadInfo != null )
		{
			// Four slots are expected, matching the fixed loops of four below.
			ZDebug.Assert( slotAble.Length == 4 );

			bool enableCheck = false;
			mysquadInfo = MSing.m.clickSquadInfo;
			inventoryData = itemData;

			// addon level
			eADDON addType = (eADDON)itemData.subType;
			eADDONTYPE type = AddonInfo.GetAddonType( addType );
			addonParser = ZCV.m.xmlManager.GetAddonParser( type );
			// Equipping needs the addon's level to be at most the squad level; an addon level of 5
			// with a squad at level 4 shows the toast with "5".
			enableCheck = addonParser.GetLevel( addType ) <= mysquadInfo.squad.level;
			string reqLevel = addonParser.GetLevel( addType ).ToString( );

			//new Item Stat
			switch( type )
			{
			case eADDONTYPE.WEAPON:
				// Stats are cast to int before being stored, so gains are whole numbers.
				newItemStat = (int)mysquadInfo.squad.GetPercentDamage( addonParser.GetAddonPower( addType ), true );
				isItemWeaponary = true;
				break;
			// Any addon type other than WEAPON is compared on HP.
			default:
				newItemStat = (int)mysquadInfo.squad.GetPercentHP( addonParser.GetAddonHP( addType ), true );
				isItemWeaponary = false;
				break;
			}

			if( enableCheck )
			{
				Set_SlotAble( itemData );
				gameObject.SetActive( true );
			}
			else
			{
				MSing.m.popup_Toast.SetToast( string.Format( Localization.Get( "REQ_SQUAD_LEVEL" ),reqLevel) );
			}
		}
		else
		{
			MSing.m.popup_Toast.SetToast( Localization.Get("SELECT_SQUAD_FIRST"));
		}
	}
	
	private void Set_SlotAble( InventoryData itemData )
	{
		StringBuilder sb = new StringBuilder( );
		sb.Length = 0;
		for( int i = 0; i < 4; i++ )
		{
			// For a closed slot only its slotAble overlay is shown, and the slot's other widgets
			// are left unchanged.
			if( mysquadInfo.squad.IsSlotOpen( i ) )
			{
				float currentItemStat = 0f;
				slotAble[i].SetActive( false );
				newItemStatusLableList[i].gameObject.SetActive(true);
				// For an empty slot, currentItemStat stays 0, so the gain shown equals the full
				// new stat.
				if(mysquadInfo.squad.IsSlotEmpty(i))
				{
					slot_Button[i].normalSprite = "EquipPopup_EquipBtn";
					curretnItemStatusLableList[i].gameObject.SetActive(false);
					slot_Item[i].gameObject.SetActive( false );
				}
				else
				{
					slot_Button[i].normalSprite = "EquipPopup_ReplaceBtn";
					sb.Length = 0;
					AddonParser parser = ZCV.m.xmlManager.GetAddonParser( mysquadInfo.squad.GetSlotAddon(i) );
					// The current item's stat is chosen by its own addon type, which can differ
					// from the new item's type.
					if( AddonInfo.IsWeaponary( mysquadInfo.squad.GetSlotAddon(i) ) )
					{
						sb.Append(Localization.Get("DAMAGE"));
						currentItemStat = (int)mysquadInfo.squad.GetPercentDamage( parser.GetAddonPower( mysquadInfo.squad.GetSlotAddon(i) ), true );
					}
					else
					{
						sb.Append(Localization.Get("HP"));
						currentItemStat = (int)mysquadInfo.squad.GetPercentHP( parser.GetAddonHP( mysquadInfo.squad.GetSlotAddon(i) ), true );
					}
					sb.Append(" ");
					sb.Append(currentItemStat);
					
					curretnItemStatusLableList[i].text = sb.ToString( );
					
					curretnItemStatusLableList[i].gameObject.SetActive(true);
					
					string spriteName = mysquadInfo.squad.GetSlotAddon(i).ToString( );
					// Falls back to "W_DULL_1" when the atlas has no sprite named after the addon
					// enum.
					if( slot_Item[i].atlas.GetSprite( spriteName ) != null )
					{
						slot_Item[i].spriteName = mysquadInfo.squad.GetSlotAddon(i).ToString( );
					}
					else
					{
						slot_Item[i].spriteName = "W_DULL_1";
					}
					slot_Item[i].gameObject.SetActive( true );
					
					lbl_itemLevel[i].text = ZCV.m.xmlManager.GetAddonParser(  mysquadInfo.squad.GetSlotAddon(i) ).GetLevel(  mysquadInfo.squad.GetSlotAddon(i) ).ToString();
					
					SetStar( mysquadInfo.squad.GetSlotAddon(i), sprite_Star[i] );
					
				}
				if(	mysquadInfo.squad.CanSetSlotAddon( i, (eADDON)itemData.subType ) )
				{
					Debug.Log("MY ADDON : " + AddonInfo.GetAddonType( mysquadInfo.squad.GetSlotAddon( i ) ) );
					Debug.Log("ITEM DATA : " + AddonInfo.GetAddonType( (eADDON)itemData.subType ) );
					slot_EquipAble[i].SetActive( false );
					eADDONTYPE compareType = AddonInfo.GetAddonType( (eADDON)itemData.subType );
					// The equip-able marker is hidden when the slot already holds the same addon
					// type; otherwise it follows ItemEquipCheck.
					if( AddonInfo.GetAddonType( mysquadInfo.squad.GetSlotAddon( i ) ) == compareType )
					{
						slot_EquipAble[i].SetActive( false );
					}
					else
					{		
						slot_EquipAble[i].SetActive( ItemEquipCheck( i, itemData.subType ) );
					}

					sb.Length = 0;
					// A new stat of 120 against a current 100 gives +20, shown as the green tag,
					// "Power", " +20" and then "[-]".
					float gainItemStat = newItemStat - currentItemStat;

					if (gainItemStat > 0.0f)
					{
						sb.Append("[1DDB16]");	//greenyellow 
					}
					else if (gainItemStat < 0.0f)
					{
						sb.Append("[FF0000]");	//red
					}

					if (isItemWeaponary)
					{
						sb.Append(Localization.Get("Power"));
					}
					else
					{
						sb.Append(Localization.Get("Hp"));
					}

					sb.Append(" ");
					// The custom format gives "+20" for positive values, " -15" for negative ones
					// and " +0" for zero.
					sb.AppendFormat("{0:+0.#; -0.#; +0.#}", gainItemStat);
					// The closing tag is added only when a colour tag was opened, which happens
					// only for a non-zero gain.
					if (gainItemStat != 0.0f)
					{
						sb.Append("[-]");
					}

					newItemStatusLableList[i].text = sb.ToString( );
					
					newItemStatusLableList[i].gameObject.SetActive(true);
				}
				else
				{
					// Shown when CanSetSlotAddon refuses this slot for the item.
					slot_EquipAble[i].SetActive( true );
				}
				
			}
			else
			{
				slotAble[i].SetActive( true );
			}
			
		}
	}
	
	/// <summary>
	/// The star count is 1-based, so a 3-star addon uses entry 2 of the atlas sprite list; the list
	/// order decides the picture.
	/// </summary>
	void SetStar( eADDON type, UISprite spriteStar)
	{
		int star = AddonInfo.GetAddonStar(type);
		star--;
		BetterList<string> spriteNameList = spriteStar.atlas.GetListOfSprites();
		spriteStar.spriteName = spriteNameList[star];
	}
	
	
	
	// Use this for initialization
	public override void Start( ) 
	{
		base.Start( );
	}
	
	public override void OnButtonClick( GameObject senderObject )
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		if(senderObject.name == "Button_Close")
		{
			gameObject.SetActive( false );
		}
		else
		{
			if( senderObject == slot_Button[0].gameObject )
			{
				// eADDON.MAX marks an empty slot; a slot that holds an addon returns it to the
				// inventory under the new item's itemType.
				if( mysquadInfo.squad.GetSlotAddon(0) != eADDON.MAX )
				{
					ZCV.m.myInventoryData.AddItem( inventoryData.itemType, (int)mysquadInfo.squad.GetSlotAddon(0), 1, true);
				}
				mysquadInfo.squad.SetSlotAddon( 0, (eADDON)inventoryData.subType );
			}
			else if( senderObject == slot_Button[1].gameObject )
			{
				if( mysquadInfo.squad.GetSlotAddon(1) != eADDON.MAX )
				{
					ZCV.m.myInventoryData.AddItem( inventoryData.itemType, (int)mysquadInfo.squad.GetSlotAddon(1), 1, true);
				}
				mysquadInfo.squad.SetSlotAddon( 1, (eADDON)inventoryData.subType );
			}
			else if( senderObject == slot_Button[2].gameObject )
			{
				if( mysquadInfo.squad.GetSlotAddon(2) != eADDON.MAX )
				{
					ZCV.m.myInventoryData.AddItem( inventoryData.itemType, (int)mysquadInfo.squad.GetSlotAddon(2), 1, true);
				}
				mysquadInfo.squad.SetSlotAddon( 2, (eADDON)inventoryData.subType );
			}
			else if( senderObject == slot_Button[3].gameObject )
			{
				if( mysquadInfo.squad.GetSlotAddon(3) != eADDON.MAX )
				{
					ZCV.m.myInventoryData.AddItem( inventoryData.itemType, (int)mysquadInfo.squad.GetSlotAddon(3), 1, true);
				}
				mysquadInfo.squad.SetSlotAddon( 3, (eADDON)inventoryData.subType );
			}
			
			// Removes one of the equipped item from the inventory after the slot change; squad and
			// inventory data are then saved.
			ZCV.m.myInventoryData.AddItem( inventoryData.itemType, inventoryData.subType, -1, false);
			ZCV.m.squadData.SaveData();
			ZCV.m.myInventoryData.SaveData();
			
			MSing.m.inventoryLayer.Popup_Off( );
			MSing.m.inventoryLayer.Reload();
			UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.EQUIPIN );
			MSing.m.myManageSquadController.popup_Manage_Unit_Info.Refresh_ItemSlot();

			MSing.m.popup_Toast.SetToast( Localization.Get("Equipped"));

			// Changed the Unit Info
			MSing.m.myManageSquadController.popup_Manage_Unit_Info.UpdateStats();
		}
	}
	
	/// <summary>
	/// Returns true when any open slot holds an addon of the same type as the item.
	/// </summary>
	bool ItemEquipCheck(int slotIndex, int itemSubtype)
	{
		eADDON addon = (eADDON)itemSubtype;
		eADDONTYPE addonType = AddonInfo.GetAddonType(addon);
		
		bool check = false;
		for(int i = 0; i < 4; i++)
		{
			if(mysquadInfo.squad.IsSlotOpen(i))
			{
				if(AddonInfo.GetAddonType(mysquadInfo.squad.GetSlotAddon(i)) == addonType)
				{
					check = true;
				}
			}
		}
		return check;
	}
}

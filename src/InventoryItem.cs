/*
 * Displays one inventory slot. It picks the icon atlas by item type, falls back to a dummy icon
 * when the sprite is missing, and shows name and count, or star and level for addons. A click
 * opens the sell popup, or the upgrade popup when the slot was set with a squad index. eITEM.MAX
 * marks an empty slot and hides its content.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour
{
	private static Color COLOR_DISABLED = Color.gray;

	/// <summary>
	/// Indexed by (int)eITEM, so the order must match the enum; index 3 uses another atlas, and the
	/// last entry is NONE.
	/// </summary>
	public static string[] STR_ATLAS_NAME = new string[] {
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Weapon_And_Gears",	// Gear 는 이미지가 따로
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"itemicon/Inventory_Item_Atlas",
		"NONE"
	};
	
	/// <summary>
	/// Loads the atlas prefab on every call; the item type must fall within the table.
	/// </summary>
	public static UIAtlas GetAtlas(eITEM itemType) {
		GameObject atlasPrefab = (UnityEngine.Resources.Load(STR_ATLAS_NAME[(int)itemType], typeof(GameObject))) as GameObject;
		UIAtlas atlasObject = atlasPrefab.GetComponent<UIAtlas>();
		
		return atlasObject;
	}
	
	public UISprite spriteMain;
	public UISprite spriteStar;
	public UISprite sprite_Rank;

	public GameObject sprite_Level;
	public UILabel lbl_Level;

	public UILabel lblName;
	public UILabel lblCount;
	public UIButton btnMain;
	
	private InventoryData myInventoryData;
	public bool onDetailPopup = false;
	
	private eITEM _itemType;
	private int _subType;
	
	private int starCount;

	private int mySquadIndex = -1;

	public void OnClick() {
		// Checking btnMain.enabled lets SetEnable and empty slots block clicks.
		if (btnMain.enabled) {
			UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
			
			Debug.Log(gameObject.name+": "+myInventoryData.itemType+", "+myInventoryData.subType+", "+myInventoryData.count);
			
			if (!onDetailPopup) {
				MSing.m.inventoryLayer.inventory_Sell.SetItemPopup(myInventoryData, mySquadIndex);
			} else {
				// Licenses open the upgrade popup with true, and every other item with false.
				if (myInventoryData.itemType == eITEM.LICENSE) {
					MSing.m.inventoryLayer.popup_InventoryUpgrade.SetUpgrade(myInventoryData, true);
				} else {
					MSing.m.inventoryLayer.popup_InventoryUpgrade.SetUpgrade(myInventoryData, false);
				}
			}
			
			MSing.m.layerController.DisableSkillInfoPopup();
		}
	}
	
	public void SetEnable(bool enable) {
		btnMain.enabled = enable;
		if (enable) {
			spriteMain.color = Color.white;
		} else {
			// Disabled slots are tinted gray but still drawn.
			spriteMain.color = COLOR_DISABLED;
		}
	}

	public void SetRank(bool isNextClass)
	{
		sprite_Rank.gameObject.SetActive(true);

		if (isNextClass)
			sprite_Rank.spriteName = "Rank_Up";
		else
			sprite_Rank.spriteName = "Rank_Re";

	}
	
	private void SetEmptyItem()
	{
		spriteMain.enabled = false;
		btnMain.enabled = false;
		lblName.gameObject.SetActive(false);
		lblCount.gameObject.SetActive(false);
		spriteStar.gameObject.SetActive(false);
		sprite_Level.gameObject.SetActive(false);
	}
	
	public void SetItem(InventoryData itemData, int mySquadIndex_ = -1)
	{
		sprite_Rank.gameObject.SetActive (false);
		
		//empty item
		if (itemData.itemType == eITEM.MAX)
		{
			//do not set
			SetEmptyItem();
			
			return;
		}
		
		//not empty item
		mySquadIndex = mySquadIndex_;
		
		onDetailPopup = false;
		
		// Any squad index other than -1 switches clicks from the sell popup to the upgrade popup.
		if (mySquadIndex != -1)
			onDetailPopup = true;
		
		
		myInventoryData = itemData;
		
		_itemType = itemData.itemType;
		_subType = itemData.subType;
		
		//set atlas.
		string spriteName = InventoryData.GetItemKey(itemData);
		spriteMain.atlas = GetAtlas(itemData.itemType);
		
		// When the type's atlas lacks this sprite, the dummy icon is shown.
		if (spriteMain.atlas.GetSprite(spriteName) != null) {
			spriteMain.spriteName = spriteName;
		} else {
			//use dummy
			spriteMain.spriteName = "DummyIcon128x128";
		}
		
		//set star by type
		if (_itemType == eITEM.ADDON)
		{
			SetStar((eADDON)_subType);
			sprite_Level.SetActive(true);
			lbl_Level.text = ZCV.m.xmlManager.GetAddonParser((eADDON)_subType).GetLevel((eADDON)_subType).ToString();
			
			lblCount.gameObject.SetActive(false);
			lblName.gameObject.SetActive(false);
		}
		else
		{
			lblName.text = InventoryData.GetItemName(itemData);
			lblCount.text = itemData.count.ToString();
			
			spriteStar.gameObject.SetActive(false);
			sprite_Level.SetActive(false);
		}
	}
	
	private void SetStar(eADDON type)
	{
		starCount = AddonInfo.GetAddonStar(type);
		// Converts the 1-based star count to a 0-based sprite index: 2 stars give index 1.
		starCount--;
		
		BetterList<string> stars = spriteStar.atlas.GetListOfSprites();
		
		spriteStar.spriteName = stars[starCount];
	}
}

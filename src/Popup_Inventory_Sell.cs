/*
 * Runs an inventory popup where the player sells part or all of one item stack, or passes the item
 * on to the equip or upgrade popups. SetItemPopup must run first. It stores the item, looks up the
 * unit price, picks the addon or general icon, shows the material or normal check panel, and
 * resets the count to 1. Every child button's click reaches OnButtonClick, which branches on the
 * GameObject name. Add and subtract keep the count between 1 and the stack size. Selling adds
 * gold, removes the items, saves both, reloads the inventory list and closes the popup.
 */
using UnityEngine;

public class Popup_Inventory_Sell : MonoBehaviour {

	public GameObject process_Check;
	public GameObject process_Check_Material;
	public GameObject process_Finish;

	public UIButton button_Equip;

	public UISprite generalItemSprite;
	public UISprite addonItemSprite;
	public UILabel itemTitle;
	public UILabel itemPrice;
	public UILabel itemDesc;
	public UILabel itemCount;
	public UILabel itemCountLimit;

	public UILabel totalPrice;
	public UILabel lbl_Level;
	
	public GameObject sprite_Level;
	public UISprite spriteStar;

	public UILabel lbl_SellFinish_Qty;
	public UILabel lbl_SellFinish_Price;

	/// <summary>
	/// Also acts as a guard in Start, so click handlers are attached only once even if Start runs
	/// again.
	/// </summary>
	private UIButton[]	btnList = null;
	/// <summary>
	/// Stack size taken from the item in SetItemPopup; it is the upper bound for sellCount and the
	/// quantity used by sell-all.
	/// </summary>
	private int 		itemDataCount = 0;
	/// <summary>
	/// Written only through ZUtil.SetValue and read back with ZUtil.GetValue, never used as a raw
	/// number.
	/// </summary>
	private int			sellCount = 0;
	private int 		mySquadIndex;
	/// <summary>
	/// Indexed by (int)itemType, so only item types whose value is 0 to 3 have an entry; materials
	/// return before the lookup.
	/// </summary>
	private static string[] STR_SELL_SPRITE = new string[]{"GENERAL","Popup_UnitUpgradeBtn","Popup_SkillUpgradeBtn","Popup_EquipBtn"};

	private InventoryData myInventoryData = null;
	private int sellprice = 0;

	/// <summary>
	/// Remembers which check panel was shown, so Sell Process hides it and Cancel restores the same
	/// one.
	/// </summary>
	private bool materialFlag = false;
	private bool checkEquipFlag = false;

	private static PopupManager.PopupCloseDelegate popupCloseDelegate;
	#region MONO
	void Start() {
		if(btnList == null)
		{
			// Passing true includes inactive children, so buttons inside hidden panels such as the
			// finish panel are hooked as well.
			btnList = this.transform.GetComponentsInChildren<UIButton>(true);

			for (int i = 0; i < btnList.Length; i++)
			{
				btnList[i].duration = 0;
				UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
			}
		}
	}
	#endregion
	
	public int GetSellCount()
	{
		return ZUtil.GetValue (sellCount);
	}
	
	private void SetSellSprite(InventoryData itemData)
	{
		// Unit price comes from the shop parser by type and subtype and is cached in sellprice for
		// totals and the sale.
		sellprice = ZCV.m.xmlManager.GetShopParser ().GetSellPriceAt (itemData.itemType, itemData.subType);
		itemPrice.text = ZUtil.GetValue (sellprice).ToString ();
		// Materials keep the button's existing sprite.
		if(itemData.itemType == eITEM.MATERIAL)
			return;

		button_Equip.GetComponent<UISprite> ().spriteName = STR_SELL_SPRITE [(int)itemData.itemType];
		button_Equip.normalSprite = STR_SELL_SPRITE [(int)itemData.itemType];
	}

	public void SetItemPopup (InventoryData itemData, int mySquadIndex_){
	
		UISprite sprite = new UISprite();
		this.gameObject.SetActive (true);
		mySquadIndex = mySquadIndex_;
		myInventoryData = itemData;
		SetSellSprite (itemData);

		generalItemSprite.gameObject.SetActive(true);
		addonItemSprite.gameObject.SetActive(false);
		sprite = generalItemSprite;


		// Only addons show the level label and star sprite; every other type hides them.
		if (itemData.itemType == eITEM.ADDON) {
			generalItemSprite.gameObject.SetActive (false);
			sprite = addonItemSprite;
			addonItemSprite.gameObject.SetActive (true);
			sprite_Level.SetActive (true);
			lbl_Level.text = ZCV.m.xmlManager.GetAddonParser ((eADDON)itemData.subType).GetLevel((eADDON)itemData.subType).ToString ();
			spriteStar.gameObject.SetActive (true);
			SetStar ((eADDON)itemData.subType);
		} else {
			sprite_Level.SetActive (false);
			generalItemSprite.gameObject.SetActive (true);
			sprite = generalItemSprite;
			addonItemSprite.gameObject.SetActive (false);
			spriteStar.gameObject.SetActive (false);
		}
		if(itemData.itemType == eITEM.MATERIAL){
			materialFlag = true;
			process_Check.SetActive (false);
			process_Check_Material.SetActive (true);
		}else{
			materialFlag = false;
			process_Check_Material.SetActive (false);
			process_Check.SetActive (true);
		}
		process_Finish.SetActive (false);
		
		// For a stack of 7, the count starts at 1 and the labels read "1" and "/7".
		itemDataCount = itemData.count;
		sellCount = ZUtil.SetValue (1);;
		
		
		string itemKey = InventoryData.GetItemKey (itemData);

		// If the atlas has no sprite named after the item key, a placeholder icon is shown
		// instead.
		if (sprite.atlas.GetSprite (itemKey) != null) {
			sprite.spriteName = itemKey;
		} else {
			sprite.spriteName = "DummyIcon128x128";
		}
		
		itemTitle.text = InventoryData.GetItemName (itemData);
		itemCount.text = ZUtil.GetValue (sellCount).ToString ();
		itemCountLimit.text = "/" + itemDataCount.ToString ();
		if (!itemDesc.gameObject.activeInHierarchy) {
			itemDesc.gameObject.SetActive (true);
				}
		itemDesc.text = InventoryData.GetItemDesc (itemData);



	}

	private void CheckEquipitem(){
		button_Equip.normalSprite = "Popup_EquipBtn";
		checkEquipFlag = true;
	}
	private void EquipProcess(){
		CheckEquipitem ();
	}
	/// <summary>
	/// The caller passes the current count. For example, 4 with a stack of 5 becomes 5 and the
	/// total becomes 5 × price. At 5 nothing changes, so the count never exceeds the stack size.
	/// </summary>
	public void CountAdd(int count)
	{
		if(count < itemDataCount)
		{
			count++;
			sellCount = ZUtil.SetValue (count);
			itemCount.text = ZUtil.GetValue (sellCount).ToString ();
			totalPrice.text = (ZUtil.GetValue (sellCount) * ZUtil.GetValue (sellprice)).ToString ();
		}
	}
	
	/// <summary>
	/// Works like CountAdd with a floor of 1: a count of 2 becomes 1, and at 1 nothing changes.
	/// </summary>
	public void CountSubtract(int count)
	{
		if(count > 1)
		{
			count--;
			sellCount = ZUtil.SetValue (count);
			itemCount.text = ZUtil.GetValue (sellCount).ToString ();
			totalPrice.text = (ZUtil.GetValue (sellCount) * ZUtil.GetValue (sellprice)).ToString ();
		}
	}
	
	/// <summary>
	/// Resets only the count and its label; callers set totalPrice themselves.
	/// </summary>
	private void ResetData()
	{
		sellCount = ZUtil.SetValue (1);
		itemCount.text = ZUtil.GetValue (sellCount).ToString ();
	}
	
	private void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		if(senderObject.name == "Button_OK" || senderObject.name == "Button_Close")
		{
			this.gameObject.SetActive(false);
		}
		else if(senderObject.name == "Button_SellProcess")
		{
			if(materialFlag){
				process_Check_Material.SetActive(false);
			}else{
				process_Check.SetActive(false);
			}		
			// Shows the single-unit price, which matches the count that ResetData sets back to 1
			// below.
			totalPrice.text = ZUtil.GetValue (sellprice).ToString ();
			itemDesc.gameObject.SetActive(false);
			process_Finish.SetActive(true);
			lbl_SellFinish_Qty.text = Localization.Get ("SELL_QTY");
			lbl_SellFinish_Price.text = Localization.Get ("SELL_PRICE");
			ResetData ();
		}
		else if(senderObject.name == "Button_Sell")
		{
			// Gold is the selected count × unit price; 3 units at 20 gives 60.
			int sellGold = ZUtil.SetValue (ZUtil.GetValue (sellCount) * ZUtil.GetValue (sellprice));
			ZCV.m.gameData.AddGold(ZUtil.GetValue(sellGold));
			ZCV.m.gameData.SaveData (null);
			MSing.m.layerController.goldRubyRunLayer.UpdateValue ();

			// A negative count removes the sold units from the stack.
			ZCV.m.myInventoryData.AddItem (myInventoryData.itemType, myInventoryData.subType, -ZUtil.GetValue (sellCount), false);
			ZCV.m.myInventoryData.SaveData (null);
			InventoryLayer refObject = MSing.m.layerController.GetLayerRef (eLAYER.INVENTORY_LIST)as InventoryLayer;
			// Reloads the list so the reduced or emptied stack is shown before the popup closes.
			refObject.Reload ();

			MSing.m.popup_Toast.SetToast ("SOLD " + ZUtil.GetValue (sellCount)+ " " + InventoryData.GetItemName (myInventoryData) + " for " + ZUtil.GetValue (sellGold).ToString ()+Localization.Get ("GOLD"));
			Debug.Log ("SOLD " + ZUtil.GetValue (sellCount)+ " " + InventoryData.GetItemName (myInventoryData) + " for " + ZUtil.GetValue (sellGold).ToString ()+" Gold");
			this.gameObject.SetActive(false);
		}
		else if(senderObject.name == "Button_SellAll")
		{
			// Sell-all uses the whole stack size and ignores the selected count.
			int sellGold = ZUtil.SetValue (itemDataCount * ZUtil.GetValue (sellprice));
			ZCV.m.gameData.AddGold(ZUtil.GetValue(sellGold));
			ZCV.m.gameData.SaveData (null);
			MSing.m.layerController.goldRubyRunLayer.UpdateValue ();

			
			ZCV.m.myInventoryData.AddItem (myInventoryData.itemType, myInventoryData.subType, -itemDataCount, false);
			ZCV.m.myInventoryData.SaveData (null);
			InventoryLayer refObject = MSing.m.layerController.GetLayerRef (eLAYER.INVENTORY_LIST)as InventoryLayer;
			refObject.Reload ();
			
			MSing.m.popup_Toast.SetToast ("SOLD " + itemDataCount.ToString ()+ " " + InventoryData.GetItemName (myInventoryData) + " for " + ZUtil.GetValue (sellGold).ToString ()+Localization.Get ("GOLD"));
			Debug.Log ("SOLD " + itemDataCount.ToString ()+ " " + InventoryData.GetItemName (myInventoryData) + " for " + ZUtil.GetValue (sellGold).ToString ()+" Gold");
			this.gameObject.SetActive(false);
		}
		else if(senderObject.name == "Button_Cancel")
		{
			// Goes back from the finish panel to the check panel that was shown before, restoring
			// the description and a count of 1.
			process_Finish.SetActive(false);
			if(materialFlag){
				process_Check_Material.SetActive(true);
			}else{
				process_Check.SetActive(true);
			}
			itemDesc.gameObject.SetActive(true);
			ResetData();
		}
		else if(senderObject.name == "Button_Add")
		{
			CountAdd(ZUtil.GetValue (sellCount));
		}
		else if(senderObject.name == "Button_Subtract")
		{
			CountSubtract(ZUtil.GetValue (sellCount));
		}
		else if(senderObject.name == "Button_Equip")
		{
			// All equip and upgrade paths need a selected squad; without one, only a toast is
			// shown.
			if(MSing.m.clickSquadInfo != null){
				if (myInventoryData.itemType == eITEM.ADDON) {
					MSing.m.inventoryLayer.popup_InventoryEquip.closeDelegate = delegate(GameObject go, int closeData) {
						Debug.Log("SDFSDF");
					};
					MSing.m.inventoryLayer.popup_InventoryEquip.Set_Equip (myInventoryData);
				} else if (myInventoryData.itemType == eITEM.LICENSE) {
					bool boolflag = false;
					System.Collections.Generic.List<InventoryData> list = null;
					// The squad level is lowered by one unless the experience ratio reaches 0.99.
					// For example, level 5 at ratio 0.5 looks up licenses for level 4.
					int squadIndex = ZCV.m.squadData.GetLevel(MSing.m.clickSquadInfo.index);
					if(MSing.m.clickSquadInfo.squad.GetExpRatio () < 0.99f){
						squadIndex -= 1;
					}
					System.Collections.Generic.Dictionary<int, eLICENSE> dic = ZCV.m.myInventoryData.FindLicense (squadIndex,eSQUADTYPE.MAX);
					
					// 내 라이센스들과
					list = ZCV.m.myInventoryData.GetItemTypeList(eITEM.LICENSE);
					// Opens the upgrade popup for the first owned license whose list index is a
					// key in dic and whose subtype matches this item; if none matches, a toast
					// says the license cannot be used.
					for (int i = 0; i < list.Count; i++) {
						if (dic.ContainsKey (i)) {
							if (list [i].subType == myInventoryData.subType){
								MSing.m.inventoryLayer.popup_InventoryUpgrade.SetUpgrade (myInventoryData, true);
								boolflag = true;
								break;
							}
						}
					}
					
					if (!boolflag) {
						MSing.m.popup_Toast.SetToast(Localization.Get("CANNOT_USE_LICENSE"));
					}
				} else if (myInventoryData.itemType == eITEM.MANUAL) {
					MSing.m.inventoryLayer.popup_InventoryUpgrade.SetUpgrade (myInventoryData, false);
				}
			} else {
				MSing.m.popup_Toast.SetToast (Localization.Get ("SELECT_SQUAD_FIRST"));
			}
		}

	}

	/// <summary>
	/// The star count is 1-based and indexes the star atlas's sprite list, so 3 stars picks a[2]; a
	/// count below 1 would give a negative index.
	/// </summary>
	void SetStar(eADDON type){
		int cost = AddonInfo.GetAddonStar (type);
		cost = cost - 1;
		BetterList<string> a = spriteStar.atlas.GetListOfSprites ();
		spriteStar.spriteName = a[cost];

	}


}

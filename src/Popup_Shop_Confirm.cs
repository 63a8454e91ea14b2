/*
 * Shows a purchase confirmation for a shop item and carries out the purchase when OK is pressed.
 * BuyItem stores the item and builds the prompt text. OnButtonClick then either starts a store
 * purchase for ruby and premium items, or pays with in-game gold or rubies and grants the item.
 * Store purchases run as a chain of callbacks: Purchase, then Consume on success, then
 * IAPManager.BuyRubyFinalize. A loading overlay is raised first, and the failure handlers remove
 * it. Messages go to the menu singletons when the loaded scene name contains "menu" and to the
 * game singletons otherwise.
 */
using UnityEngine;
using System.Text;

public class Popup_Shop_Confirm : MonoBehaviour
{
	private const int POPUP_SORTING_ORDER = 115;
	private UIButton[] btnList;
	public UILabel itemTitle;
	/// <summary>
	/// Set by BuyItem and read by every later handler, so BuyItem must run before the OK button or
	/// any purchase callback.
	/// </summary>
	private ShopItemData myItemData;
	/// <summary>
	/// Set only for ruby and premium items, which are cast to IAPItemData. The store callbacks use
	/// its product id.
	/// </summary>
	private IAPItemData myIAPData;

	public void BuyItem(ShopItemData itemData)
	{
		gameObject.SetActive(true);
		myItemData = itemData;
		sPrice priceInfo = itemData.priceInfo;

		StringBuilder sb = new StringBuilder();
		sb.Length = 0;

		// Each branch picks a localized format string whose placeholders the arguments fill in
		// order; for gold that is the count, then the price.
		if(itemData.itemType == eITEM.RUBY)
		{
			myIAPData = myItemData as IAPItemData;
			sb.AppendFormat(Localization.Get("IAP_BUY_RUBY"), ZUtil.GetValue(priceInfo.count), ZUtil.GetValueF(myIAPData.price));
		}
		else if(itemData.itemType == eITEM.GOLD)
		{
			sb.AppendFormat(Localization.Get("IAP_BUY_GOLD"), ZUtil.GetValue(priceInfo.count), ZUtil.GetValue(priceInfo.price));
		}
		else if(itemData.itemType == eITEM.RUN)
		{
			sb.AppendFormat(Localization.Get("IAP_BUY_BANNER"), ZUtil.GetValue(priceInfo.count), ZUtil.GetValue(priceInfo.price));
		}
		else if((itemData.itemType == eITEM.OTHER && myItemData.subType == (int)eGENERAL.USER_HOOK_30) ||
			(itemData.itemType == eITEM.OTHER && myItemData.subType == (int)eGENERAL.USER_HOOK_FIRST))
		{
			myIAPData = myItemData as IAPItemData;
			sb.AppendFormat(Localization.Get("IAP_BUY_PREMIUM"), ZUtil.GetValue(priceInfo.count), InventoryData.GetItemName(itemData.itemType, itemData.subType), ZUtil.GetValueF(myIAPData.price));
		}
		else
		{
			string strType = Localization.Get("RUBY");
			if(priceInfo.isGold)
			{
				strType = Localization.Get("GOLD");
			}
			sb.AppendFormat(Localization.Get("IAP_BUY_OTHER"), 
			                  ZUtil.GetValue(priceInfo.count), 
			                  InventoryData.GetItemName(itemData.itemType, itemData.subType), 
			        ZUtil.GetValue(priceInfo.price), strType);
		}
		itemTitle.text = sb.ToString();
	}

	void Start()
	{
		if (btnList == null)
		{
			btnList = transform.GetComponentsInChildren<UIButton>();
			for (int i = 0; i < btnList.Length; ++i)
			{
				UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
			}
		}

		// Sorting order 115 draws this panel above panels with lower orders.
		GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER;
	}

	private void OnButtonClick(GameObject senderObject)
	{
		if (Application.loadedLevelName.Contains("menu"))
		{
			UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		}
		Debug.Log (senderObject.name);

		if (senderObject.name == "Button_OK")
		{
			// Ruby and both premium items go through the store instead of in-game currency.
			if (myItemData.itemType == eITEM.RUBY || (myItemData.itemType == eITEM.OTHER && myItemData.subType == (int)eGENERAL.USER_HOOK_30) ||
			    (myItemData.itemType == eITEM.OTHER && myItemData.subType == (int)eGENERAL.USER_HOOK_FIRST))
			{
				// The 30-tier premium item is bought only when Reup_USER_HOOK_30 returns true.
				// Otherwise the return skips the close at the end, so the popup stays open.
				if (myItemData.itemType == eITEM.OTHER && myItemData.subType == (int)eGENERAL.USER_HOOK_30 && !ZCV.m.shopItemManager.Reup_USER_HOOK_30())
				{
					if (Application.loadedLevelName.Contains("menu"))
					{
						MSing.m.popup_Toast.SetToast(Localization.Get("HOOK_30_CANNOT_BUY"));
					}
					return;
				}
				BuyIAP();
			}
			else
			{
				// The inventory limit applies only to items stored in the inventory; gold, run,
				// OTHER and commander skill purchases skip it. A full inventory returns early and
				// leaves the popup open.
				if (myItemData.itemType != eITEM.GOLD && myItemData.itemType != eITEM.RUN && 
				    myItemData.itemType != eITEM.OTHER && myItemData.itemType != eITEM.COMMANDER_SKILL && !ZCV.m.myInventoryData.CanAddItem())
				{
					MSing.m.popupManager.AddPopupOK(Localization.Get("INVENTORY_MAX_COUNT"));
					return;
				}

				sPrice priceInfo;
				priceInfo = new sPrice();
				priceInfo = myItemData.priceInfo;
				// The working copy carries the decoded price. BuyItem takes it by ref, and the
				// quest progress below reads priceInfo.price after that call.
				priceInfo.price = ZUtil.GetValue(priceInfo.price);

				if (ZCV.m.gameData.BuyItem(ref priceInfo))
				{
					// Gem purchases add the rubies spent to the USE_GEM quest.
					if(!myItemData.priceInfo.isGold)
					{
						ZCV.m.questManager.AddAchieve(eQUEST.USE_GEM, priceInfo.price);
						ZCV.m.questManager.SaveData();
					}
					// Gold and run amounts go to the wallet, and three GENERAL subtypes turn on
					// double gold. Other GENERAL subtypes grant nothing here, and all other types
					// go to the inventory.
					switch(myItemData.itemType)
					{	
					case eITEM.GOLD:
						ZCV.m.gameData.AddGold(ZUtil.GetValue(myItemData.priceInfo.count));
						break;
					case eITEM.RUN:
						ZCV.m.gameData.AddRun(ZUtil.GetValue(myItemData.priceInfo.count));
						break;
					case eITEM.GENERAL:
						if(myItemData.subType == (int)eGENERAL.GOLD_2X_01 ||
						   myItemData.subType == (int)eGENERAL.GOLD_2X_02 ||
						   myItemData.subType == (int)eGENERAL.GOLD_2X_07)
						{
						   ZCV.m.shopItemManager.Set_2X_GOLD((eGENERAL)myItemData.subType);
							Debug.LogError("Set_2X_GOLD");
						}
						break;
					default:
						Debug.Log("myItemData.itemType : " + myItemData.itemType 
						          + " myItemData.subType : " + myItemData.subType 
						          + " myItemData.priceInfo.count : " + ZUtil.GetValue(myItemData.priceInfo.count));
						ZCV.m.myInventoryData.AddItem(myItemData.itemType, myItemData.subType, ZUtil.GetValue(myItemData.priceInfo.count));
						ZCV.m.myInventoryData.SaveData();
						break;
					}
					ZCV.m.gameData.SaveData();
					if (Application.loadedLevelName.Contains("menu"))
					{
						MSing.m.layerController.goldRubyRunLayer.UpdateValue();
						MSing.m.popup_Toast.SetToast(InventoryData.GetItemName(myItemData.itemType, myItemData.subType) + " Purchased.");
					}

					ZAdbrix.FirstTimeExperience("Item Buy");
					ZAdbrix.Retention(myItemData.ToString());
				}
				else
				{
					if (Application.loadedLevelName.Contains("menu"))
					{
						if (myItemData.priceInfo.isGold)
						{
							MSing.m.popup_Toast.SetToast(Localization.Get("NEED_MORE_GOLD"));
						}
						else
						{
							MSing.m.popup_Toast.SetToast(Localization.Get("NEED_MORE_GEM"));
						}
					}
				}
			}
		}

		// Reached after OK unless an early return fired, including after a store purchase has
		// started, and after any other button, so other buttons just close the popup.
		gameObject.SetActive(false);
	}

	private void BuyIAP()
	{
		if (Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popupManager.AddLoading();
		}
		else
		{
			GS.m.popupManager.AddLoading();
		}
		ZCV.m.iapManager.Purchase(myIAPData.strProductID, OnCompletePurchaseSuccess, OnCompletePurchaseError);
	}

	/// <summary>
	/// A successful purchase is followed by Consume of the same product id. The item is granted
	/// only when that succeeds, through IAPManager.BuyRubyFinalize.
	/// </summary>
	private void OnCompletePurchaseSuccess(Purchase purchase)
	{
		Debug.Log("OnCompletePurchaseSuccess id: " + purchase.productId);
		ZCV.m.iapManager.Consume(myIAPData.strProductID, OnCompleteConsumeSuccess, OnCompleteConsumeError);

		ZAdbrix.FirstTimeExperience(myIAPData.strProductID);
		ZAdbrix.Buy(myIAPData.strProductID);
	}

	private void OnCompletePurchaseError(string error, int response)
	{
		Debug.Log("OnCompletePurchaseError: " + error + ":" + response);

		// For response 21002, the failure is logged under HACK_BUY with the product id, and the
		// product is consumed with no callbacks. The failure popup and loading removal below run
		// in every case.
		if(response == 21002)
		{
			StringBuilder sb = new StringBuilder();
			sb.Length = 0;
			sb.Append("HACK_BUY:");
			sb.Append(myIAPData.strProductID);
			ZAdbrix.FirstTimeExperience(sb.ToString());
			ZAdbrix.Retention("HACK_BUY", myIAPData.strProductID);
			ZCV.m.iapManager.Consume(myIAPData.strProductID, null, null);
		}

		if (Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popupManager.AddPopupOK(Localization.Get("IAP_PURCHASE_FAIL"));
			MSing.m.popupManager.RemoveLoading();
		}
		else
		{
			GS.m.popupManager.AddPopupOK(Localization.Get("IAP_PURCHASE_FAIL"));
			GS.m.popupManager.RemoveLoading();
		}
	}

	public void OnCompleteConsumeSuccess(Purchase purchase)
	{
		Debug.Log("OnCompleteConsumeSuccess id: " + purchase.productId);
		IAPManager.BuyRubyFinalize(purchase);
	}

	/// <summary>
	/// A consume failure shows the same purchase-failed popup and removes the loading overlay
	/// raised by BuyIAP.
	/// </summary>
	public void OnCompleteConsumeError(string error)
	{
		Debug.Log("OnCompleteConsumeError: " + error);
		if (Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popupManager.AddPopupOK(Localization.Get("IAP_PURCHASE_FAIL"));
			MSing.m.popupManager.RemoveLoading();
		}
		else
		{
			GS.m.popupManager.AddPopupOK(Localization.Get("IAP_PURCHASE_FAIL"));
			GS.m.popupManager.RemoveLoading();
		}
	}
}

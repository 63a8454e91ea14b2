using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the store managers: purchases, consumes and inventory queries are handed to the store
/// of the platform, which answers through the given callbacks. BuyRubyFinalize grants what a paid
/// purchase buys.
/// </summary>
public abstract class IAPManager : MonoBehaviour
{
	public bool isReady = false;

	public abstract void Initialize();

	/// <summary>
	/// The callbacks may be null; otherwise the store answers through exactly one of them.
	/// </summary>
	public abstract void Purchase(string productId, OnPurchaseSuccess onSuccess, OnPurchaseError onError);

	public abstract void Consume(string productId, OnConsumeSuccess onSuccess, OnConsumeError onError);

	public abstract void QueryInventory(string[] skus, OnQueryInventorySuccess onSuccess, OnQueryInventoryError onError);

	/// <summary>
	/// Purchases already granted, so one purchase never pays out twice.
	/// </summary>
	private static List<Purchase> finalizedList = new List<Purchase>();

	/// <summary>
	/// Grants the rubies that the IAP catalogue gives the product, only for a paid purchase and
	/// only once per purchase, saves, and closes the loading popup the purchase opened.
	/// </summary>
	public static void BuyRubyFinalize(Purchase purchase)
	{
		IAPItemData itemData = ZCV.m.xmlManager.GetIAPParser().GetItem(purchase.productId);

		if (itemData != null && itemData.itemType == eITEM.RUBY
		    && purchase.purchaseState == global::Purchase.PurchaseState.Purchased && !finalizedList.Contains(purchase))
		{
			finalizedList.Add(purchase);
			ZCV.m.gameData.AddRuby(ZUtil.GetValue(itemData.priceInfo.count));
			ZCV.m.gameData.SaveData();
		}
		else
		{
			Debug.LogError("BuyRubyFinalize: nothing granted for " + purchase.productId);
		}

		if (Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.layerController.goldRubyRunLayer.UpdateValue();
			MSing.m.popupManager.RemoveLoading();
		}
		else if (Application.loadedLevelName.Contains("game"))
		{
			GS.m.popupManager.RemoveLoading();
		}
	}
}

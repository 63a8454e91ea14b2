using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the store managers: hands purchases, consumes and inventory queries to the store of the
/// platform, logs each purchase step through the IAP log route, and grants the rubies of a paid
/// product.
/// </summary>
public abstract class IAPManager : MonoBehaviour
{
	public bool isReady = false;

	/// <summary>
	/// Purchases already granted, so one purchase never pays out twice.
	/// </summary>
	private static List<Purchase> finalizedList = new List<Purchase>();

	public abstract void Initialize();

	protected abstract void StorePurchase(string productId, OnPurchaseSuccess onSuccess, OnPurchaseError onError);
	protected abstract void StoreConsume(string productId, OnConsumeSuccess onSuccess, OnConsumeError onError);
	protected abstract void StoreQueryInventory(string[] skus, OnQueryInventorySuccess onSuccess, OnQueryInventoryError onError);

	/// <summary>
	/// The callbacks may be null; the store always answers through one of them.
	/// </summary>
	public void Purchase(string productId, OnPurchaseSuccess onSuccess, OnPurchaseError onError)
	{
		ZCV.m.logger.LogIAP(eLOGIAP.TRY, true, productId, null);

		StorePurchase(productId,
			(purchase) => {
				ZCV.m.logger.LogIAP(eLOGIAP.PURCHASE, true, productId, null);
				if (onSuccess != null) onSuccess(purchase);
			},
			(error, response) => {
				ZCV.m.logger.LogIAP(eLOGIAP.PURCHASE, false, productId, error);
				if (onError != null) onError(error, response);
			});
	}

	public void Consume(string productId, OnConsumeSuccess onSuccess, OnConsumeError onError)
	{
		StoreConsume(productId,
			(purchase) => {
				ZCV.m.logger.LogIAP(eLOGIAP.CONSUME, true, productId, null);
				if (onSuccess != null) onSuccess(purchase);
			},
			(error) => {
				ZCV.m.logger.LogIAP(eLOGIAP.CONSUME, false, productId, error);
				if (onError != null) onError(error);
			});
	}

	public void QueryInventory(string[] skus, OnQueryInventorySuccess onSuccess, OnQueryInventoryError onError)
	{
		StoreQueryInventory(skus, onSuccess, onError);
	}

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

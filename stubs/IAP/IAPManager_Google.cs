// Stands in for the Google Play in-app billing store behind IAPManager_Google. No store is reached:
// it is ready at once after Initialize, holds no purchases, and answers every purchase unpaid.
// Only a test's own call (AddPaidPurchaseForTest) puts a paid purchase in the inventory it holds.
using System.Collections.Generic;

public class IAPManager_Google : IAPManager
{
	private const int BILLING_UNAVAILABLE = 3;

	private static List<Purchase> ownedList = new List<Purchase>();

	// For tests only: a paid purchase of the product, held until it is consumed.
	public static Purchase AddPaidPurchaseForTest(string productId)
	{
		Purchase purchase = new Purchase(productId, global::Purchase.PurchaseState.Purchased);
		ownedList.Add(purchase);
		return purchase;
	}

	public override void Initialize()
	{
		isReady = true;
	}

	public override void Purchase(string productId, OnPurchaseSuccess onSuccess, OnPurchaseError onError)
	{
		if (onError != null) {
			onError("billing is unavailable: " + productId + " was not paid", BILLING_UNAVAILABLE);
		}
	}

	public override void Consume(string productId, OnConsumeSuccess onSuccess, OnConsumeError onError)
	{
		Purchase purchase = ownedList.Find(owned => owned.productId == productId);
		if (purchase == null) {
			if (onError != null) {
				onError(productId + " is not owned");
			}
			return;
		}
		ownedList.Remove(purchase);
		if (onSuccess != null) {
			onSuccess(purchase);
		}
	}

	public override void QueryInventory(string[] skus, OnQueryInventorySuccess onSuccess, OnQueryInventoryError onError)
	{
		List<string> skuList = new List<string>(skus ?? new string[0]);
		if (onSuccess != null) {
			onSuccess(ownedList.FindAll(owned => skuList.Contains(owned.productId)), skuList);
		}
	}
}

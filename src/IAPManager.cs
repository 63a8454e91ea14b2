using UnityEngine;

/// <summary>
/// Base of the store managers: purchases, consumes and inventory queries are handed to the store
/// of the platform, which answers through the given callbacks. Granting what a paid purchase buys
/// is in IAPManager.Finalize.cs.
/// </summary>
public abstract partial class IAPManager : MonoBehaviour
{
	public bool isReady = false;

	public abstract void Initialize();

	/// <summary>
	/// The callbacks may be null; otherwise the store answers through exactly one of them.
	/// </summary>
	public abstract void Purchase(string productId, OnPurchaseSuccess onSuccess, OnPurchaseError onError);

	public abstract void Consume(string productId, OnConsumeSuccess onSuccess, OnConsumeError onError);

	public abstract void QueryInventory(string[] skus, OnQueryInventorySuccess onSuccess, OnQueryInventoryError onError);
}

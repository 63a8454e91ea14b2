// Stands in for the purchase record of the Google Play in-app billing plug-in.
public class Purchase
{
	public enum PurchaseState
	{
		Purchased,
		Canceled,
		Refunded,
	}

	public string productId;
	public PurchaseState purchaseState;

	public Purchase(string productId, PurchaseState purchaseState)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
	}
}

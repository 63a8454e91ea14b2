using UnityEngine;

public class IAPItemData : ShopItemData
{
	public string strProductID;
	public float price;
	
	public IAPItemData() : base()
	{
		//This is a ruby product
		itemType = eITEM.RUBY;
		// Ruby products have no subtype.
		subType = 0;
	}
}

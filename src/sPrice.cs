/*
 * Holds a price amount, a count, and whether gold is the currency.
 */
using UnityEngine;

public struct sPrice
{
	public bool isGold;
	public int price;
	public int count;
}

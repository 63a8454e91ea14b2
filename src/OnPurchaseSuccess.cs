/*
 * Callback signature that receives the Purchase of a successful purchase.
 */
using UnityEngine;

public delegate void OnPurchaseSuccess(Purchase purchase);

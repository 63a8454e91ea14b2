/*
 * Callback signature that receives a list of Purchase objects and a list of sku strings.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void OnQueryInventorySuccess(List<Purchase> purchases, List<string> skus);

/*
 * Callback signature that receives the Purchase of a successful consume.
 */
using UnityEngine;

public delegate void OnConsumeSuccess(Purchase purchase);

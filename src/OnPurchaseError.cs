/*
 * Callback signature that takes an error message and an integer response code.
 */
using UnityEngine;

public delegate void OnPurchaseError(string error, int response);

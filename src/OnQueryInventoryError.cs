/*
 * Callback signature that takes an error message for a failed inventory query.
 */
using UnityEngine;

public delegate void OnQueryInventoryError(string error);

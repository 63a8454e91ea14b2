/*
 * Callback signature that takes an error message string for a failed consume.
 */
using UnityEngine;

public delegate void OnConsumeError(string error);

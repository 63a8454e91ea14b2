// Stand-in for ZPlayerPrefs, the game's secure PlayerPrefs wrapper: a plain pass-through to PlayerPrefs.
using UnityEngine;

public static class ZPlayerPrefs
{
	public static string GetString(string key) { return PlayerPrefs.GetString(key); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}

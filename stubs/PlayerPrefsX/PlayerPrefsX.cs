// Stand-in for the community-wiki PlayerPrefsX (ArrayPrefs2): int and bool arrays kept in PlayerPrefs, each as one
// string of comma-separated values (ints as numbers, bools as 0/1).
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", System.Array.ConvertAll(values, v => v.ToString(System.Globalization.CultureInfo.InvariantCulture))));
		return true;
	}

	/// <summary>The stored array, or one of defaultSize values of defaultValue when the key is absent.</summary>
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			int[] fresh = new int[defaultSize];
			for (int i = 0; i < defaultSize; ++i) fresh[i] = defaultValue;
			return fresh;
		}
		string stored = PlayerPrefs.GetString(key, "");
		if (stored.Length == 0) return new int[0];
		return System.Array.ConvertAll(stored.Split(','), s => int.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
	}

	public static bool SetBoolArray(string key, bool[] values)
	{
		return SetIntArray(key, System.Array.ConvertAll(values, v => v ? 1 : 0));
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		return System.Array.ConvertAll(GetIntArray(key, defaultValue ? 1 : 0, defaultSize), v => v != 0);
	}
}

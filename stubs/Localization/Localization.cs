// Stand-in for the game's customised NGUI Localization: Get(key) answers the text of the selected language, read from
// the language file Resources/Localization/<Language>.txt (one "KEY = text" a line; see the file's top), or the key
// itself when the file lacks it. The language a player chooses is kept in PlayerPrefs "LANGUAGE" as its
// SystemLanguage name; until then the key is absent (the game reads its absence as a first launch) and the device
// language is used when a file exists for it, else English.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	const string PREF_KEY = "LANGUAGE";
	const string FOLDER = "Localization/";

	/// <summary>The languages that have a file, by SystemLanguage name (the settings screen steps through them).</summary>
	public static string[] STR_LANGUAGE_FILE = new string[] { "English", "Korean" };

	static Dictionary<string, string> mTexts;
	static SystemLanguage mLoaded;

	public static SystemLanguage GetSelectedLanguage()
	{
		if (PlayerPrefs.HasKey(PREF_KEY))
		{
			string stored = PlayerPrefs.GetString(PREF_KEY, "");
			if (System.Array.IndexOf(STR_LANGUAGE_FILE, stored) >= 0)
				return (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), stored);
		}
		string device = Application.systemLanguage.ToString();
		return System.Array.IndexOf(STR_LANGUAGE_FILE, device) >= 0 ? Application.systemLanguage : SystemLanguage.English;
	}

	/// <summary>Stores the choice and loads its text.</summary>
	public static void SetSelectedLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetString(PREF_KEY, language.ToString());
		PlayerPrefs.Save();
		ReloadLanguage(language);
	}

	/// <summary>Reads the language file again (a patch may have changed it).</summary>
	public static void ReloadLanguage(SystemLanguage language)
	{
		mLoaded = language;
		mTexts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(FOLDER + language, typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("#")) continue;
			int eq = line.IndexOf(" = ");
			if (eq <= 0) continue;
			mTexts[line.Substring(0, eq).Trim()] = line.Substring(eq + 3).Replace("\\n", "\n");
		}
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		SystemLanguage language = GetSelectedLanguage();
		if (mTexts == null || mLoaded != language) ReloadLanguage(language);
		string text;
		return mTexts.TryGetValue(key, out text) ? text : key;
	}
}

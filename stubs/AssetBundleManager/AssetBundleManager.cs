// Stands in for the community AssetBundleManager script (bundles kept by URL and version), with the
// ASSETBUNDLE keys the game names them by. A bundle is held only after DownloadAssetBundle loaded it
// through WWW; until then GetAssetBundle answers null and the data come from Resources/.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ASSETBUNDLE
{
	DATA,
}

public static class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
	private static Dictionary<ASSETBUNDLE, string> urls = new Dictionary<ASSETBUNDLE, string>();

	private static string Key(string url, int version)
	{
		return url + "@" + version;
	}

	public static AssetBundle GetAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		bundles.TryGetValue(Key(url, version), out bundle);
		return bundle;
	}

	public static AssetBundle GetAssetBundle(ASSETBUNDLE name, int version)
	{
		string url;
		return urls.TryGetValue(name, out url) ? GetAssetBundle(url, version) : null;
	}

	public static void SetAssetUrl(ASSETBUNDLE name, string url, int version)
	{
		urls[name] = url;
	}

	public static IEnumerator DownloadAssetBundle(string url, int version)
	{
		if (GetAssetBundle(url, version) != null) {
			yield break;
		}

		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error) && www.assetBundle != null) {
			bundles[Key(url, version)] = www.assetBundle;
		}
		else {
			UnityEngine.Debug.LogError("AssetBundleManager: " + url + " was not loaded: " + www.error);
		}
		www.Dispose();
	}
}

// Stands in for the community AssetBundleManager script (bundles kept by URL and version), with the
// ASSETBUNDLE keys the game names them by. A bundle is fetched through WWW, but this program opens no
// bundle format: no bundle is ever held, GetAssetBundle answers null and the data come from
// Resources/.
using System.Collections;
using UnityEngine;

public enum ASSETBUNDLE
{
	DATA,
}

public static class AssetBundleManager
{
	public static AssetBundle GetAssetBundle(string url, int version)
	{
		return null;
	}

	public static AssetBundle GetAssetBundle(ASSETBUNDLE name, int version)
	{
		return null;
	}

	// Only a bundle that was held could be named; none is.
	public static void SetAssetUrl(ASSETBUNDLE name, string url, int version)
	{
	}

	public static IEnumerator DownloadAssetBundle(string url, int version)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			UnityEngine.Debug.LogError("AssetBundleManager: " + url + " was not fetched: " + www.error);
		}
		else {
			UnityEngine.Debug.LogError("AssetBundleManager: " + url + " is not a bundle this program can open");
		}
		www.Dispose();
	}
}

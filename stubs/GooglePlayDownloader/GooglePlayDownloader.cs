// Stands in for the Google Play expansion file (OBB) downloader plug-in. The expansion file is the
// Resources folder beside the program: when it is present nothing is fetched, and nothing can be.
using System;
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return AppContext.BaseDirectory;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		string path = Path.Combine(expansionFilePath, "Resources");
		return Directory.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		UnityEngine.Debug.LogError("GooglePlayDownloader: the expansion file is missing and there is no store to fetch it from");
	}
}

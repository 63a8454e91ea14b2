using System;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public class GameInfo
{
	public const string STR_VERSION = "1.88.88";
	
	public static readonly	string STR_SERVER_TYPE		= "SR";
	public static readonly	string STR_EBL				= "http://balancer.example:5005/whatsyourname";
	public static readonly	string STR_S3				= "https://storage.example/game-real/";
	
	public static readonly	string STR_CDN_URL		= STR_S3 + "data/";
	/// <summary>
	/// Promo images are fetched from this folder plus a file name from FBHandler's list.
	/// </summary>
	public static readonly	string STR_FACEBOOK_URL = STR_S3 + "facebook/";

	/// <summary>
	/// Gets the game version.
	/// </summary>
	/// <value>The game version.</value>
	public static string GameVersion
	{
		get { return GameInfo.STR_VERSION; }
	}


	/// <summary>
	/// Gets the game version with the server type.
	/// </summary>
	/// <value>The game version.</value>
	public static string GameVersionMenu
	{
		// Appends the server type, giving "1.88.88SR".
		get { return GameInfo.STR_VERSION + GameInfo.STR_SERVER_TYPE; }
	}

	/// <summary>
	/// Compares the version.
	/// </summary>
	/// <returns>True if this build is not older than the given version.</returns>
	/// <param name="strVersion">Version string.</param>
	public static bool AmINewerThan(string strVersion)
	{
		// This build's version is parsed once and then cached.
		if ( myVersion == null ) 
		{
			myVersion = ZUtil.GetSplitInt(GameVersion, "\\.");
		}

		int[] received = ZUtil.GetSplitInt(strVersion, "\\.");
		
		for ( int i = 0 ; i < received.Length && i < myVersion.Length ; ++i ) 
		{
			if ( myVersion[i] < received[i] )
			{
				return false;
			}
			if ( myVersion[i] > received[i] )
			{
				return true;
			}
		}

		return true;
	}


	private static int[] myVersion = null;
}

/*
 * Checks a version file on the CDN at startup and, when it names a data version for this game
 * version, downloads that data asset bundle and records the version in PlayerPrefs. Initialize
 * starts UpdateCheck, which chains into UpdateStart on success; callers watch isReady for
 * completion and itState for the outcome. In standalone mode no network check is made and both are
 * set ready at once.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class FileUpdater : MonoBehaviour {

	public static string DATA_VERSION = "DATA_VERSION";
	static string STR_POSTFIX = "_a";
	/// <summary>
	/// Version file name under the CDN URL: the base name, the postfix and the .z extension.
	/// </summary>
	static string STR_FILE_VERSION = "version" + STR_POSTFIX + ".z";
	
	public enum STATE {
		NONE,
		
		TRY,
		READY,
		FAILED,
	}
	
	/// <summary>
	/// Set true at the end of every path, success or not, so it signals completion rather than
	/// success.
	/// </summary>
	public bool isReady = false;
	
	public STATE itState = STATE.NONE;
	
	public float progress = 0;

	StringBuilder strFilenameUrl = new StringBuilder();

	string _strMyVersion = string.Empty;
	string _strNewVersion = string.Empty;

	public static string GetPatchVersion() {
		return PlayerPrefs.GetString(DATA_VERSION, string.Empty);
	}
	
	public void Initialize() {
		if(NetSing.m.zNetwork.isStandAlone) {
			isReady = true;
			itState = STATE.READY;
		}
		else {
			isReady = false;	//update check before GameStart
			itState = STATE.NONE;
			StartCoroutine(UpdateCheck());
		}
	}
	
	IEnumerator UpdateCheck() {
		itState = STATE.TRY;
		
		strFilenameUrl.Length = 0;
		strFilenameUrl.Append(GameInfo.STR_CDN_URL);
		strFilenameUrl.Append(STR_FILE_VERSION);
		
		WWW www = new WWW(strFilenameUrl.ToString());
		yield return www;
		
		// On a network error or empty body the state ends as FAILED; the READY set by SetMyAsset
		// is overwritten.
		if(string.IsNullOrEmpty(www.error) == false || www.bytes.Length == 0) {			
			SetMyAsset();
			
			itState = STATE.FAILED;
			Debug.LogError("Update Error: " + www.error + ", " + strFilenameUrl.ToString());
			
			www.Dispose();
			www = null;
			isReady = true;
			yield break;
		}
		
		try
		{
			// The JSON maps game versions to data versions; a parse error lands in the catch and
			// counts as READY with the current assets.
			var updateVersion = SimpleJSON.JSON.Parse(www.text);
			string strTargetVersion = updateVersion[GameInfo.GameVersion].Value;
			
			// No entry for this game version clears the stored data version.
			if(string.IsNullOrEmpty(strTargetVersion) == true) {
				Debug.LogWarning("updateVersion does not Exist");
				PlayerPrefs.SetString(DATA_VERSION, string.Empty);
				PlayerPrefs.Save();
				SetMyAsset();
				itState = STATE.READY;

				isReady = true;
				yield break;
			}
			else {
				_strNewVersion = strTargetVersion;
			}
			
			_strMyVersion = PlayerPrefs.GetString(DATA_VERSION, string.Empty);
			Debug.LogWarning("UpdateCheck " + _strMyVersion + " to " + _strNewVersion);
			// isReady stays false here; UpdateStart sets it when the download ends.
			StartCoroutine(this.UpdateStart());
			
			www.Dispose();
			www = null;
		}
		catch {
			SetMyAsset();
			
			isReady = true;
			itState = STATE.READY;
		}
	}
	
	IEnumerator UpdateStart() {
		yield return null;
		
		Debug.LogWarning("UpdateStart " + _strNewVersion);
		
		progress = 0;
		
		strFilenameUrl.Length = 0;
		strFilenameUrl.Append(GameInfo.STR_CDN_URL);
		// Bundle URL is the CDN URL, the new version, a dot and the postfix; version 12 gives the
		// CDN URL followed by 12._a.
		strFilenameUrl.Append(_strNewVersion);
		strFilenameUrl.Append(".");
		strFilenameUrl.Append(STR_POSTFIX);
		
		yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(strFilenameUrl.ToString(), 0));
		
		AssetBundle bundle = AssetBundleManager.GetAssetBundle(strFilenameUrl.ToString(), 0);
		if( bundle == null ) {
			Debug.Log("Error assetBundle");
			itState = STATE.FAILED;
		} else {
			AssetBundleManager.SetAssetUrl( ASSETBUNDLE.DATA, strFilenameUrl.ToString(), 0 );
			
			// The version is saved only after the bundle loaded, so a failed download leaves the
			// stored version unchanged.
			PlayerPrefs.SetString(DATA_VERSION, _strNewVersion);
			PlayerPrefs.Save();
			itState = STATE.READY;
		}
		
		isReady = true;
	}
	
	public void SetMyAsset() {
		itState = STATE.READY;
	}
}

/*
 * Loads a file by its bare name, first from the app's persistent data folder and, failing that,
 * from the prefix in GameInfo.STR_CDN_URL, caching a downloaded copy locally. The loader is a
 * lazily created singleton, reached through m, that persists across scenes. LoadFile records a
 * callback for each filename and starts a coroutine that looks the file up. The coroutine hands
 * the bytes to that callback, or null when both sources fail.
 */
using System.Collections;
using System.Text;
using System.IO;
using System.Collections.Generic;
using LitJson;
using SimpleJson;
using UnityEngine;

public class ZFileLoader : MonoBehaviour {
	
	static ZFileLoader _m = null;
	public static ZFileLoader m {
		get {
			if(_m == null) {
				string strName = "ZFileLoader";
				Debug.LogWarning(strName + ": No singleton exists! Creating new one.");
				GameObject singletonObject = new GameObject(strName);
				_m = singletonObject.AddComponent<ZFileLoader>();
			}
			
			return _m;
		}
	}

	Dictionary<string, OnCompelteLoadDelegate> loaderDict = new Dictionary<string, OnCompelteLoadDelegate>();

	/// <summary>
	/// A second instance removes only this component, while the first one stays as m.
	/// </summary>
	void Awake() {
		// Check singleton instance.
		if(_m == null) {
			_m = this; // Set singleton
			DontDestroyOnLoad(gameObject); // Set to persistent
		} else if(_m != this) {
			Debug.LogWarning("A singleton already exists! Destroying new one.");
			Destroy(this); // Destroy object
		}
	}
	
	public void LoadFile(string strFilename, OnCompelteLoadDelegate onComplete) {
        // A null or empty name returns without ever calling the callback.
        if(string.IsNullOrEmpty(strFilename)) return;

        // Only the first callback for a filename is kept. Later calls with the same name still
        // start a load, but they report to that first callback, and no entry is ever removed.
        if(!loaderDict.ContainsKey(strFilename) && onComplete != null) {
            loaderDict.Add(strFilename, onComplete);
        }

		// The coroutine is started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine("LoadFileRoutine", (object)strFilename);
	}

    /// <summary>
    /// These builders are shared, so each coroutine reads them only up to its first yield; the paths
    /// are copied into strings before that yield.
    /// </summary>
    StringBuilder strFullFilename = new StringBuilder();
    StringBuilder strLocalfile = new StringBuilder();
    StringBuilder strUrlFile = new StringBuilder();

	IEnumerator LoadFileRoutine(string strFilename) {
        OnCompelteLoadDelegate onComplete;
        loaderDict.TryGetValue(strFilename, out onComplete);

        strFullFilename.Length = 0;
        // Only the last path segment is used, so "a/b/c.txt" is read, downloaded and cached as
        // "c.txt".
        strFullFilename.Append(Path.GetFileName(strFilename));

		strLocalfile.Length = 0;
        strLocalfile.Append(Application.persistentDataPath);
        strLocalfile.Append("/");
        strLocalfile.Append(strFullFilename);

        strUrlFile.Length =0;
        strUrlFile.Append(GameInfo.STR_CDN_URL);
        strUrlFile.Append(strFullFilename);

        string localFile = strLocalfile.ToString();
        string urlFile = strUrlFile.ToString();
        WWW www = new WWW("file:///" + localFile);
        yield return www;

        // An error and an empty body both count as a miss, so a zero-byte cached file falls
        // through to the download.
        if(!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0) {
            www.Dispose();
            www = null;
            www = new WWW(urlFile);
            yield return www;
            
            if(!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0) {
		        Debug.Log(urlFile + " load url file error: " + www.error);
                www.Dispose();
                www = null;

                if(onComplete != null) onComplete(strFilename, null);
				yield break;
		    }

			// The download overwrites any cached copy at the same path. If the write throws, the
			// coroutine stops before the callback runs.
			File.WriteAllBytes(localFile, www.bytes);
			Debug.Log("Loader saved url file to: " + localFile);
		}
		else {
			Debug.Log("Loaded Local cache file: " + localFile);
		}

        if(onComplete != null) {
            onComplete(strFilename, www.bytes);
        }
	}
}

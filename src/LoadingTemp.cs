/*
 * Shows the loading popup, loads the scene in ZCV.m.nextLevel asynchronously while polling each
 * frame, then re-enables the back button.
 */
using UnityEngine;
using System.Collections;

public class LoadingTemp : MonoBehaviour {
	public Popup_loading popup_Loading;

	void Start () {
		popup_Loading.SetEnable(true);

		StartCoroutine (LoadingMenu ());
	}

	private IEnumerator LoadingMenu() {
		AsyncOperation async = Application.LoadLevelAsync((int)ZCV.m.nextLevel);

		while (!async.isDone) {
			yield return new WaitForEndOfFrame();
		}

		ZCV.m.disableBackbutton = false;
	}
}

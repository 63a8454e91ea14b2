/*
 * Runs the settings popup, which opens either as a pause panel during play or as the global
 * options panel in a menu scene. Initialize chooses the mode from the scene name, saves the time
 * scale to restore, loads the toggle flags and syncs the language, Google and Facebook buttons.
 * OnButtonClick then dispatches every press by the sender object's name. Toggle flags live in
 * settingInfoFlag and are written back only in ReturnGame, which also applies a pending language
 * change. Google sign-in, withdrawal and device linking run through asynchronous callbacks that
 * show a loading indicator and remove it when they finish.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using SimpleJson;

public class Popup_GNB_Setting : ZItem
{
	public UILabel lblVersion;
	public UILabel lblVersionData;
	public UILabel lblUID;
	/// <summary>
	/// Indexes into settingInfoFlag; MAX is the array length, so new options go before it and
	/// existing values keep their positions in the saved array.
	/// </summary>
	public enum eSETTINGINFO
	{
		BGM = 0,
		SFX,
		VIB,
		PUSH,
		RESET_DATA,
		MAX
	}
	/// <summary>
	/// Sprite names for a toggle's on and off states, applied by SetSprite to both the button's
	/// normal sprite and its UISprite.
	/// </summary>
	private readonly string STR_SPRITE_ON = "Option_PopupBtnOn";
	private readonly string STR_SPRITE_OFF = "Option_PopupBtnOff";

	/// <summary>
	/// Google button sprites; SetLoginButton assigns one to all four button states so the icon
	/// stays the same on hover, press or disable.
	/// </summary>
	private static string STR_SPRITE_LOGIN = "Option_PopupBtn_Login";
	private static string STR_SPRITE_LOGOUT = "Option_PopupBtn_Logout";
	/// <summary>
	/// True when the loaded scene's name contains "menu"; decides between the global and in-game
	/// panels and which sound manager receives volume changes.
	/// </summary>
	public bool isInMenu;
	public GameObject globalSetting;
	public GameObject ingameSetting;
	public GameObject btn_Option;

	public UISprite sprite_Count;

	public UIButton[] btn_Setting;
	public UIButton btn_Retreat;
	public UIButton btnGoogleLogin;
	public UISprite spriteGooglLogin;
	public UIButton btnFacebook;
	public UILabel lbl_Language;
	public UIButton btnDeviceLink;

	private int langIndex;

	/// <summary>
	/// One flag per eSETTINGINFO value, loaded by LoadSetData; toggles only change this array until
	/// SaveSetData writes it back in ReturnGame.
	/// </summary>
	private bool[] settingInfoFlag;

	/// <summary>
	/// Time scale to restore when the popup closes; Initialize stores at least 1 so a popup opened
	/// while already paused still resumes play.
	/// </summary>
	private float tempTimeScale;

	/// <summary>
	/// Steps through three sprites, one second each, timed with unscaled delta time so it keeps
	/// running while Time.timeScale is 0; afterwards it restores the saved time scale and hides the
	/// popup.
	/// </summary>
	private IEnumerator StartCount ()
	{
		sprite_Count.gameObject.SetActive (true);
		sprite_Count.spriteName = "LvFont_3";
		
		// 초기화
		float time = 0f;
		while (time < 1f) {
			time += (Time.unscaledDeltaTime) / 1f;
			yield return null;
		}

		sprite_Count.spriteName = "LvFont_2";
		
		// 초기화
		time = 0f;
		while (time < 1f) {
			time += (Time.unscaledDeltaTime) / 1f;
			yield return null;
		}
		
		sprite_Count.spriteName = "LvFont_1";
		
		// 초기화
		time = 0f;
		while (time < 1f) {
			time += (Time.unscaledDeltaTime) / 1f;
			yield return null;
		}

		Time.timeScale = tempTimeScale;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The try only covers the version label; the patch label is left unchanged when FileUpdater
	/// reports no patch version.
	/// </summary>
	void UpdateVersionStr ()
	{
		try
		{
			lblVersion.text = GameInfo.GameVersionMenu;
		}
		catch
		{
			Debug.LogWarning("UpdateVersionStr Error");
		}
		
		string newV = FileUpdater.GetPatchVersion();
		if (!string.IsNullOrEmpty(newV))
		{
			lblVersionData.text = "[9c643a]" + newV;
		}
	}

	/// <summary>
	/// Must run before any button handler, because it loads settingInfoFlag, which OnButtonClick
	/// and SetSprite index.
	/// </summary>
	public override void Initialize ()
	{
		gameObject.SetActive (true);
		globalSetting.SetActive (false);
		ingameSetting.SetActive (false);
		btn_Option.SetActive (false);
		sprite_Count.gameObject.SetActive (false);

		isInMenu = false;
		if (Application.loadedLevelName.Contains ("menu")) {
			isInMenu = true;
		}

		// Example: a scale of 0 (already paused) stores 1, a scale of 2 stores 2.
		if (Time.timeScale >= 1f) {
			tempTimeScale = Time.timeScale;
		} else {
			tempTimeScale = 1f;
		}

		LoadSetData ();
		// In play the game is frozen with a time scale of 0 until ReturnGame or the retreat button
		// restores tempTimeScale.
		if (!isInMenu) {
			Time.timeScale = 0f;
			ingameSetting.SetActive (true);
			// Retreat is disabled during the tutorial and after game over.
			if (ZCV.m.isTutorial || GS.m.gameManager.state == eGAMESTATE.GAMEOVER) {
				btn_Retreat.isEnabled = false;
			} else {
				btn_Retreat.isEnabled = true;
			}
		} else {
			globalSetting.SetActive (true);
			SetSprite ();
			SetSubOption ();
		}

		lblUID.text = "User ID: [daa46d]" + ZCV.m.zNetwork.GetUDID();
		UpdateVersionStr();

		lbl_Language.text = Localization.GetSelectedLanguage ().ToString ();
		// Filled once per instance, with keys 0 to n-1 in language file order; ChangeLanguage
		// relies on these consecutive keys to wrap around.
		if (langList.Count <= 0) {
			langList.Clear ();
			for(int i = 0; i < Localization.STR_LANGUAGE_FILE.Length; i++){
				langList.Add (i, Localization.STR_LANGUAGE_FILE [i]);
			}
		}

		// Picks the first file name containing the current language's name; if none matches,
		// langIndex keeps its earlier value.
		for (int i = 0; i < langList.Keys.Count; i++) {
			if(langList[i].Contains(lbl_Language.text)){
				langIndex = i;
				break;
			}
		}

		SetLoginButton (GooglePlay.Instance.Authenticated);

		// The Facebook button appears only when admin data enables it.
		if (ZCV.m.adminDataManager.enableFacebook) {
			btnFacebook.gameObject.SetActive (true);
			SetFacebookButton (FB.IsLoggedIn);
		} else {
			btnFacebook.gameObject.SetActive (false);
		}

		btnDeviceLink.gameObject.SetActive (false);
	}

	/// <summary>
	/// Assumes btn_Setting is ordered like eSETTINGINFO and has no more entries than
	/// settingInfoFlag; both the normal sprite and the visible UISprite are set so the change shows
	/// right away.
	/// </summary>
	private void SetSprite ()
	{
		for (int i = 0; i < btn_Setting.Length; i++) {
			if (settingInfoFlag [i]) {
				btn_Setting [i].normalSprite = STR_SPRITE_ON;
				btn_Setting [i].GetComponent<UISprite> ().spriteName = STR_SPRITE_ON;
			} else {
				btn_Setting [i].normalSprite = STR_SPRITE_OFF;
				btn_Setting [i].GetComponent<UISprite> ().spriteName = STR_SPRITE_OFF;
			}
		}
	}

	private void SetSubOption ()
	{
		btn_Option.SetActive (true);
		// Buttons and sprites are paired by index, so the children must yield them in matching
		// order with at least as many sprites as buttons; in play they are disabled and greyed.
		UIButton[] btns = btn_Option.GetComponentsInChildren<UIButton> ();
		UISprite[] sprites = btn_Option.GetComponentsInChildren<UISprite> ();
		for (int i = 0; i < btns.Length; i++) {
			btns [i].isEnabled = isInMenu;
			if (isInMenu) {
				sprites [i].color = Color.white;
			} else {
				sprites [i].color = Color.grey;
			}
		}
	}

	private void LoadSetData ()
	{
		// Missing saved data yields MAX entries all set to true, so every option starts on.
		settingInfoFlag = PlayerPrefsX.GetBoolArray ("UISOUND_SETTING", true, ((int)eSETTINGINFO.MAX));
	}

	private void SaveSetData ()
	{
		PlayerPrefsX.SetBoolArray ("UISOUND_SETTING", settingInfoFlag);
	}

	/// <summary>
	/// Menu scenes and gameplay use different sound managers, so the flag is routed by isInMenu.
	/// </summary>
	private void SetBG (bool on)
	{
		if (isInMenu) {
			UISoundSing.m.uiSoundManager.VolumeControl_BG (on);
		} else {
			GS.m.soundManager.VolumeControl_BG (on);
		}
	}

	/// <summary>
	/// Same routing as SetBG, for sound effects.
	/// </summary>
	private void SetSFX (bool on)
	{
		if (isInMenu) {
			UISoundSing.m.uiSoundManager.VolumeControl_SFX (on);
		} else {
			GS.m.soundManager.VolumeControl_SFX (on);
		}
	}

	/// <summary>
	/// Flags are saved first so they persist even if the language change reloads the scene.
	/// </summary>
	public void ReturnGame ()
	{
		SaveSetData ();
		if (isInMenu) {
			// lbl_Language holds the language picked with the arrows; on a yes answer it is parsed
			// back into a SystemLanguage, the scripts are reparsed and the title scene is loaded.
			if (lbl_Language.text.CompareTo (Localization.GetSelectedLanguage ().ToString ()) != 0) {
				MSing.m.popupManager.AddPopupButton (PopupManager.BUTTON.NO_YES, Localization.Get ("LANGUAGE_CHANGE"), delegate(GameObject go, int closeData) {
					if (closeData > 0) {
						Localization.SetSelectedLanguage (ZUtil.ParseEnum<SystemLanguage> (lbl_Language.text));
						ZCV.m.xmlManager.GetScriptParser ().SetLanguage (Localization.GetSelectedLanguage ());
						ZCV.m.xmlManager.GetScriptParser ().onParseDone (null);
						Application.LoadLevel (ZCV.GetSceneStr (ZCV.eSCENE.TITLE));
					} else {
						gameObject.SetActive (false);
					}
				});
			} else {
				gameObject.SetActive (false);
			}
		} else {
			gameObject.SetActive (false);
		}
		// Runs right after the question is queued, without waiting for the answer.
		Time.timeScale = tempTimeScale;
	}

	/// <summary>
	/// Passed to LostGame on retreat and then cleared, so a later retreat defaults to false unless
	/// set again.
	/// </summary>
	public bool isRebirthMode;
	public override void OnButtonClick (GameObject senderObject)
	{
		base.OnButtonClick (senderObject);
		// Each button is recognised only by its GameObject name, so renaming a button in the scene
		// disconnects its handler.
		if (senderObject.name.CompareTo ("Button_Close") == 0 || senderObject.name.CompareTo ("Button_Return") == 0) {
			ReturnGame ();
		} else if (senderObject.name.CompareTo ("Button_Retreat") == 0) {
			Time.timeScale = tempTimeScale;
			GS.m.gameManager.LostGame (false, isRebirthMode);
			isRebirthMode = false;
			gameObject.SetActive (false);
		} else if (senderObject.name.CompareTo ("Button_Setting") == 0) {
			ingameSetting.SetActive (false);
			globalSetting.SetActive (true);
			// Reloads flags from storage when switching from the pause panel to the full settings
			// view.
			LoadSetData ();
			SetSprite ();
			SetSubOption ();
		} else if (senderObject.name.CompareTo ("Button_BGM") == 0) {
			if (settingInfoFlag [(int)eSETTINGINFO.BGM]) {
				settingInfoFlag [(int)eSETTINGINFO.BGM] = false;
			} else {
				settingInfoFlag [(int)eSETTINGINFO.BGM] = true;	
			}
			SetBG (settingInfoFlag [(int)eSETTINGINFO.BGM]);
		} else if (senderObject.name.CompareTo ("Button_SFX") == 0) {
			if (settingInfoFlag [(int)eSETTINGINFO.SFX]) {
				settingInfoFlag [(int)eSETTINGINFO.SFX] = false;
			} else {
				settingInfoFlag [(int)eSETTINGINFO.SFX] = true;	
			}
			SetSFX (settingInfoFlag [(int)eSETTINGINFO.SFX]);
		} else if (senderObject.name.CompareTo ("Button_VIB") == 0) {
			// Vibration and push only change the stored flag; nothing here applies them
			// immediately.
			if (settingInfoFlag [(int)eSETTINGINFO.VIB]) {
				settingInfoFlag [(int)eSETTINGINFO.VIB] = false;
			} else {
				settingInfoFlag [(int)eSETTINGINFO.VIB] = true;	
			}
		} else if (senderObject.name.CompareTo ("Button_PUSH") == 0) {
			if (settingInfoFlag [(int)eSETTINGINFO.PUSH]) {
				settingInfoFlag [(int)eSETTINGINFO.PUSH] = false;
			} else {
				settingInfoFlag [(int)eSETTINGINFO.PUSH] = true;
			}
		} else if (senderObject.name.CompareTo ("Button_GoogleLogin") == 0) {
			// The loading indicator and disabled button stay until OnNetCompleteDelegate_Signin or
			// SignOutCheck finishes, which blocks repeated taps.
			MSing.m.popupManager.AddLoading ();
			btnGoogleLogin.isEnabled = false;
			if (GooglePlay.Instance.Authenticated) {
				GooglePlay.Instance.SignOut ();
				StartCoroutine (SignOutCheck ());
			} else {
				GooglePlay.Instance.Authenticate (OnNetCompleteDelegate_Signin);
			}
		} else if (senderObject.name.CompareTo ("Button_DeleteAccount") == 0) {
			MSing.m.popupManager.AddPopupButton (PopupManager.BUTTON.NO_YES, Localization.Get ("ARE_YOU_SURE_WITHDRAW"), PopupCloseDelegate_WithDraw);
		} else if (senderObject.name.CompareTo ("Button_Support") == 0) {
			Application.OpenURL (ZCV.m.xmlManager.GetPlayInfoParser ().GetSupportUrl ());
		} else if (senderObject.name.CompareTo ("Button_Facebook") == 0) {
			btnFacebook.isEnabled = false;
			// Logout updates the button straight away; login waits for FBCallback, which
			// re-enables the button.
			if (FB.IsLoggedIn) {
				ZCV.m.fbHandler.CallFBLogout ();
				SetFacebookButton (FB.IsLoggedIn);
			} else {
				ZCV.m.fbHandler.CallFBLogin (FBCallback);
			}
		} else if (senderObject.name.CompareTo ("Button_Lang_Left") == 0) {
			ChangeLanguage (true);
		} else if (senderObject.name.CompareTo ("Button_Lang_Right") == 0) {
			ChangeLanguage (false);
		} else if (senderObject.name.CompareTo ("Button_DeviceLink") == 0) {
			if (GooglePlay.Instance.Authenticated) {
				if (NetSing.m.myLinkInfo.GetLinkInfo().isLinked) {
					MSing.m.popupManager.AddPopupOK (Localization.Get ("LINK_ALREADY_LINKED"), null);
				} else {
					MSing.m.popupManager.AddPopup (ePOPUP.LINK_DEVICE, PopupCloseDelegate_LinkDevice);
				}
			} else {
				MSing.m.popupManager.AddPopupOK (Localization.Get ("LINK_LOGIN_GOOGLE"), null);
			}
		}
		// Refreshes toggle sprites after every click, not only after toggles.
		SetSprite ();
	}

	private void FBCallback(FBResult result) {
		btnFacebook.isEnabled = true;
		SetFacebookButton (FB.IsLoggedIn);
	}

	/// <summary>
	/// The net code is ignored; success is judged by GooglePlay's Authenticated state. On success
	/// auto-login is stored and the social ID is registered without linking the device.
	/// </summary>
	private void OnNetCompleteDelegate_Signin (eNETCODE netCode)
	{
		if (GooglePlay.Instance.Authenticated) {
			PlayerPrefs.SetInt (PrefString.AUTO_LOGIN, 1);
			PlayerPrefs.Save ();
			SetLoginButton (true);
			string socialID = Social.localUser.id;
			NetSing.m.myLinkInfo.SetSocialIDAndLink(socialID, false, null);
		} else {
			MSing.m.popup_Toast.SetToast (Localization.Get ("NETWORK_ERROR_OCCURED"));
		}
		btnGoogleLogin.isEnabled = true;
		MSing.m.popupManager.RemoveLoading ();
	}

	/// <summary>
	/// Waits one frame so the sign-out can start, then until authentication is no longer in
	/// progress, before reading the result.
	/// </summary>
	private IEnumerator SignOutCheck ()
	{
		yield return null;

		while (GooglePlay.Instance.Authenticating) {
			yield return null;
		}

		if (!GooglePlay.Instance.Authenticated) {
			PlayerPrefs.SetInt (PrefString.AUTO_LOGIN, 0);
			PlayerPrefs.Save ();
			SetLoginButton (false);
		} else {
			MSing.m.popup_Toast.SetToast (Localization.Get ("NETWORK_ERROR_OCCURED"));
		}

		// Link info is reset whatever the sign-out outcome.
		NetSing.m.myLinkInfo.Reset();
		btnGoogleLogin.isEnabled = true;
		MSing.m.popupManager.AddPopupOK (Localization.Get ("LOG_OUT_SUCCESS"), null);
		MSing.m.popupManager.RemoveLoading ();
	}

	private void SetLoginButton(bool isLogin) {
		if (isLogin) {
			btnGoogleLogin.normalSprite = STR_SPRITE_LOGOUT;
			btnGoogleLogin.hoverSprite = STR_SPRITE_LOGOUT;
			btnGoogleLogin.pressedSprite = STR_SPRITE_LOGOUT;
			btnGoogleLogin.disabledSprite = STR_SPRITE_LOGOUT;
			spriteGooglLogin.spriteName = STR_SPRITE_LOGOUT;
		} else {
			btnGoogleLogin.normalSprite = STR_SPRITE_LOGIN;
			btnGoogleLogin.hoverSprite = STR_SPRITE_LOGIN;
			btnGoogleLogin.pressedSprite = STR_SPRITE_LOGIN;
			btnGoogleLogin.disabledSprite = STR_SPRITE_LOGIN;
			spriteGooglLogin.spriteName = STR_SPRITE_LOGIN;
		}
	}

	private void SetFacebookButton(bool isLogin) {
		if (isLogin) {
			btnFacebook.normalSprite = "Option_PopupBtn_FLogout";
			btnFacebook.GetComponent<UISprite>().spriteName = "Option_PopupBtn_FLogout";
		} else {
			btnFacebook.normalSprite = "Option_PopupBtn_FLogin";
			btnFacebook.GetComponent<UISprite>().spriteName = "Option_PopupBtn_FLogin";
		}
	}

	/// <summary>
	/// closeData above 0 is the yes answer; only then is the withdraw request sent behind a loading
	/// indicator.
	/// </summary>
	private void PopupCloseDelegate_WithDraw(GameObject go, int closeData)
	{
		Debug.Log(go.name + " PopupCloseDelegate_WithDraw: " + closeData);
		if (closeData > 0) {
			MSing.m.popupManager.AddLoading();
			ZCV.m.zNetwork.zNetData.Withdraw(OnCompleteWithDraw);
		}
	}
	
	public void OnCompleteWithDraw(JsonObject result) {
		Debug.LogError("Withdraw: " + result);
		// A result without a code reads as -1 and is treated as failure.
		eNETCODE code = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
		if (code == eNETCODE.SUCCESS) {
			ZCV.m.zNetwork.Reset();
			// All local prefs are wiped, including settings and auto-login, before the restart
			// popup.
			PlayerPrefs.DeleteAll();
			MSing.m.popupManager.AddPopupOK(Localization.Get("WITHDRAW_DONE"), ZCV.PopupCloseDelegate_RestartGame);
		} else {
			MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
		}
		
		MSing.m.popupManager.RemoveLoading();
	}

	public System.Collections.Generic.Dictionary<int,string> langList = new System.Collections.Generic.Dictionary<int, string>();
	/// <summary>
	/// Steps through langList with wrap-around: with 5 languages, left from index 0 gives 4 and
	/// right from 4 gives 0. Only the label changes; ReturnGame applies it.
	/// </summary>
	private void ChangeLanguage (bool isLeft)
	{
		int tempIndex = langIndex;
		string str = string.Empty;
		if (isLeft) {
			tempIndex--;
			if (tempIndex < 0) {
				tempIndex = langList.Count - 1;
			}
		} else {
			tempIndex++;
			if (tempIndex >= langList.Count) {
				tempIndex = 0;
			}
		}
		langIndex = tempIndex;
		// If the key is missing, str becomes null and the label is cleared.
		langList.TryGetValue (langIndex, out str);
		lbl_Language.text = str;
	}

	/// <summary>
	/// A confirmed link reuses the social ID stored at sign-in with the link flag set, and reports
	/// success or failure in a popup.
	/// </summary>
	private void PopupCloseDelegate_LinkDevice(GameObject go, int closeData)
	{
		Debug.Log(go.name + " PopupCloseDelegate_LinkDevice: " + closeData);
		if (closeData > 0) {
			MSing.m.popupManager.AddLoading();
			NetSing.m.myLinkInfo.SetSocialIDAndLink(NetSing.m.myLinkInfo.GetLinkInfo().socialID, true, 
			                                        delegate(eNETCODE result) {
				if (result == eNETCODE.SUCCESS) {
					MSing.m.popupManager.AddPopupOK(Localization.Get ("LINK_SUCCESS"), null);
				} else {
					MSing.m.popupManager.AddPopupOK(Localization.Get ("LINK_FAILED"), null);
				}
				MSing.m.popupManager.RemoveLoading();
			});
		}
	}
}

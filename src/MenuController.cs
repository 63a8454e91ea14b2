/*
 * Debug and menu button handlers that route clicks to the shared PopupManager. Start must assign
 * MSing.m.popupManager before any handler runs, or the handlers fail on null.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	
	void Start () {
		MSing.m.popupManager = FindObjectOfType(typeof(PopupManager)) as PopupManager;
	}
	
	
	public virtual void OnButtonClick_loading() {
		MSing.m.popupManager.AddLoading();		
	}

	public virtual void OnButtonClick_loadingRemove() {
		MSing.m.popupManager.RemoveLoading();		
	}
	
	public virtual void OnButtonClick_popup_1() {		
		// Appends the current time so that each test popup shows different text.
		MSing.m.popupManager.AddPopupOK("OnButtonClick_popup_1 " + System.DateTime.Now);
	}


	public virtual void OnButtonClick_popup_2() {		
		MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, "OnButtonClick_popup_2 " + System.DateTime.Now);
	}
}

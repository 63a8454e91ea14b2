/*
 * Forwards every click on the assigned touch button to the manager's SetValue; the click handler
 * is registered once in Start.
 */
using UnityEngine;

public class HeroOlympics_TouchControl : MonoBehaviour {

	public UIButton touchBox;
	public HeroOlympicsManager hoManager;


	// Use this for initialization
	void Start () {
	
		UIEventListener.Get(touchBox.gameObject).onClick += OnButtonClick;
	}
	
	void OnButtonClick(GameObject senderObject){
		hoManager.SetValue();
	}
}

/*
 * Loading popup that adds only a loading sprite object reference.
 */
using UnityEngine;

public class Popup_loading_small : PopupBase {
	
	public GameObject spriteLoading=null;
}

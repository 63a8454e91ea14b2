/*
 * Two-button dialog built on Popup_1.
 */
using UnityEngine;

public class Popup_2 : Popup_1
{
	public PopupButton			btn1;

	[HideInInspector]
	public string				strBtn1;

	public override void Initialize (ePOPUP popupType_,
	                                 PopupManager manager,
	                                 PopupManager.PopupCloseDelegate closeDelegate=null)
	{
		base.Initialize(popupType_, manager, closeDelegate);
		// 버튼 설정
		btn1.btnType			= PopupButton.TYPE.YES;
		
		UIButton button			= GetComponent<UIButton>();
	}
}

/*
 * One-button dialog whose description label is filled from the strDesc text that PopupManager
 * stages before Initialize.
 */
using UnityEngine;

public class Popup_1 : PopupBase
{
	public enum TYPE
	{
		OK			= 0,
		NO_YES		= 1,
		CANCEL_BUY	= 2,
		EXIT		= 3,
	}

	private enum STATE
	{
		NONE		= 0,
		INIT		= 1,
		WAIT_FOR_DATA,
		DONE,
	}

	public UILabel		lblDesc;
	public PopupButton	btn0;

	[HideInInspector]
	public string		strBtn0;
	[HideInInspector]
	public string 		strDesc;

	private STATE		state	= STATE.NONE;
	public override void Initialize (ePOPUP popupType_,
	                                 PopupManager manager,
	                                 PopupManager.PopupCloseDelegate closeDelegate=null)
	{
		base.Initialize(popupType_, manager, closeDelegate);
		SetPopup(strBtn0, strDesc);
	}

	public virtual void SetPopup(string strBtn0, string strDesc)
	{
		// A null description keeps the prefab's label text; only the description label is written
		// here.
		if(strDesc != null)
		{
			lblDesc.text		= strDesc;
		}
	}
}

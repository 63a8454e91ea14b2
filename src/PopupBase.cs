/*
 * Base component for popups created by PopupManager. Initialize activates the object and stores
 * its type, manager and close callback. Start wires every child UIButton to OnButtonClick, and
 * each click ends in PopupClose, which fires the callback and then asks the manager to destroy the
 * popup. SetZOrder writes the manager-assigned depth to the UIPanel.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	/// <summary> 팝업들의 타입 </summary>
	public ePOPUP		popupType;
	/// <summary> 팝업 컴포넌트 </summary>
	public UIPanel		uiPanel;
	/// <summary> 닫는 버튼 </summary>
	public GameObject	btnClose;
	/// <summary> 배경 색 </summary>
	public UI2DSprite	spriteBG;

	/// <summary>
	/// Searches the scene for a PopupManager when none was passed to Initialize.
	/// </summary>
	protected PopupManager _popupManager
	{
		get{
			if (__popupManager == null)
					__popupManager		= FindObjectOfType<PopupManager> ();
				return __popupManager;
		}
		set { __popupManager = value; }
	}

	private PopupManager __popupManager;
	/// <summary> 인덱스 </summary>
	private int myIndex	= 0;

	/// <summary>
	/// 배경색 변경
	/// </summary>
	public void SetBGColor(Color color)
	{
		// An alpha of -1 means no change, as with PopupManager.NO_BG_CHANGE_COLOR, so the prefab's
		// own background color is kept.
		if(color.a != -1f) spriteBG.color	= color;
	}

	public PopupManager.PopupCloseDelegate		closeDelegate;
	public virtual void Initialize(ePOPUP popupType_, PopupManager manager, PopupManager.PopupCloseDelegate closeDelegate_=null)
	{
		gameObject.SetActive (true);
		popupType	= popupType_;
		_popupManager	= manager;
		closeDelegate	= closeDelegate_;
	}

	public virtual void PopupClose(int closeData = 0)
	{
		if(closeDelegate != null)
		{
			// Runs before RemovePopup destroys the object, so the callback still receives a live
			// GameObject.
			closeDelegate(gameObject, closeData);
		}
		_popupManager.RemovePopup (gameObject);	
	}

	public virtual void OnButtonClick_close(GameObject senderObject)
	{
		PopupClose (0);
	}

	public virtual void OnButtonClick(GameObject senderObject)
	{
		PopupButton		popup	= senderObject.GetComponent<PopupButton>();
		if(popup != null)
		{
			// nBtnType -1 means the enum value is used: a YES button with nBtnType -1 closes with
			// 1, while a button with nBtnType 5 closes with 5.
			if(popup.nBtnType == -1)
				PopupClose ((int)popup.btnType);
			else
				PopupClose (popup.nBtnType);
		}
		else
		{
			PopupClose (0);
		}
	}

	/// <summary>
	/// UI 초기화
	/// </summary>
	public virtual void Start ()
	{
		UIButton[] buttons				= GetComponentsInChildren<UIButton> (true);

		if(buttons != null)
		{
			for(int i=0 ; i < buttons.Length ; ++i)
			{
				UIEventListener.Get(buttons[i].gameObject).onClick	+= OnButtonClick;
			}
		}
	}

	private float _zOrderStart	= 0.0f;
	/// <summary>
	/// 보여지는 우선순위 설정.(Z 포지션을 사용해서 할 수도 있음)
	/// </summary>
	public virtual void SetZOrder (int index)
	{
		// myIndex starts at 0, so a depth equal to the last one set, including 0 on a new popup,
		// changes nothing.
		if(myIndex != index)
		{
			myIndex = index;
			if(uiPanel == null) uiPanel	= GetComponent<UIPanel>();
			if(uiPanel != null)
			{
				uiPanel.depth	= index;
				uiPanel.sortingOrder	= index;
			}
		}
	}
}

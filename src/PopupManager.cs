/*
 * Creates, stacks and destroys popups loaded from prefabs under the menu prefab path. AddPopup
 * instantiates the prefab named in STR_POPUP for an ePOPUP value. It passes the popup the text and
 * background color that helpers such as AddPopupButton, AddPopupExit and AddLoadingFinal stage in
 * private fields, then clears that staging with ResetData. Each popup is appended to popupList,
 * whose last entry counts as the top popup. Ordinary popups get panel depths counting up from
 * 10000, and loading and exit popups get fixed depths; RemovePopup destroys one popup and
 * renumbers the rest.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : ZBase
{
	public delegate void PopupCloseDelegate(GameObject go, int closeData);

	public enum BUTTON
	{
		OK			= 0,	// ok
		NO_YES		= 1,
		CANCEL_BUY	= 2,
		CANCEL_USE	= 3
	}
	/* depth기준
	0	login창
	1	close 되는 창(돌아가시겠습니다)
	102 ok 창 (신청되었습니다.)	
	10000	기본창, 다른 팝업 등...
	11000	iap창, 인박스창
	12000	loading
	13000	exit
	*/
	private const int		DEPTH_BASE			= 10000;
	private const int		DEPTH_IAP			= 11000;
	private const int		DEPTH_LOADING		= 12000;
	private const int		DEPTH_EXIT			= 13000;	// exit는 우선순위 젤 높임

	// 팝업의 실제 오브젝트
	public static string[]	STR_POPUP			=
	{
		"popup_loading",
		"popup_loading_small",
		"popup_1",
		"popup_2",
		"Popup_Hero_Skill_Info",
		"Popup_Unit_Skill_Info",
		"Popup_AddonInfo",
		"popup_2",
		"popup_linkdevice",
		"popup_linktype"
	};
	/// <summary>
	/// Produces names like Popup_10001_POPUP1: the counter padded to at least three digits, then
	/// the enum name.
	/// </summary>
	public const string		STR_POPUP_TAG		= "Popup_{0:000}_{1}";		// 태깅할때

	private bool 							isReady	= false;
	private List<GameObject>				popupList 	= new List<GameObject>();
	/// <summary>
	/// Incremented by AddPopup and decremented by RemovePopup, so it tracks 10000 plus the number
	/// of popups added and not yet removed.
	/// </summary>
	private int								popupCount	= DEPTH_BASE;		// base는 10000으로 만들어놓고(미리 넉넉하게), 새로운 팝업갯수로 할당	
	private GameObject iapObject;		// iap가 켜졌는지 체크
	private GameObject inboxObject;		// inbox가 켜졌는지 체크

	// 로딩팝업 처리
	public int iap_PopupCount;
	public Popup_loading	popupLoading;			// 작게 띄우는 팝업
	private Popup_loading	_popupLoading;
	private Popup_loading_small _popupLoadingSmall;	// 크게 띄우는 팝업
	[HideInInspector]
	public Color	NO_BG_CHANGE_COLOR	= new Color(0, 0, 0, -1);
	private Color	bgColor				= new Color(0, 0, 0, -1);

	private IEnumerator		AddLoadingRoutine;

	public PopupBase GetTopPopup()
	{
		// The last added popup counts as the top, not the one with the highest depth.
		if (popupList.Count > 0)
		{
			GameObject popupObj		= popupList [popupList.Count - 1];
			PopupBase popup			= popupObj.GetComponent<PopupBase>();
			return popup;
		}
		return null;
	}
	public int GetPopupCount()
	{
		return popupList.Count;
	}

	void Start()
	{
		// STR_POPUP is indexed by ePOPUP value, so both must list the same number of entries.
		ZDebug.Assert (STR_POPUP.Length == (int)ePOPUP.MAX);
		// Loading requests made before this point wait in AddLoadingFinal until isReady is set
		// here.
		isReady	= true;
		if(popupLoading != null)
		{
			popupLoading.SetEnable (true, ZCV.m.lastLoadingTip);
			ZCV.m.lastLoadingTip	= -1;
		}
	}

	public bool IsLoadingReady()
	{
		bool	isReady	= false;
		// Returns the large loading popup's own readiness, true when only the small one exists,
		// and false when neither is open.
		if (_popupLoading)
			return _popupLoading.isReady;
		else if (_popupLoadingSmall != null)
			return true;
		return isReady;
	}

	/// <summary>
	/// 작은 로딩화면 셋
	/// </summary>
	public void SetLoadingEnable(bool enable, int setIndex=-1)
	{
		if(popupLoading != null)
		{
			ZCV.m.disableBackbutton	= enable;
			popupLoading.SetEnable(enable, setIndex);
		}
	}

	/// <summary>
	/// 로딩창을 추가하고, 기존에 열려있는 UI들은 모두 숨깁니다	
	/// </summary>
	public void AddLoading()
	{
		// Stops a pending request made through this overload, so repeated calls before readiness
		// add one loading popup.
		if(AddLoadingRoutine != null ) StopCoroutine(AddLoadingRoutine);
		AddLoadingRoutine	= AddLoadingFinal(NO_BG_CHANGE_COLOR);
		StartCoroutine(AddLoadingRoutine);
	}

	/// <summary>
	/// 로딩창을 추가하고, 기존에 열려있는 UI들은 모두 숨깁니다
	/// </summary>
	public void AddLoading(Color color)
	{
		// Unlike the other overload, this routine is not stored in AddLoadingRoutine.
		StartCoroutine(AddLoadingFinal(color));
	}

	private IEnumerator AddLoadingFinal (Color color)
	{
		while(!isReady) yield return new WaitForEndOfFrame();
		// Removing the previous small loading popup first keeps only one tracked instance open.
		RemoveLoading();

		// Staged for the next AddPopup, which applies it and then resets it.
		bgColor = color;
		AddPopup(ePOPUP.LOADING_SMALL);
		yield return null;
	}

	public void RemoveLoading()
	{
		if(_popupLoadingSmall)
		{
			RemovePopup(_popupLoadingSmall.gameObject);
		}
		_popupLoadingSmall		= null;
	}


	/// <summary>
	/// exit 만들어줌
	/// </summary>
	public void AddPopupExit (string strDesc, PopupCloseDelegate closeDelegate=null)
	{
		// The text fields are staged for the AddPopup call that follows and are cleared by
		// ResetData once it finishes.
		_strDesc	= strDesc;
		_strBtn0	= "BTN_CANCEL";
		_strBtn1	= "Exit";
		AddPopup(ePOPUP.EXIT, closeDelegate);
	}

	/// <summary>
	/// 간단 ok창
	/// </summary>
	public void AddPopupOK(string strDesc, PopupCloseDelegate closeDelegate=null)
	{
		AddPopupButton(BUTTON.OK, strDesc, closeDelegate);
	}

	public void AddPopupButton (BUTTON btnType, string strDesc, PopupCloseDelegate closeDelegate=null)
	{
		_strDesc	= strDesc;
		_strBtn1	= null;
		switch(btnType)
		{
		case BUTTON.NO_YES:
			_strBtn0	= "BTN_NO";
			_strBtn1	= "BTN_YES";
			break;
		case BUTTON.CANCEL_BUY:
			_strBtn0	= "BTN_CANCEL";
			_strBtn1	= "BTN_BUY";
			break;
		case BUTTON.CANCEL_USE:
			_strBtn0	= "BTN_CANCEL";
			_strBtn1	= "BTN_USE";
			break;
		case BUTTON.OK:
		default:
			_strBtn0	= "BTN_OK";
			_strBtn1	= null;
			break;
		}
		// Only OK leaves the second label null, so OK alone uses the one-button POPUP1 prefab and
		// every other type uses POPUP2.
		if(string.IsNullOrEmpty (_strBtn1))
			AddPopup(ePOPUP.POPUP1, closeDelegate);
		else
			AddPopup(ePOPUP.POPUP2, closeDelegate);
	}
	
	public void AddPopup(ePOPUP popupType, PopupCloseDelegate closeDelegate=null)
	{
		popupCount ++;
		
		PopupBase popup;
		// Ordinary popups take the incremented counter, for example 10001 for the first one; the
		// loading and exit cases below override it with fixed depths.
		int popupDepth			= popupCount;


		////////////////
		// LOAD
		StringBuilder fileLocation	= new StringBuilder();
		fileLocation.Length		= 0;
		fileLocation.Append (ZCV.STR_BASE_LOCATION_PREFAB_MENU);
		fileLocation.Append (STR_POPUP[(int)popupType]);
		
		GameObject loadedObject = (GameObject)Resources.Load(fileLocation.ToString(), typeof(GameObject));
		GameObject temp			= (GameObject)Instantiate(loadedObject, Vector3.zero, Quaternion.identity);
		
		// transform세팅
		temp.name				= string.Format (STR_POPUP_TAG, popupCount, popupType);
		temp.transform.parent	= thisTransform;
		temp.transform.localScale	= new Vector3(1,1,1);
		temp.transform.localPosition= new Vector3(0,0,0);
		
		// 스크립트 연결
		switch(popupType)
		{
		case ePOPUP.POPUP1:
			Popup_1	popup1	= temp.GetComponent<Popup_1>();
			popup1.strBtn0	= _strBtn0;
			popup1.strDesc	= _strDesc;
			break;
		case ePOPUP.POPUP2:
			Popup_2 popup2	= temp.GetComponent<Popup_2>();
			popup2.strBtn0	= _strBtn0;
			popup2.strBtn1	= _strBtn1;
			popup2.strDesc	= _strDesc;
			break;
		case ePOPUP.LOADING:
			_popupLoading	= temp.GetComponent<Popup_loading>();
			popupDepth		= DEPTH_LOADING;
			break;
		case ePOPUP.LOADING_SMALL:
			_popupLoadingSmall	= temp.GetComponent<Popup_loading_small>();
			popupDepth		= DEPTH_LOADING;
			break;
		case ePOPUP.EXIT:
			// Hides the small loading spinner so it does not show over the exit dialog;
			// RemovePopup shows it again when the loading popup is back on top.
			if(_popupLoadingSmall != null)
			{
				_popupLoadingSmall.spriteLoading.gameObject.SetActive(false);
			}
			Popup_2 popupExit=temp.GetComponent<Popup_2>();
			popupExit.strBtn0	= _strBtn0;
			popupExit.strBtn1	= _strBtn1;
			popupExit.strDesc	= _strDesc;
			popupDepth		= DEPTH_EXIT;
			break;
		case ePOPUP.LINK_DEVICE:
			break;


		case ePOPUP.LINK_TYPE:
			break;
		default:
			ZDebug.Assert(false);
			break;
		}

		popup	= temp.GetComponent<PopupBase>();
		popup.SetBGColor(bgColor);
		// Runs after the subclass text fields above are set, since Popup_1 reads them during
		// Initialize.
		popup.Initialize(popupType, this, closeDelegate);
		popup.SetZOrder(popupDepth);

		popupList.Add(temp);
		// Clears the staged text and color so they never carry over to the next popup.
		ResetData();
	}

	private void ResetData()
	{
		bgColor				= NO_BG_CHANGE_COLOR;
		_strBtn0			= null;
		_strBtn1			= null;
		_strDesc			= null;
	}

	private void Awake()
	{
		ResetData();
	}

	private string 	_strBtn0	= null;
	private string 	_strBtn1	= null;
	private string 	_strDesc	= null;

	/// <summary>
	/// 팝업 내림
	/// </summary>
	public void RemovePopup (GameObject popupGameObject)
	{
		// The depth of every remaining popup is rebuilt from its list position, so removing one
		// from the middle closes the gap. Exit popups keep their fixed depth here.
		bool isSuccess		= popupList.Remove(popupGameObject);
		ZDebug.Assert(isSuccess);
		DestroyImmediate(popupGameObject);
		popupGameObject		= null;

		// Example: at 10003 with three popups open, removing one leaves 10002, and the two left
		// are renumbered to 10001 and 10002.
		popupCount--;
		// 팝업의 순번을 다시 제정렬

		for(int i = 0 ; i < popupList.Count ; i++)
		{
			PopupBase popup	= popupList[i].GetComponent<PopupBase>();
			if(popup.popupType == ePOPUP.LOADING || popup.popupType == ePOPUP.LOADING_SMALL)
			{
				popup.SetZOrder(DEPTH_LOADING);
			}
			else if(popup.popupType == ePOPUP.EXIT)
				popup.SetZOrder(DEPTH_EXIT);
			else
				popup.SetZOrder(i+1 + DEPTH_BASE);
		}
		// 다시 스몰팝업을 보이게
		PopupBase topPopup = GetTopPopup ();
		// Example: a small loading popup is opened, then an exit popup; closing the exit leaves
		// the loading popup last in the list, so the spinner hidden in AddPopup is shown again.
		if (topPopup != null && topPopup.popupType == ePOPUP.LOADING_SMALL && _popupLoadingSmall != null)
		{
			_popupLoadingSmall.spriteLoading.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// Loads and parents a popup prefab without adding it to popupList or setting its depth, so the
	/// caller owns it and must destroy it.
	/// </summary>
	public static GameObject MakePopup(ePOPUP popuptype, Transform parent)
	{
		StringBuilder fileLocation	= new StringBuilder();
		fileLocation.Length			= 0;
		fileLocation.Append (ZCV.STR_BASE_LOCATION_PREFAB_MENU);
		fileLocation.Append (STR_POPUP[(int)popuptype]);
		
		GameObject loadedObject		= (GameObject)Resources.Load(fileLocation.ToString(), typeof(GameObject));
		GameObject temp = (GameObject)Instantiate(loadedObject, Vector3.zero, Quaternion.identity);
		
		// transform세팅
		temp.transform.parent		= parent;
		temp.transform.localPosition= Vector3.zero;
		temp.transform.localScale	= Vector3.one;

		return temp;
	}
}

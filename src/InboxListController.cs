/*
 * Drives the inbox scroll list. SetList wires the wrap content's row callback, then either reloads
 * inbox data from the server or rebuilds at once. Reload destroys the old rows and creates up to
 * MAX_LIST_ITEM new ones, one per frame, which the wrap content recycles through OnInitializeItem.
 * Row buttons go to OnButtonClick_Item, which collects a reward or asks to delete. Both remove the
 * entry through the inbox manager, whose RefreshList callback sets flags that StartRemoveCheck
 * polls before it saves and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class InboxListController : MonoBehaviour
{
	//static
	private static readonly string STR_PREFAB_INBOX_ITEM = "prefab_menu/InBoxItem";
	
	/// <summary>
	/// Upper bound on row objects created; the wrap content reuses them for longer inboxes.
	/// </summary>
	private const int MAX_LIST_ITEM = 10;
	
	private ZWrapContent wrapContent;
	private UIScrollView uiScrollView;

	private InboxLayer inboxLayer;

	private List<InBoxItem> itemList = new List<InBoxItem>();

	public bool isReady = false;

	/// <summary>
	/// Kept from the last click so the delete confirmation callback knows which entry to remove.
	/// </summary>
	private InboxData tempInboxData;

	/// <summary>
	/// Shared by RefreshList and StartRemoveCheck; it is reset after each check.
	/// </summary>
	private bool removeFinished = false;

	private bool removeSucceeded = false;

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		int itemCount = ZCV.m.inboxManager.GetCount();
		// realIndex may be negative, so its absolute value is used as the inbox index; rows past
		// the end keep their previous content.
		int index = Mathf.Abs(realIndex);

		if (index >= itemCount)
			return;

		InBoxItem inboxItem = go.GetComponent<InBoxItem>();
		InboxData inboxData = ZCV.m.inboxManager.GetInbox(index);
		inboxItem.SetItem(inboxData, index);
	}


	public InBoxItem GetTopItem() {
		if (itemList.Count > 0) {
			return itemList[0];
		}
		return null;
	}

	public void SetList(bool isLoadData = true)
	{
 		isReady = false;

		//set layer
		if (inboxLayer == null) {
			inboxLayer = MSing.m.layerController.GetLayerRef(eLAYER.INBOX) as InboxLayer;
		}
		
		//set wrapContent
		if (wrapContent == null) {
			wrapContent = GetComponentInChildren(typeof(ZWrapContent)) as ZWrapContent;
		}
		// Assigned on every call, not only when the component is first found.
		wrapContent.onInitializeItem = OnInitializeItem;//function reference
		
		//set uiScrollView
		if (uiScrollView == null) {
			uiScrollView = GetComponentInChildren(typeof(UIScrollView)) as UIScrollView;
		}
		
		//draw
		if (isLoadData) {
			ZCV.m.inboxManager.LoadData(delegate(eNETCODE netcode) {
				Debug.Log("inboxManager.Reload: " + netcode);
				if (netcode == eNETCODE.SUCCESS) {
					// The data callback may arrive after the player has left, so the list is
					// rebuilt only in a menu scene with the inbox layer on top.
					if (Application.loadedLevelName.Contains("menu")
					    && MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.INBOX) {
						StartCoroutine(Reload());
					}
				} else {
					MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));

					// 로딩창 제거
					MSing.m.popupManager.RemoveLoading();
				}
			});
		} else {

			StartCoroutine(Reload());
		}
		
		// Set once the load has started, before any rows exist.
		isReady = true;
	}

	private void RemoveAll() {
		for (int i = 0; i < itemList.Count; ++i) {
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}
	
	private System.Collections.IEnumerator Reload()
	{
		//remove all.
		RemoveAll();

		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_INBOX_ITEM, typeof(GameObject));

		int totalCount = ZCV.m.inboxManager.GetCount();
		// For example, 25 entries give 10 rows, and 4 entries give 4.
		int maxMakeIndex = (totalCount < MAX_LIST_ITEM) ? totalCount : MAX_LIST_ITEM;
		
		wrapContent.SetTotalItemCount(totalCount);
		
		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		
		for (int i = 0 ; i < maxMakeIndex; ++i)
		{
			GameObject oneInBoxItem = NGUITools.AddChild(wrapContent.gameObject, prefab);
			oneInBoxItem.gameObject.SetActive(true);
			
			//set position
			if (isHorizontal)
			{
				oneInBoxItem.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
			}
			else
			{
				oneInBoxItem.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);
			}
			
			//draw item info
			OnInitializeItem(oneInBoxItem, -1, i);
			
			//set sub object event
			UIButton[] btnList = oneInBoxItem.GetComponentsInChildren<UIButton>();
			
			if (btnList != null) {
				for (int btnIndex = 0; btnIndex < btnList.Length; ++btnIndex) {
					// Both the collect and delete buttons go to the same handler, which tells them
					// apart by object name.
					UIEventListener.Get(btnList[btnIndex].gameObject).onClick	+= this.OnButtonClick_Item;
				}
			}

			itemList.Add(oneInBoxItem.GetComponent<InBoxItem>());
			
			// Spreads row creation over frames, one row each.
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();


		inboxLayer.SetTotalCount(ZCV.m.inboxManager.GetCount());
		
		GridRepositon();
	
		MSing.m.popupManager.RemoveLoading();
	}
	
	public void GridRepositon()
	{
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();
	}

	/// <summary>
	/// Credits the currency locally, refreshes the counters and returns the serialized game data
	/// sent with the removal request. Other item types leave the data unchanged but still return
	/// it.
	/// </summary>
	private string AddGamedata(eITEM itemType, int count) {

		if (itemType == eITEM.GOLD) {
			ZCV.m.gameData.AddGold(count);
		} else if (itemType == eITEM.RUBY) {
			ZCV.m.gameData.AddRuby(count);
		} else if (itemType == eITEM.RUN) {
			ZCV.m.gameData.AddRun(count);
		} else if (itemType == eITEM.VALOR) {
			ZCV.m.gameData.AddValor(count);
		}

		MSing.m.layerController.goldRubyRunLayer.UpdateValue();

		return ZCV.m.gameData.ToString();
	}
	
	public void OnButtonClick_Item(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		InBoxItem clickedItem = senderObject.GetComponentInParent<InBoxItem>();
		InboxData inboxData = clickedItem.GetInboxData ();

		tempInboxData = inboxData;
		
		Debug.Log("inboxData.inboxType : " + inboxData.inboxType);
		Debug.Log("inboxData.reward.itemType : " + inboxData.reward.itemType);
		
		if (senderObject.name == "Button_Collect")
		{
			// Disabled to stop repeated collects while the request runs; the notice branch
			// re-enables it.
			clickedItem.btn_inboxType.isEnabled = false;

			bool hasAppliedTheItem = false;
			
			//clicked reward button
			//reward
			if (inboxData.inboxType == eINBOX.ITEM)
			{
				Dictionary<string, string> addData = new Dictionary<string, string>();
				//reward
				if (inboxData.reward.itemType == eITEM.GOLD ||
				    inboxData.reward.itemType == eITEM.RUBY ||
				    inboxData.reward.itemType == eITEM.RUN ||
				    inboxData.reward.itemType == eITEM.VALOR) {

					//networkCall
					addData[PrefString.GAME_DATA] = AddGamedata(inboxData.reward.itemType, ZUtil.GetValue(inboxData.reward.count));

				} else if (inboxData.reward.itemType == eITEM.HERO) {
					MSing.m.layerController.inboxLayer.HeroEncounter((eHEROPREFAB)inboxData.reward.subType);
					
					//networkCall
					addData[PrefString.HERO_DATA] = ZCV.m.heroData.ToString();
				} else if (ZCV.m.myInventoryData.AddItem(inboxData.reward.itemType, inboxData.reward.subType, ZUtil.GetValue(inboxData.reward.count)) == false) {
					// true here means the inventory refused the item, so the entry is kept and no
					// removal request is sent.
					hasAppliedTheItem = true;
					MSing.m.popupManager.AddPopupOK(Localization.Get("INVENTORY_MAX_COUNT"), null);
				} else {
					addData[PrefString.INVENTORY_DATA]	= ZCV.m.myInventoryData.ToString();
					hasAppliedTheItem = false;
				}

				if (hasAppliedTheItem == false) {
					//networkCall
					ZCV.m.inboxManager.RemoveItem(inboxData, addData, new OnNetCompleteDelegate(RefreshList));

					StartCoroutine(StartRemoveCheck());
				}
			}
			//webViewData
			else if (inboxData.inboxType == eINBOX.NOITCE)
			{
				// Prefers the long message and falls back to the short one if the long key
				// localizes to empty.
				string retMessage = Localization.Get(inboxData.strMessageLong);
				
				if (string.IsNullOrEmpty(retMessage)) {
					retMessage = Localization.Get(inboxData.strMessage);
				}
				
				MSing.m.popupManager.AddPopupOK(retMessage, null);
				clickedItem.btn_inboxType.isEnabled = true;
			}
		}
		else if (senderObject.name == "Button_Delete")
		{
			MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, Localization.Get("INBOX_ITEM_REMOVE"), DeleteItem);
		}
	}
	
	private void DeleteItem(GameObject go, int close)
	{
		// close is the chosen popup button; only values above ZCV.MAIN_INDEX confirm the delete.
		if (close > ZCV.MAIN_INDEX)
		{
			ZCV.m.inboxManager.RemoveItem(tempInboxData, null, new OnNetCompleteDelegate(RefreshList));

			StartCoroutine(StartRemoveCheck());
		}
	}

	private void RefreshList(eNETCODE netCode) {
		removeSucceeded = (netCode == eNETCODE.SUCCESS);

		removeFinished = true;
	}

	/// <summary>
	/// Shows loading until RefreshList reports a result; a failed removal also shows a toast.
	/// </summary>
	private System.Collections.IEnumerator StartRemoveCheck() {
		MSing.m.popupManager.AddLoading();

		while(!removeFinished) {
			yield return new WaitForEndOfFrame();
		}

		// Reset so the next removal waits for its own callback.
		removeFinished = false;
		ZCV.m.inboxManager.SaveData();
		if (!removeSucceeded) {
			MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
		}
		// After either outcome, rebuilds from local data without fetching again.
		SetList(false);
	}
}

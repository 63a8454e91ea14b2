/*
 * Builds and drives a two-column scrolling list of squad cards. Its contents depend on the top
 * layer: the player's own squads for squad management and passive level-up, or six fixed squad
 * types for the squad store. Initialize caches the wrap content and scroll view, collects the unit
 * anchors and calls Reload, which shows loading and starts the ReloadFinal coroutine. ReloadFinal
 * tears down every row, then creates wrapper rows and fills each one through OnInitializeItem, the
 * same callback the wrap content uses when it recycles rows. Taps go to OnButtonClick_Item, and
 * selectedSquadIndex links the click handler and OnInitializeItem so recycled rows keep their
 * highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyManageSquadController : ZLayer
{
	public bool needReload;
	/// <summary>
	/// False from the start of Initialize until ReloadFinal has built every row and hidden the
	/// loading indicator.
	/// </summary>
	public bool isReady;
	public GameObject unitTransformParent;
	public Popup_Manage_Unit_Info popup_Manage_Unit_Info;
	public Popup_Manage_Sell_Unit popup_Manage_Sell_Unit;
	public Popup_Manage_Item_Info popup_Manage_Item_Info;
	
	/// <summary>
	/// Entry i is paired with unitTransform[i] by Rearrange and DestroyUnitList, and AddUnitObject
	/// keeps the count at or below MAX_LIST_ITEM.
	/// </summary>
	public List<GameObject> unitList = new List<GameObject>();

	public Transform[] unitTransform;
	private UIScrollView uiScrollView;
	private ZWrapContent wrapContent;
	
	/// <summary>
	/// Caps unitList and the number of wrapper rows ReloadFinal creates. In the store it is also
	/// the number of squad slots, with slot values 0 to 5 cast straight to eSQUADTYPE.
	/// </summary>
	private const int MAX_LIST_ITEM = 6;

	private MyManageSquadItem tutorialItem;
	
	private MyManageSquadItem selectedSquadItem;
	private UIButton clickedButton;
	private List<MyManageSquadItemWrapper> itemList = new List<MyManageSquadItemWrapper>();
	/// <summary>
	/// Card index whose background is highlighted. OnInitializeItem reads it to restore the
	/// highlight on recycled rows in the passive and store layers.
	/// </summary>
	private int selectedSquadIndex;

	/// <summary>
	/// Walks rows in order, left slot then right slot, and returns the first GUARD card that can go
	/// to its next class, or that can add a passive level when isPassive is true. With no such
	/// card, the non-passive path returns the last card of any type that could go to its next
	/// class, for example a MAGE card when no GUARD qualifies. Otherwise the field keeps whatever a
	/// previous call left in it.
	/// </summary>
	public MyManageSquadItem GetTutorialItem(bool isPassive = false)
	{
		for(int i=0; i<itemList.Count; i++)
		{
			for(int j=0; j<itemList[i].squadItemList.Length; j++)
			{
				if(!(itemList[i].squadItemList[j] == null))
				{
					if(!isPassive)
					{
						if(ZCV.m.squadData.CanGoNextClassAt(itemList[i].squadItemList[j].mySquadInfo.index))
						{
							tutorialItem = itemList[i].squadItemList[j];
							if(itemList[i].squadItemList[j].mySquadInfo.squad.squadType == eSQUADTYPE.GUARD)
							{
								tutorialItem = itemList[i].squadItemList[j];
								return tutorialItem;
							}
						}
					}
					else
					{
						if(ZCV.m.squadData.CanAddPassiveLevelAt(itemList[i].squadItemList[j].mySquadInfo.index))
						{
							if(itemList[i].squadItemList[j].mySquadInfo.squad.squadType == eSQUADTYPE.GUARD)
							{
								tutorialItem = itemList[i].squadItemList[j];
							}
							if(itemList[i].squadItemList[j].mySquadInfo.squad.squadType == eSQUADTYPE.GUARD)
							{
								tutorialItem = itemList[i].squadItemList[j];
								return tutorialItem;
							}
						}
					}
				}
			}
		}
		return tutorialItem;
	}

	public override void Initialize()
	{
		// Cleared before anything else so callers polling isReady wait for the rebuild that Reload
		// starts below.
		isReady = false;
		
		base.Initialize();
		
		MSing.m.myManageSquadController = this;
		
		Popup_Off();
		MSing.m.clickSquadInfo = null;
		
		// The null check hooks onInitializeItem only once, even when Initialize runs again on
		// later entries to the layer.
		if(wrapContent == null)
		{
			wrapContent = GetComponentInChildren<ZWrapContent>();
			wrapContent.onInitializeItem = OnInitializeItem;
		}
		if(uiScrollView == null)
		{
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}
		uiScrollView.GetComponent<UIPanel>().onClipMove = null;
		
		// Rebuilt on every Initialize, with one anchor per child of unitTransformParent, in child
		// order.
		unitTransform = new Transform[unitTransformParent.transform.childCount];
		for(int i=0; i<unitTransformParent.transform.childCount; i++)
		{
			unitTransform[i] = unitTransformParent.transform.GetChild(i).transform;
		}

		Reload();
	}

	/// <summary>
	/// Called after rows are built so the wrapped children are re-sorted before the scroll view
	/// goes back to its start.
	/// </summary>
	public void GridRepositon()
	{
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();
		Debug.Log("UIGrid Reposition");
	}
	
	public void Popup_Unit_Info(MySquadInfo squadInfo, GameObject unitClone)
	{
		popup_Manage_Unit_Info.gameObject.SetActive(true);
		popup_Manage_Unit_Info.Popup_SkillSet_Unit(squadInfo, unitClone);
	}
	
	private void Popup_Off()
	{
		popup_Manage_Unit_Info.gameObject.SetActive(false);
		popup_Manage_Sell_Unit.gameObject.SetActive(false);
		popup_Manage_Item_Info.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A seventh or later object is ignored without notice, because Rearrange only has anchors for
	/// the first entries.
	/// </summary>
	public void AddUnitObject(GameObject go)
	{
		if(unitList.Count < MAX_LIST_ITEM)
		{
			unitList.Add(go);
		}
	}

	/// <summary>
	/// Moves unit i onto anchor i at its world position and scale 100. It needs at least
	/// unitList.Count anchors, or the indexing throws.
	/// </summary>
	public void Rearrange()
	{
		for(int i=0; i<unitList.Count; i++)
		{
			unitList[i].transform.parent = unitTransform[i];
			unitList[i].transform.position = unitTransform[i].position;
			unitList[i].transform.localScale = Vector3.one * 100f;
		}
	}
	
	/// <summary>
	/// Only the first match is handled. Every child of the anchor at the removed unit's old index
	/// is destroyed, including the unit itself if Rearrange parented it there. Units after it move
	/// down one index in the list but stay on their old anchors until Rearrange runs again.
	/// </summary>
	public void DestroyUnitList(GameObject go)
	{
		for(int i=0; i<unitList.Count; i++)
		{
			if(unitList[i] == go)
			{
				unitList.Remove(unitList[i]);
				
				for(int j=unitTransform[i].childCount-1; j>=0; j--)
				{
					GameObject.DestroyImmediate(unitTransform[i].GetChild(j).gameObject);
				}
				
				break;
			}
		}
	}
	
	
	//ZWrapContent EVENT
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// The Abs call folds negative real indices onto the same rows. targetObjectCount is the
		// number of rows needed, for example 5 squads give 5/2 + 5%2 = 3 rows. Row 3 therefore
		// returns early, except in the store.
		int index = Mathf.Abs(realIndex);
		int targetObjectCount = ZCV.m.squadData.Count / 2 + ZCV.m.squadData.Count % 2;
		if (index >= targetObjectCount && _layerController.GetTopLayer_eLAYER() != eLAYER.SQUAD_STORE)
		{
			return;
		}
		Debug.LogWarning(go.name + ": " + wrapIndex + ", " + realIndex);
		
		MyManageSquadItemWrapper myManageSquadItemWrapper = go.GetComponent<MyManageSquadItemWrapper>();
		myManageSquadItemWrapper.index = Mathf.Abs(realIndex);
		myManageSquadItemWrapper.gameObject.SetActive(true);
		// Row r shows slots 2r and 2r+1. With 5 squads, row 2 fills slot 4 and clears slot 5.
		int startVal = myManageSquadItemWrapper.index * 2;
		if(_layerController.GetTopLayer_eLAYER() == eLAYER.SQUAD_STORE)
		{
			for(int i = 0 ; i < 2 ; i++)
			{
				int newVal = startVal + i;
				if (newVal < MAX_LIST_ITEM)
				{
					// Store rows map slot values 0 to 5 onto squad types. Rows 3 and above start
					// at 6, so both of their slots are removed.
					myManageSquadItemWrapper.MakeUnit_SquadStore(i, (eSQUADTYPE)newVal);
				}
				else
				{
					myManageSquadItemWrapper.RemoveItem(i);
				}
			}
		}
		else
		{
			for(int i = 0 ; i < 2 ; i++)
			{
				int newVal = startVal + i;
				
				if(newVal < ZCV.m.squadData.Count)
				{
					myManageSquadItemWrapper.SetItem(i, newVal, ZCV.m.squadData.GetMySquadInfo(newVal),
					                                 ZCV.m.squadData.GetSelect(newVal));
				}
				else
				{
					myManageSquadItemWrapper.RemoveItem(i);
				}
			}
		}
		UIButton[] uiButtons = myManageSquadItemWrapper.GetComponentsInChildren<UIButton>();
		if(uiButtons != null)
		{
			for(int i=0; i<uiButtons.Length; i++)
			{
				// The handler is removed before being appended, so a recycled row fires
				// OnButtonClick_Item once per tap.
				UIEventListener.Get(uiButtons[i].gameObject).onClick -= OnButtonClick_Item;
				UIEventListener.Get(uiButtons[i].gameObject).onClick += OnButtonClick_Item;
			}
		}
		
		// Recycled rows in these two layers are re-highlighted by comparing each card's index with
		// selectedSquadIndex, so only the selected card shows the selected base.
		if(_layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP || _layerController.GetTopLayer_eLAYER() == eLAYER.SQUAD_STORE)
		{
			for(int i=0; i<2; i++)
			{
				MyManageSquadItem item = myManageSquadItemWrapper.GetItemAt(i);
				
				if(item != null){
					if(item.index == selectedSquadIndex)
					{
						item.SetBGSelect(true);
					}
					else
					{
						item.SetBGSelect(false);
					}
				}
			}
		}
	}
	
	public void ReloadItem(int index)
	{
		if(index >= 0 && index < itemList.Count)
		{
		}
	}
	
	/// <summary>
	/// Order matters: each card's unit objects go first, then the card, then its wrapper, and
	/// finally the objects in unitList. Both lists are then cleared so they no longer point at
	/// destroyed objects.
	/// </summary>
	private void RemoveAll()
	{
		for(int i=0; i<itemList.Count; i++)
		{
			for(int j=0; j<2; j++)
			{
				if(itemList[i].GetItemAt(j) != null)
				{
					itemList[i].GetItemAt(j).DestroyUnitObject();
					DestroyImmediate (itemList[i].GetItemAt(j).gameObject);
				}
			}
			DestroyImmediate (itemList[i].gameObject);
		}
		
		for(int i=0; i<unitList.Count; i++)
		{
			DestroyImmediate(unitList[i]);
		}
		unitList.Clear();
		
		itemList.Clear();
	}

	public void Reload()
	{
		// The passive layer uses AddLoading, which is paired with RemoveLoading at the end of its
		// branch in ReloadFinal. Other layers toggle loading with SetLoadingEnable, and the last
		// step of ReloadFinal turns it off.
		if(!MSing.m.popupManager.popupLoading.gameObject.activeInHierarchy)
		{
			if(_layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
			{
				MSing.m.popupManager.AddLoading();
			}
			else
			{
				MSing.m.popupManager.SetLoadingEnable(true, -1);
			}
		}
		StartCoroutine(ReloadFinal());
	}
	
	IEnumerator ReloadFinal()
	{
		RemoveAll();
		
		// Building starts only after the end of the frame that follows the teardown.
		yield return new WaitForEndOfFrame();
		
		// One row per two squads, rounded up: 7 squads give 4 rows. The store always uses 3 rows
		// for its 6 types.
		int totalItemCount = Mathf.CeilToInt(ZCV.m.squadData.Count / 2f);
		if(_layerController.GetTopLayer_eLAYER() == eLAYER.SQUAD_STORE)
		{
			totalItemCount = Mathf.CeilToInt(3);
		}
		// No more than 6 wrappers are ever created. With 15 squads, totalItemCount is 8 but only 6
		// rows exist, and the wrap content recycles them for rows 6 and 7.
		int maxMakeIndex = totalItemCount < MAX_LIST_ITEM ? totalItemCount : MAX_LIST_ITEM;
	
		// Top offset for a vertical list. With itemSize 100 and maxIndex 3, rows sit at 300, 200,
		// 100 and so on.
		int wrapContentStart = wrapContent.itemSize * wrapContent.maxIndex;
		
		wrapContent.SetTotalItemCount(totalItemCount);
		transform.localPosition = Vector3.zero;
		
		if(_layerController.GetTopLayer_eLAYER() == eLAYER.MANAGE_MY_SQUAD)
		{
			for (int i = 0; i < maxMakeIndex; ++i) 
			{
				GameObject itemWrapper = NGUITools.AddChild(wrapContent.gameObject);
				itemWrapper.name = "MyManageSquadItemWrapper";
				Transform itemWrapperTransform = itemWrapper.transform;
				MyManageSquadItemWrapper myManageSquadItemWrapper = itemWrapper.AddComponent<MyManageSquadItemWrapper>();
				
				// A wrapIndex of -1 marks this as a direct call, and i is the real row index that
				// picks the row's two slots.
				OnInitializeItem(itemWrapper, -1, i);
				
				if (wrapContent.IsHorizontal)
				{
					itemWrapperTransform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
				}
				else
				{
					itemWrapperTransform.localPosition = new Vector3(0, wrapContentStart - wrapContent.itemSize * i, 0);
				}
				
				itemList.Add(myManageSquadItemWrapper);
				
				// Only one row is built per frame, spreading the unit prefab loading over several
				// frames.
				yield return new WaitForEndOfFrame();
			}
			GridRepositon();
		}
		else if(_layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
		{
			thisTransform.localPosition = new Vector3(95, 0, 0);
			for (int i = 0; i < maxMakeIndex; ++i) 
			{
				GameObject itemWrapper = NGUITools.AddChild(wrapContent.gameObject);
				itemWrapper.name = "MyManageSquadItemWrapper";
				Transform itemWrapperTransform = itemWrapper.transform;
				MyManageSquadItemWrapper myManageSquadItemWrapper = itemWrapper.AddComponent<MyManageSquadItemWrapper>();
				OnInitializeItem(itemWrapper, -1, i);
				if (wrapContent.IsHorizontal)
				{
					itemWrapperTransform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
				}
				else
				{
					itemWrapperTransform.localPosition = new Vector3(0, wrapContentStart - wrapContent.itemSize * i, 0);
				}
				
				// The first row's left card starts selected, and the passive layer shows its squad
				// and the total squad count. This relies on row 0 holding a left card.
				if (i == 0)
				{
					selectedSquadIndex = 0;
					myManageSquadItemWrapper.SetBGSelect(0, true);
					myManageSquadItemWrapper.SetBGSelect(1, false);
					PassiveLevelUpLayer passiveLayer = (PassiveLevelUpLayer)_layerController.GetLayerRef(eLAYER.PASSIVE_LEVEL_UP);
					passiveLayer.itemCount.text = ZCV.m.squadData.Count.ToString();
					passiveLayer.SetInfo(myManageSquadItemWrapper.GetItemAt(0).mySquadInfo,false);
				}
				else
				{
					myManageSquadItemWrapper.SetBGSelect(0, false);
					myManageSquadItemWrapper.SetBGSelect(1, false);
				}
				
				itemList.Add(myManageSquadItemWrapper);
				
				yield return new WaitForEndOfFrame();
			}
			GridRepositon();
			MSing.m.popupManager.RemoveLoading();
		}
		else if(_layerController.GetTopLayer_eLAYER() == eLAYER.SQUAD_STORE)
		{
			// All 6 wrappers are made in one frame. Because newVal is 6 or more from row 3 on,
			// only rows 0 to 2 receive cards.
			for (int i = 0; i < 6; ++i) 
			{
				
				GameObject itemWrapper = NGUITools.AddChild(wrapContent.gameObject);
				itemWrapper.name = "MyManageSquadItemWrapper";
				Transform itemWrapperTransform = itemWrapper.transform;
				MyManageSquadItemWrapper myManageSquadItemWrapper = itemWrapper.AddComponent<MyManageSquadItemWrapper>();

				OnInitializeItem(itemWrapper, -1, i);
				if (wrapContent.IsHorizontal)
				{
					itemWrapperTransform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
				}
				else
				{
					itemWrapperTransform.localPosition = new Vector3(0, wrapContentStart - wrapContent.itemSize * i, 0);
				}
				if(i==0)
				{
					selectedSquadIndex = 0;
					myManageSquadItemWrapper.SetBGSelect(0, true);
					myManageSquadItemWrapper.SetBGSelect(1, false);
				}
				else
				{
					myManageSquadItemWrapper.SetBGSelect(0, false);
					myManageSquadItemWrapper.SetBGSelect(1, false);
				}
				
				itemList.Add(myManageSquadItemWrapper);
				
			}
			
			SquadStoreLayer storeLayer = (SquadStoreLayer)_layerController.GetLayerRef(eLAYER.SQUAD_STORE);
			storeLayer.itemCount.text = MAX_LIST_ITEM.ToString();
			
			//First
			if(itemList[0].GetItemAt(0) != null)
			{
				storeLayer.SetSquadUnit(itemList[0].GetItemAt(0).storeSquadType, itemList[0].GetItemAt(0).mySquadItemUnit[0]);
			}
		}
		yield return new WaitForEndOfFrame();
		
		GridRepositon();
		MSing.m.popupManager.SetLoadingEnable(false, -1);
		isReady = true;
	}
	
	/// <summary>
	/// If the sender has no card component, selectedSquadItem keeps the card from the previous tap.
	/// </summary>
	public void OnButtonClick_Item(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		if(!(senderObject.GetComponent<MyManageSquadItem>() == null))
		{
			selectedSquadItem = senderObject.GetComponent<MyManageSquadItem>();
		}
		
		if(_layerController.GetTopLayer_eLAYER() == eLAYER.MANAGE_MY_SQUAD)
		{
			// The unit info popup opens only when the tapped object is the card itself. Its squad
			// and card are also recorded on MSing.m for other screens.
			if(senderObject == selectedSquadItem.gameObject)
			{
				Popup_Unit_Info(selectedSquadItem.mySquadInfo, selectedSquadItem.mySquadItemUnit[0]);
				MSing.m.clickSquadInfo = selectedSquadItem.mySquadInfo;
				MSing.m.clickSquadItem = selectedSquadItem;
			}
		}
		else if(_layerController.GetTopLayer_eLAYER() == eLAYER.SQUAD_STORE)
		{
			selectedSquadItem = senderObject.GetComponent<MyManageSquadItem>();

			// A locked card only shows a toast and leaves the current highlight and the store
			// layer as they were.
			if(!selectedSquadItem.isUnlocked)
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("SHOP_SQUAD_LOCK_TOAST"));
				return;
			}
			// Every highlight is cleared before the tapped card is marked. selectedSquadIndex is
			// then updated so rows recycled later match the selection.
			for(int i=0; i<itemList.Count; i++)
			{
				for(int j=0; j<2; j++)
				{
					itemList[i].SetBGSelect(j, false);
				}
			}
			selectedSquadItem.SetBGSelect(true);
			selectedSquadIndex = selectedSquadItem.index;

			SquadStoreLayer squadStore = (SquadStoreLayer)_layerController.GetLayerRef(eLAYER.SQUAD_STORE);
			squadStore.SetSquadUnit(selectedSquadItem.storeSquadType, selectedSquadItem.mySquadItemUnit[0]);
		}
		else if(_layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
		{
			for(int i=0; i<itemList.Count; i++)
			{
				for(int j=0; j<2; j++)
				{
					itemList[i].SetBGSelect(j, false);
				}
			}
			selectedSquadItem = senderObject.GetComponent<MyManageSquadItem>();
			selectedSquadItem.SetBGSelect(true);
			selectedSquadIndex = selectedSquadItem.index;

			PassiveLevelUpLayer passiveLayer = (PassiveLevelUpLayer)_layerController.GetLayerRef(eLAYER.PASSIVE_LEVEL_UP);
			passiveLayer.SetInfo(selectedSquadItem.mySquadInfo,false);
		}
	}
	
	public override void OnButtonClick (GameObject senderObject)
	{
		// The skill description popup is hidden before the base class handles the button.
		DisableSkillInfoPopup();

		base.OnButtonClick (senderObject);

	}
	
	public void DisableSkillInfoPopup()
	{
		popup_Manage_Unit_Info.popup_Skill_Desc.gameObject.SetActive(false);		
	}
}

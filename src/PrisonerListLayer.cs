/*
 * Builds a scrolling list of prisoners, two per row. It creates at most six row wrappers and lets
 * ZWrapContent reuse them through OnInitializeItem as the list scrolls. Reload runs ReloadFinal as
 * a coroutine that rebuilds the rows one per frame, selects the first prisoner in PrisonLayer,
 * then resets the scroll and clears the loading screen. Item clicks and mind-control changes
 * update the marks on every visible item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrisonerListLayer : ZLayer {
	private const int MAX_LIST_ITEM = 6;

	public bool needReload;

	public GameObject unitTransformParent;
	public Material unitMaterial;


	private static readonly string STR_PREFAB = "prefab_menu/MyPrisonerItem";

	private bool isReady;

	[System.NonSerialized] public int selectIndex = -1;

	// Scroll GameObject Related
	// Children Layout Grid
	private UIGrid myGrid;

	// ZWrapContent, UIScrollView for Scrolling
	private UIScrollView uiScrollView;
	private ZWrapContent wrapContent;
	private List<PrisonItemWrapper> itemList = new List<PrisonItemWrapper>();
	public GameObject[] scrollView;

	private PrisonLayer _prisonLayer;
	/// <summary>
	/// Looked up from the layer controller on first use, then cached.
	/// </summary>
	private PrisonLayer prisonLayer {
		get {
			if(_prisonLayer == null) {
				_prisonLayer = _layerController.GetLayerRef(eLAYER.PRISON) as PrisonLayer;
			}
			return _prisonLayer;
		}
	}

	public override void Initialize () {
		base.Initialize ();
		
		// Make List Area
		this.gameObject.SetActive(true);

		// Wrap Object
		if ( wrapContent == null ) {
			// The callback is hooked only when the wrap content is first found, so calling
			// Initialize again does not attach it twice.
			wrapContent = GetComponentInChildren<ZWrapContent>();
			wrapContent.onInitializeItem = OnInitializeItem;
		}
		if ( uiScrollView == null ) {
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}

		uiScrollView.GetComponent <UIPanel>().onClipMove = null;

		// Stays false until ReloadFinal finishes.
		isReady = false;

		Reload ();
	}

	private bool removeReady;
	private void RemoveAll() {
		removeReady = false;

		for( int i = 0; i < itemList.Count; ++i )
		{
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
		
		removeReady = true;
	}
	
	private IEnumerator ReloadFinal()
	{
		RemoveAll();

		if ( !removeReady ) {
			yield return new WaitForEndOfFrame();
		}

		// The number of rows is half the prisoner count rounded up, so 7 prisoners need 4 rows.
		// Only the smaller of that and 6 wrappers are made, so 15 prisoners give 8 rows shown by 6
		// reused wrappers.
		int totalItemCount = Mathf.CeilToInt ( ZCV.m.myPrisonerDataController.Count / 2.0f);
		int maxMakeIndex = totalItemCount < MAX_LIST_ITEM ? totalItemCount : MAX_LIST_ITEM;
		
		// Top offset for a vertical layout: row i sits at itemSize × maxIndex − itemSize × i. With
		// size 100 and maxIndex 3, rows sit at 300, 200 and 100.
		int wrapContentStart = wrapContent.itemSize * wrapContent.maxIndex;
		
		wrapContent.SetTotalItemCount ( totalItemCount );
		transform.localPosition = Vector3.zero;

		GameObject prefab = ( GameObject ) Resources.Load (STR_PREFAB, typeof(GameObject));
		
		for( int i = 0; i < maxMakeIndex; ++i )
		{
			GameObject itemWrapper = NGUITools.AddChild(wrapContent.gameObject);
			itemWrapper.name = "PrisonItemWrapper";
			
			Transform itemWrapperTransform = itemWrapper.transform;
			
			PrisonItemWrapper oneMyManageSquadItemWrapper = itemWrapper.AddComponent<PrisonItemWrapper>();
			
			// Fills the new row with row index i before it is positioned.
			OnInitializeItem( itemWrapper, -1, i );
			
			if ( wrapContent.IsHorizontal ) {
				itemWrapperTransform.localPosition = new Vector3( wrapContent.itemSize * i, 0, 0 );
			}
			else {
				itemWrapperTransform.localPosition = new Vector3( 0, wrapContentStart - ( wrapContent.itemSize * i ), 0 );
			}
			
			itemList.Add(oneMyManageSquadItemWrapper);
			
			// One row is added per frame.
			yield return new WaitForEndOfFrame();
		}

		// Prisoner select to first item
		if ( ZCV.m.myPrisonerDataController.Count > 0 && itemList.Count > 0 ) {
			// The first item gets the highlight and its stats are shown.
			itemList[0].GetItemAt(0).SetSelect(true);

			prisonLayer.UpdateStats(0, itemList[0].GetItemAt(0).cloneObject);
		}

		yield return new WaitForEndOfFrame();
		
		wrapContent.SortBasedOnScrollMovement();
		yield return new WaitForEndOfFrame();
		
		uiScrollView.ResetPosition ();
		
		// Ends the loading screen, including the one added by PrisonLayer's sell step.
		MSing.m.popupManager.SetLoadingEnable(false, -1);
		MSing.m.popupManager.RemoveLoading();
		
		isReady = true;
	}
	
	public void Reload()
	{
		selectIndex = -1;

		StartCoroutine(ReloadFinal());
	}
	
	/// <summary>
	/// realIndex may be negative and is used as its absolute value, and rows past the last one
	/// needed are left untouched. Row r shows data indexes 2r and 2r+1, and the second slot is
	/// cleared when it runs past the count.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		int arIndex = Mathf.Abs(realIndex);

		int maxWrapCount = (ZCV.m.myPrisonerDataController.GetCount() / 2) + (ZCV.m.myPrisonerDataController.GetCount() % 2);
		if(arIndex >= maxWrapCount) {
			return;
		}
		Debug.LogWarning(go.name + ": " + wrapIndex + ", " + realIndex);

		
		PrisonItemWrapper item = go.GetComponent<PrisonItemWrapper>();
		
		item.index = Mathf.Abs(realIndex);
		item.gameObject.SetActive (true);
		
		int dataListIndex = item.index * 2;
		for(int i = 0; i < 2; i++)
		{
			int pIndex = dataListIndex + i;
			if(pIndex < ZCV.m.myPrisonerDataController.GetCount())
			{
				item.SetItem(i, pIndex);
			}
			else
			{
				item.RemoveItem(i);
			}
		}
		
		UIButton[] btns = item.GetComponentsInChildren<UIButton>();
		if(btns != null)
		{
			for(int i = 0; i < btns.Length; i++)
			{
				// Removes the handler before adding it, so a reused row keeps it attached only once.
				UIEventListener.Get(btns[i].gameObject).onClick -= OnButtonClick_Item;
				UIEventListener.Get(btns[i].gameObject).onClick += OnButtonClick_Item;
			}
		}
	}

	/// <summary>
	/// Reads the data index of the clicked item and shows its stats. It then marks as selected only
	/// the items with that index across the visible rows.
	/// </summary>
	private void OnButtonClick_Item(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);

		Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name);

		MyPrisonerItem unitItem = senderObject.GetComponentInParent<MyPrisonerItem>();
		if(unitItem != null)
		{
			selectIndex = unitItem.index;
			
			unitItem.SetSelect(true);

			if(prisonLayer != null) {
				prisonLayer.UpdateStats(selectIndex, unitItem.cloneObject);
			}

			for (int x=0; x<itemList.Count; x++)  {
				for(int y=0; y<2; y++) {
					if(itemList[x].GetItemAt(y) != null) {
						if(itemList[x].GetItemAt(y).index == selectIndex) {
							itemList[x].GetItemAt(y).SetSelect(true);
						}
						else {
							itemList[x].GetItemAt(y).SetSelect(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the highlight from the row at selectIndex to the row at index, where -1 means no row
	/// was highlighted.
	/// </summary>
	public void SetSelect(int index) {
		if(selectIndex != index) {
			if ( selectIndex != -1 ) {
				itemList[selectIndex].SetSelect(false);
			}
			
			selectIndex = index;
			itemList[selectIndex].SetSelect(true);

			if ( prisonLayer != null ) {
			}
		}
	}

	/// <summary>
	/// With enable, the item at the data index gets both the select and mind-control marks and
	/// every other visible item loses them. Without enable, all visible items lose both marks.
	/// </summary>
	public void SetMindControlChange(int index, bool enable) {
		if(itemList.Count > 0) {
			if ( enable ) {
				for (int x=0; x<itemList.Count; x++)  {
					for(int y=0; y<2; y++) {
						if(itemList[x].GetItemAt(y) != null) {
							if(itemList[x].GetItemAt(y).index == index) {
								itemList[x].GetItemAt(y).SetSelect(true);
								itemList[x].GetItemAt(y).SetMindControlSelect(true);
							}
							else {
								itemList[x].GetItemAt(y).SetSelect(false);
								itemList[x].GetItemAt(y).SetMindControlSelect(false);
							}
						}
					}
				}
			}
			else {
				for (int x=0; x<itemList.Count; x++)  {
					for(int y=0; y<2; y++) {
						if(itemList[x].GetItemAt(y) != null) {
							itemList[x].GetItemAt(y).SetSelect(false);
							itemList[x].GetItemAt(y).SetMindControlSelect(false);
						}
					}
				}
			}
		}
	}
}

/*
 * Builds the scrolling chart list inside a UIGrid: for each category, a title row followed by rows
 * of up to ChartItemWrapper.MAX_ITEM_COUNT cells. Reload starts a coroutine that shows the loading
 * overlay, destroys the old rows, builds the new ones one row per frame, repositions the grid and
 * hides the overlay. The enemy list needs a ChapterEnemyParser, which is created on first use and
 * waited on until it is ready. The popup fields are public because ChartItem cells create and
 * cache the shared detail popups here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ChartListController : MonoBehaviour
{
	const int MAX_LIST_ITEM = 30;

	public UIPanel scrollviewPanel;

	public GameObject loadingObj;

	ChapterEnemyParser chapterEnemyParser;
	
	static readonly string STR_PREFAB_TITLE = @"prefab_menu/ChartTitleItem";
	static readonly string STR_PREFAB_ITEM = @"prefab_menu/ChartItemWrapper";
	
	/// <summary>
	/// The initial value is MAX, so the first Reload with any real list type is treated as a change
	/// and builds the list.
	/// </summary>
	eCHARTSCROLL currentScroll = eCHARTSCROLL.MAX;
 	
	Transform _thisTransform;
	/// <summary>
	/// The transform is cached on first access.
	/// </summary>
	public Transform thisTransform
	{ get { if (_thisTransform == null) {	_thisTransform = gameObject.transform;	} return _thisTransform; } }
	
	UIGrid		myGrid;
	UIScrollView uiScrollView;
	
	GameObject	prefabTitle;
	GameObject	prefab;
	
	List<ChartItemWrapper> itemList = new List<ChartItemWrapper>();

	public Popup_Hero_Skill_Info popup_Hero_Skill_Info;
	public Popup_Unit_Skill_Info popup_Unit_Skill_Info;
	public Popup_AddonInfo		popup_AddonInfo;

	int[] titleCountList = new int[4];
	int[] wrapItemCountList = new int[4];
	int[] totalCountList = new int[4];
	
	/// <summary>
	/// This must run before Reload, because the builders use myGrid, uiScrollView and the two
	/// prefabs set here.
	/// </summary>
	public void Initialize()
	{
		gameObject.SetActive(true);

		if (myGrid == null) {
			myGrid = GetComponentInChildren<UIGrid>();
		}
		if (uiScrollView == null) {
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}
		// This clears any clip-move handler on the scroll view's panel.
		uiScrollView.GetComponent<UIPanel>().onClipMove = null;

		prefabTitle = (GameObject)Resources.Load(STR_PREFAB_TITLE, typeof(GameObject));
		prefab = (GameObject)Resources.Load(STR_PREFAB_ITEM, typeof(GameObject));
		
		// totalCount is never increased, so totalCountList ends up holding 1, 2, 3 and 4.
		int totalCount = 0;
		int thisTitle = 0;
		
		titleCountList[0] = 6;
		wrapItemCountList[0] = 8;
		thisTitle++;
		totalCountList[0] = (totalCount + thisTitle);
		
		titleCountList[1] = 6;
		wrapItemCountList[1] = 3;
		thisTitle++;
		totalCountList[1] = (totalCount + thisTitle);
		
		titleCountList[2] = 10;
		wrapItemCountList[2] = 20;
		thisTitle++;
		totalCountList[2] = (totalCount + thisTitle);
		
		titleCountList[3] = 4;
		wrapItemCountList[3] = 10;
		thisTitle++;
		totalCountList[3] = (totalCount + thisTitle);
	}

	#region Public Function
	void RemoveAll()
	{
		for (int i = 0; i < itemList.Count; i++) {
			// DestroyImmediate removes the old rows at once, so the grid no longer contains them
			// when new rows are added and repositioned.
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}
	
	void SetLoading(bool isLoading)
	{
		loadingObj.gameObject.SetActive(isLoading);
		if (isLoading) {
			// While loading, the scroll panel's sorting order drops to -10. It is set back to 0
			// when loading ends.
			scrollviewPanel.sortingOrder = -10;
		}
		else {
			scrollviewPanel.sortingOrder = 0;
		}
	}
	
	public void Reload(eCHARTSCROLL newScrollType)
	{
		// A rebuild happens only when the type changes. StopAllCoroutines cancels any build still
		// running, so two builds never add rows to the grid at once.
		if (currentScroll != newScrollType) {
			currentScroll = newScrollType;
			StopAllCoroutines();
			StartCoroutine(ReloadFinal());
		}
	}
	
	IEnumerator ReloadFinal()
	{
		SetLoading(true);
		RemoveAll();
		
		switch (currentScroll) {
		case eCHARTSCROLL.HERO:
			yield return StartCoroutine(SetHero());
			break;
		case eCHARTSCROLL.SQUAD:
			yield return StartCoroutine(SetSquad());
			break;
		case eCHARTSCROLL.ENEMY:
			// The parser is created once, as a child object of this controller, and is kept for
			// later enemy reloads. Its file path is the data location, then the world key, then
			// "/chapterInfo".
			if (chapterEnemyParser == null) {
				GameObject go = new GameObject("chapterEnemyParser");
				go.transform.parent = this.transform;
				StringBuilder strDirFilename = new StringBuilder();
				strDirFilename.Length = 0;
				strDirFilename.Append(ZCV.STR_BASE_LOCATION_DATA);
				strDirFilename.Append(StaticString.STR_KEY_WORLD);
				strDirFilename.Append("/");
				strDirFilename.Append("chapterInfo");
				chapterEnemyParser = go.AddComponent<ChapterEnemyParser>();
			
				chapterEnemyParser.Initialize(strDirFilename.ToString());
			}
			// SetEnemy itself waits until the parser has finished.
			yield return StartCoroutine(SetEnemy());
			break;
		case eCHARTSCROLL.ADDON:
		default:
			yield return StartCoroutine(SetAddon());
			break;
		}
		
		// This is reached only when the build coroutine finishes. A cancelled build leaves the
		// overlay to the build that replaced it.
		SetLoading(false);
	}
	#endregion

	IEnumerator SetHero()
	{
		// The six title groups are the first six eSQUADTYPE values.
		for (int i = 0; i < 6; i++) {
			string titleName = ((int)i) + "_title_";
			GameObject titleObj = NGUITools.AddChild(myGrid.gameObject, prefabTitle);
			titleObj.gameObject.SetActive(true);
			
			titleObj.name = titleName;
			ChartTitleItem oneTitle = titleObj.GetComponent<ChartTitleItem>();
			oneTitle.SetHero((eSQUADTYPE)i);
			itemList.Add(oneTitle);
			
			List<eHEROPREFAB> thisTypeList = PrefabInfo.GetHeroPrefabListOrdered((eSQUADTYPE)i);
			int thisTypeMax = thisTypeList.Count;
			// The row count is the ceiling of the item count divided by 8. For example, 11 heroes
			// gives 11/8 = 1 plus 1 for the remainder of 3, so 2 rows. Cells 3 to 7 of the second
			// row are cleared.
			int wrapItemMax = thisTypeMax / ChartItemWrapper.MAX_ITEM_COUNT;
			if (thisTypeMax % ChartItemWrapper.MAX_ITEM_COUNT != 0) {
				wrapItemMax++;
			}
			
			for (int wrapIndex = 0; wrapIndex < wrapItemMax; wrapIndex++) {
				GameObject oneItemObj = NGUITools.AddChild(myGrid.gameObject, prefab);
				oneItemObj.gameObject.SetActive(true);
				
				oneItemObj.name = titleName + "item_" + wrapIndex;
				ChartItemWrapper oneWrapper = oneItemObj.GetComponent<ChartItemWrapper>();
				oneWrapper.myController = this;
				oneWrapper.index = wrapIndex;
				
				itemList.Add(oneWrapper);
				
				for (int itemIndex = 0; itemIndex < ChartItemWrapper.MAX_ITEM_COUNT; itemIndex++) {
					// This flattens the row and cell into a list index. Row 1, cell 2 gives 1*8+2
					// = 10.
					int enumIndex = (wrapIndex * ChartItemWrapper.MAX_ITEM_COUNT) + (itemIndex);
					if (enumIndex < thisTypeMax) {
						oneWrapper.SetHero(itemIndex, thisTypeList[enumIndex]);
					}
					else {
						oneWrapper.SetClear(itemIndex);
					}
				}

				// Yielding after each row spreads the instantiation across frames while the
				// loading overlay is up.
				yield return new WaitForEndOfFrame();
			}
		}
		// The grid is laid out once after all rows exist, and the scroll view is moved back to its
		// start.
		myGrid.Reposition();
		uiScrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
	}
	/// <summary>
	/// This plays the click sound and logs the sender's name.
	/// </summary>
	void OnButtonClick_Hero(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log(gameObject.name+ " OnButtonClick_Hero: " + senderObject.name);

		if (string.Compare(senderObject.name, "Button_del") == 0) {

		}
	}

	IEnumerator SetSquad()
	{
		// This uses the same layout as SetHero, with squad prefabs for each of the six squad
		// types.
		for (int i = 0; i < 6; i++) {
			string titleName = ((int)i) + "_title_";
			GameObject titleObj = NGUITools.AddChild(myGrid.gameObject, prefabTitle);
			titleObj.gameObject.SetActive(true);
			
			titleObj.name = titleName;
			ChartTitleItem oneTitle = titleObj.GetComponent<ChartTitleItem>();
			oneTitle.SetSquad((eSQUADTYPE)i);
			itemList.Add(oneTitle);
			
			List<eUNITPREFAB> thisTypeList = PrefabInfo.GetSquadPrefabListOrdered((eSQUADTYPE)i);
			int thisTypeMax = thisTypeList.Count;
			int wrapItemMax = thisTypeMax / ChartItemWrapper.MAX_ITEM_COUNT;
			if (thisTypeMax % ChartItemWrapper.MAX_ITEM_COUNT != 0) {
				wrapItemMax++;
			}
			
			for (int wrapIndex = 0; wrapIndex < wrapItemMax; wrapIndex++) {
				GameObject oneItemObj = NGUITools.AddChild(myGrid.gameObject, prefab);
				oneItemObj.gameObject.SetActive(true);
				
				oneItemObj.name = titleName + "item_" + wrapIndex;
				ChartItemWrapper oneWrapper = oneItemObj.GetComponent<ChartItemWrapper>();
				oneWrapper.myController = this;
				oneWrapper.index = wrapIndex;
				
				itemList.Add(oneWrapper);
				
				for (int itemIndex = 0; itemIndex < ChartItemWrapper.MAX_ITEM_COUNT; itemIndex++) {
					int enumIndex = (wrapIndex * ChartItemWrapper.MAX_ITEM_COUNT) + (itemIndex);
					if (enumIndex < thisTypeMax) {
						oneWrapper.SetSquad(itemIndex, thisTypeList[enumIndex]);
					}
					else {
						oneWrapper.SetClear(itemIndex);
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		myGrid.Reposition();
		uiScrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
	}
	
	void OnButtonClick_Sqaud(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log(gameObject.name+ " OnButtonClick_Sqaud: " + senderObject.name);

		if (string.Compare(senderObject.name, "Button_del") == 0) {

		}
	}

	IEnumerator SetEnemy()
	{
		// The loop waits frame by frame for parsing to finish, because GetEnemyList returns null
		// until the parser is ready.
		while (chapterEnemyParser.IsReady() == false) {
			yield return new WaitForEndOfFrame();
		}


		// The chapter count comes from the XML and defaults to 10.
		for (int chapterIndex = 0; chapterIndex < chapterEnemyParser.maxChaper; chapterIndex++) {
			string titleName = ((int)chapterIndex) + "_title_";
			GameObject titleObj = NGUITools.AddChild(myGrid.gameObject, prefabTitle);
			titleObj.gameObject.SetActive(true);
			
			titleObj.name = titleName;
			ChartTitleItem oneTitle = titleObj.GetComponent<ChartTitleItem>();
			// The title takes the zero-based chapter and displays it as chapter + 1.
			oneTitle.SetEnemy(chapterIndex);
			itemList.Add(oneTitle);
			
			List<eENEMY> thisTypeList = chapterEnemyParser.GetEnemyList(chapterIndex);
			int thisTypeMax = thisTypeList.Count;
			int wrapItemMax = thisTypeMax / ChartItemWrapper.MAX_ITEM_COUNT;
			if (thisTypeMax % ChartItemWrapper.MAX_ITEM_COUNT != 0) {
				wrapItemMax++;
			}
			
			for (int wrapIndex = 0; wrapIndex < wrapItemMax; wrapIndex++) {
				GameObject oneItemObj = NGUITools.AddChild(myGrid.gameObject, prefab);
				oneItemObj.gameObject.SetActive(true);
				
				oneItemObj.name = titleName + "item_" + wrapIndex;
				ChartItemWrapper oneWrapper = oneItemObj.GetComponent<ChartItemWrapper>();
				oneWrapper.myController = this;
				oneWrapper.index = wrapIndex;
				
				itemList.Add(oneWrapper);
				
				for (int itemIndex = 0; itemIndex < ChartItemWrapper.MAX_ITEM_COUNT; itemIndex++) {
					int enumIndex = (wrapIndex * ChartItemWrapper.MAX_ITEM_COUNT) + (itemIndex);
					if (enumIndex < thisTypeMax) {
						// chapterIndex is passed so the row background and each cell's popup refer
						// to this chapter.
						oneWrapper.SetEnemy(itemIndex, thisTypeList[enumIndex], chapterIndex);
					}
					else {
						oneWrapper.SetClear(itemIndex);
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		myGrid.Reposition();
		uiScrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
	}
	
	void OnButtonClick_Enemy(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log(gameObject.name+ " OnButtonClick_Enemy: " + senderObject.name);

		if (string.Compare(senderObject.name, "Button_del") == 0) {

		}
	}

	IEnumerator SetAddon()
	{
		// The four title groups are the first four eADDONTYPE values.
		for (int addonIndex = 0; addonIndex < 4; addonIndex++) {
			string titleName = ((int)addonIndex) + "_title_";
			GameObject titleObj = NGUITools.AddChild(myGrid.gameObject, prefabTitle);
			titleObj.gameObject.SetActive(true);
			
			titleObj.name = titleName;
			ChartTitleItem oneTitle = titleObj.GetComponent<ChartTitleItem>();
			oneTitle.SetAddon((eADDONTYPE)addonIndex);
			itemList.Add(oneTitle);
			
			eADDON[] thisAddonList = AddonInfo.GetAddonTypeList((eADDONTYPE)addonIndex);
			// The row count comes from AddonTypeCount, and thisAddonList is only indexed below
			// that count.
			int thisAddonMax = AddonInfo.AddonTypeCount((eADDONTYPE)addonIndex);
			int wrapItemMax = thisAddonMax / ChartItemWrapper.MAX_ITEM_COUNT;
			if (thisAddonMax % ChartItemWrapper.MAX_ITEM_COUNT != 0) {
				wrapItemMax++;
			}
			
			for (int wrapIndex = 0; wrapIndex < wrapItemMax; wrapIndex++) {
				GameObject oneItemObj = NGUITools.AddChild(myGrid.gameObject, prefab);
				oneItemObj.gameObject.SetActive(true);
				
				oneItemObj.name = titleName + "item_" + wrapIndex;
				ChartItemWrapper oneWrapper = oneItemObj.GetComponent<ChartItemWrapper>();
				oneWrapper.myController = this;
				oneWrapper.index = wrapIndex;
				
				itemList.Add(oneWrapper);
				
				for (int itemIndex = 0; itemIndex < ChartItemWrapper.MAX_ITEM_COUNT; itemIndex++) {
					int enumIndex = (wrapIndex * ChartItemWrapper.MAX_ITEM_COUNT) + (itemIndex);
					if (enumIndex < thisAddonMax) {
						oneWrapper.SetAddon(itemIndex, thisAddonList[enumIndex]);
					}
					else {
						oneWrapper.SetClear(itemIndex);
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		myGrid.Reposition();
		uiScrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
	}

	void OnButtonClick_Addon(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log(gameObject.name+ " OnButtonClick_Addon: " + senderObject.name);

		if (string.Compare(senderObject.name, "Button_del") == 0) {

		}
	}
	
}

/*
 * Builds and runs the prisoner-selection screen: a wrapping scroll list of captured enemies where
 * tapping a row toggles that enemy's selection, spawns or destroys its squad model at a row of
 * anchor points, and keeps an AP total and a slot display in step. Initialize looks up the scroll
 * components and anchors, then Reload starts the ReloadFinal coroutine, which builds the first
 * rows one per frame, spawns squads for enemies already selected in the data controller and sets
 * isReady when done. unitList maps a prisoner index to its spawned squad, and selectedAP holds the
 * summed AP of the selected squads. Row clicks, ReloadBattleSet and ReloadFinal all update both,
 * while slot use is counted again from the data controller each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyTowerPrisonerController : MonoBehaviour {	
	private const int MAX_LIST_ITEM = 15;

	#region MEMBER_VARIABLES
	public bool needReload;
	
	public List<MyTowerPrisonItem> itemList = new List<MyTowerPrisonItem>();

	public GameObject unitTransformParent;
	/// <summary>
	/// Prisoner index to spawned squad. AddUnitObject keeps the count at or below
	/// unitTransform.Length, so RearrangeSelectedSquad can use its running count as an anchor
	/// index.
	/// </summary>
	public Dictionary<int,GameObject> unitList = new Dictionary<int, GameObject>();

	public UILabel lblAp;
	/// <summary>
	/// Sum of squad AP over the selected prisoners, compared with ZCV.m.gameData.GetAP() for the
	/// label colour and the click gate.
	/// </summary>
	private int selectedAP;

	private int slotCount;
	public UISprite[] slotSprite;

	public GameObject[] scrollView;
	
	private float unitGap = 0.3f;			// To make animation looks differently.
	/// <summary>
	/// False while a reload coroutine runs, and true once ReloadFinal has built the rows and
	/// squads.
	/// </summary>
	public bool isReady;
	private Color lblApColor = new Color(150f/255f, 245f/255f, 101f/255f);
	private Vector3 tempScale = new Vector3(-100f, 100f, 0f);
	#endregion MEMBER_VARIABLES

	#region UI_REFERANCE
	private ZWrapContent wrapContent;
	private UIScrollView uiScrollView;
	public Transform[] unitTransform;
	#endregion UI_REFERANCE

	#region UI_CONST_STRING
	private static readonly string STR_PREFAB_SQUAD			= "prefab_menu/MyTowerPrisonItem";
	#endregion UI_CONST_STRING

	#region CALLBACK_DELEGATE
	/// <summary>
	/// Fills a row for list position realIndex and sets its toggle from the data controller;
	/// wrapIndex is not read. An index at or past the prisoner count returns early and leaves the
	/// row as it was. ReloadFinal also calls this directly with wrapIndex -1.
	/// </summary>
	public void OnInitializeItem( GameObject go, int wrapIndex, int realIndex)
	{
		if(realIndex >= ZCV.m.myPrisonerDataController.prisonerEnemy.Count ) 
		{
			return;
		}
		Debug.LogWarning(realIndex);
		MyTowerPrisonItem item = go.GetComponent<MyTowerPrisonItem>();
		item.gameObject.SetActive(true);
		item.SetData(realIndex, ZCV.m.myPrisonerDataController.prisonerEnemy[realIndex]);
		item.SetSelect(ZCV.m.myPrisonerDataController.GetSelectEnemy(realIndex));
	}
	#endregion CALLBACK_DELEGATE
	
	/// <summary>
	/// Registers itself in MSing.m, looks up the wrap content and scroll view only when they are
	/// not yet set, and hooks the row callback. needReload is cleared at once although the reload
	/// finishes over later frames; isReady reports when it is done.
	/// </summary>
	public void Initialize()
	{
		isReady = false;
		
		this.gameObject.SetActive(true);
		
		MSing.m.myTowerPrisonerController = this;
		
		if(wrapContent == null)
		{
			wrapContent = this.GetComponentInChildren<ZWrapContent>();
			wrapContent.onInitializeItem = OnInitializeItem;
		}
		
		if(uiScrollView == null)
		{
			uiScrollView = this.GetComponentInChildren<UIScrollView>();
		}

		uiScrollView.GetComponent<UIPanel>().onClipMove = null;

		// Anchors are rebuilt on each call in child order, so their count follows the parent's
		// current children and caps unitList.
		unitTransform = new Transform[unitTransformParent.transform.childCount];
		for(int idx=0;idx<unitTransformParent.transform.childCount;idx++) {
			unitTransform[idx] = unitTransformParent.transform.GetChild(idx).transform;
		}

		Reload();

		needReload = false;
	}
	
	public void OnScrollView(bool onScroll )
	{
		if(onScroll)
		{
			for(int i=0;i<scrollView.Length;i++)
			{
				scrollView[i].SetActive(true);
			}
		}
		else
		{
			for(int i=0;i<scrollView.Length;i++)
			{
				scrollView[i].SetActive(false);
			}
		}
	}
	
	// Make selected squad.
	GameObject MakeSelectedSquad(int index) {
		// Make object.
		GameObject oneSquad = EnemySquad.MakeSquad_EX(ZCV.m.myPrisonerDataController.prisonerEnemy[index].enemyType, false);

		// Change Sprite Layer
		SpriteRenderer[] spriteRenderers = oneSquad.GetComponentsInChildren<SpriteRenderer>();
		// Puts every sprite of the new squad on the "2DGUI" layer; the order of 1 set here is
		// replaced by a y-based order in RearrangeSelectedSquad.
		if(spriteRenderers != null)
		{
			for(int i=0;i<spriteRenderers.Length;i++)
			{
				spriteRenderers[i].sortingLayerName = "Default";
				spriteRenderers[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
				spriteRenderers[i].sortingOrder = 1;
			}
		}

		// Unit animation gap. Anim speed 0 and wait for random sec then start anim.
		Animator[] animators = oneSquad.GetComponentsInChildren<Animator>();
		StartCoroutine(UnitAnimGap(animators));

		return oneSquad;
	}

	/// <summary>
	/// Visits the animators in turn: each is stopped, the coroutine waits a random 0 to unitGap
	/// (0.3) seconds, then restarts it at speed 1. Animators not yet reached keep playing, so each
	/// loses a different slice of time and the squad members drift out of step. The null checks
	/// cover squads destroyed during a wait.
	/// </summary>
	IEnumerator UnitAnimGap(Animator[] animators) {
		for(int i=0;i<animators.Length;i++) {
			if(animators[i] != null) {
				animators[i].speed = 0;
			}
			
			yield return new WaitForSeconds(Random.Range(0.0f, unitGap));

			if(animators[i] != null) {
				animators[i].speed = 1;
			}
		}
	}

	/// <summary>
	/// Spawns a squad only if this index has none yet and a free anchor is left; otherwise it does
	/// nothing.
	/// </summary>
	public void AddUnitObject(int index) {
		if(unitList.Count < unitTransform.Length && unitList.ContainsKey(index) == false) {
			GameObject temp = MakeSelectedSquad(index);
			unitList.Add(index, temp);
		}
	}

	// Realign
	public void RearrangeSelectedSquad() {
		// Puts each squad on the next anchor in dictionary order, scales it by 100 and sets each
		// sprite's order to -20 times its world y, so lower sprites draw on top: y = 0.5 gives
		// -10, y = -1 gives 20. Run after any add or remove so the remaining squads close up.
		int count = 0;
		// Change parent if deleted.
		foreach(KeyValuePair<int, GameObject> pair in unitList) {
			pair.Value.transform.parent = unitTransform[count];
			pair.Value.transform.position = unitTransform[count].position;
			pair.Value.transform.localScale = Vector3.one * 100f;
			SpriteRenderer[] spriteRenderers = pair.Value.GetComponentsInChildren<SpriteRenderer>();
			if(spriteRenderers != null)
			{
				for(int i=0;i<spriteRenderers.Length;i++)
				{
					spriteRenderers[i].sortingOrder = (int)(spriteRenderers[i].transform.position.y * -20);
				}
			}
			count++;
		}
	}

	public void DestroyUnitList(int index) {
		if(unitList.ContainsKey(index)) {
			GameObject temp = unitList[index];
			unitList.Remove(index);
			DestroyImmediate(temp);
		}
	}

	/// <summary>
	/// The dictionary is cleared after the loop, because removing entries while enumerating it
	/// would throw.
	/// </summary>
	private void RemoveAllUnitList() {
		foreach(KeyValuePair<int, GameObject> pair in unitList) {
			DestroyImmediate(pair.Value);
		}
		unitList.Clear();
	}

	/// <summary>
	/// Rebuilds squads, AP and row toggles from the data controller without rebuilding the rows.
	/// Layout, AP text and slots are refreshed last because they read the new unitList and
	/// selectedAP.
	/// </summary>
	public void ReloadBattleSet() {
		RemoveAllUnitList();

		selectedAP = 0;
		// Make appropriate squad.
		for(int i=0;i<ZCV.m.myPrisonerDataController.Count;i++)
		{
			if(ZCV.m.myPrisonerDataController.GetSelectEnemy(i))
			{
				selectedAP += ZCV.m.myPrisonerDataController.prisonerEnemy[i].squad.ap;
				AddUnitObject(i);
			}
		}
		
		// Update toggle.
		for(int i=0;i<itemList.Count;i++)
		{
			// Rows are matched by their own index field, not by their position in itemList.
			if(ZCV.m.myPrisonerDataController.GetSelect(itemList[i].index, false))
			{
				itemList[i].SetSelect(true);
			}
			else
			{
				itemList[i].SetSelect(false);
			}
		}
		
		// Update squad position.
		RearrangeSelectedSquad();
		
		// Update ap.
		UpdateAPText();
		
		// Update slot.
		UpdateSlotSprite();
	}

	void RemoveAll()
	{
		RemoveAllUnitList();
		unitList.Clear();
		for(int i=0 ; i<itemList.Count ; i++)
		{
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}

	private void Reload()
	{
		isReady = false;
		StartCoroutine(ReloadFinal());
	}

	private IEnumerator ReloadFinal()
	{
		RemoveAll();
		
		// Lets the frame end after the old rows are destroyed and before new ones are built.
		yield return new WaitForEndOfFrame();
		
		selectedAP = 0;
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
		
		// Item
		wrapContent.SetTotalItemCount(ZCV.m.myPrisonerDataController.prisonerEnemy.Count);
		
		// 최초 item 수 제한(ex|max 15)
		int maxMakeIndex = ZCV.m.myPrisonerDataController.prisonerEnemy.Count < MAX_LIST_ITEM ? ZCV.m.myPrisonerDataController.prisonerEnemy.Count : MAX_LIST_ITEM;

		Vector3 prefabSize = Vector3.one;
		// Row i sits at itemSize * i along the scroll axis.
		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		// Covers every prisoner: only the first maxMakeIndex (at most 15) get a row, one per
		// frame, but AP and squads are gathered for all of them. With 20 prisoners, 15 rows are
		// built, and selections among all 20 count toward selectedAP.
		for(int i=0 ; i<ZCV.m.myPrisonerDataController.prisonerEnemy.Count ; i++)
		{
			if(i < maxMakeIndex){
				GameObject oneMyTowerPrisonItem = NGUITools.AddChild(wrapContent.gameObject, prefab);
				MyTowerPrisonItem mySquadItem = oneMyTowerPrisonItem.GetComponent<MyTowerPrisonItem>();
				if(isHorizontal)
					oneMyTowerPrisonItem.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
				else
					oneMyTowerPrisonItem.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);
				OnInitializeItem(oneMyTowerPrisonItem, -1, i);
				
				UIButton[] btnList = oneMyTowerPrisonItem.GetComponentsInChildren<UIButton>();
				if(btnList != null)
				{
					for(int btnIndex=0;btnIndex<btnList.Length;btnIndex++)
					{
						// Every button in the row reports clicks to OnButtonClick_Item.
						UIEventListener.Get (btnList[btnIndex].gameObject).onClick += OnButtonClick_Item;
					}
				}
				
				itemList.Add(mySquadItem);		// To keep splited Item Object.
				
				// IEnumerator 로 세워서 기다리기
				yield return new WaitForEndOfFrame();
			}
			if(ZCV.m.myPrisonerDataController.GetSelectEnemy(i))		// When loading data is selected.
			{
				selectedAP += ZCV.m.myPrisonerDataController.prisonerEnemy[i].squad.ap;
				AddUnitObject(i);
			}
		}
		// Squads are placed first; a frame later the list is sorted and reset, the labels are
		// updated, the loading overlay is hidden and isReady is set.
		RearrangeSelectedSquad();
		yield return new WaitForEndOfFrame();
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();
		UpdateAPText();
		UpdateSlotSprite();
		MSing.m.popupManager.SetLoadingEnable(false);
		isReady = true;
	}
	
		
	/// <summary>
	/// Shows "selected/available", for example "12/10" in red when the selection exceeds the
	/// player's AP, and in lblApColor otherwise.
	/// </summary>
	private void UpdateAPText()
	{
		if(selectedAP > ZCV.m.gameData.GetAP())
		{
			lblAp.color = Color.red;
		}
		else
		{
			lblAp.color = lblApColor;
		}
		lblAp.text = selectedAP.ToString() + "/" + ZCV.m.gameData.GetAP().ToString();
	}
	
	/// <summary>
	/// Counts the selected non-boss prisoners, then marks the first slotUsed sprites as used, the
	/// rest up to the commander-level limit as unlocked, and any beyond as locked. With a limit of
	/// 3, 1 used and 5 sprites: Used, Unlock, Unlock, Lock, Lock.
	/// </summary>
	public void UpdateSlotSprite() {
		int slotMax = ZCV.m.xmlManager.GetCommanderParser().GetSlot(ZCV.m.gameData.GetCommanderLevel());
		int slotUsed = 0;

		for(int i=0;i<ZCV.m.myPrisonerDataController.GetCount();i++) {
			if(!EnemyInfo.IsBoss(ZCV.m.myPrisonerDataController.GetData(i).enemyType)) {
				if(ZCV.m.myPrisonerDataController.GetData(i).isTowerSelect) {
					slotUsed++;
				}
			}
		}

		for(int i=0;i<slotSprite.Length;i++) {
			if(i < slotMax) {
				if(i < slotUsed) {
					slotSprite[i].spriteName = "Slot_Used";
				} else {
					slotSprite[i].spriteName = "Slot_Unlock";
				}
			} else {
				slotSprite[i].spriteName = "Slot_Lock";
			}
		}
	}

	/// <summary>
	/// True while the selected non-boss count is below the commander-level slot limit; bosses take
	/// no slot.
	/// </summary>
	public bool AbleBattleSlot() {
		int slotUsed = 0;
		int slotCount = ZCV.m.xmlManager.GetCommanderParser().GetSlot(ZCV.m.gameData.GetCommanderLevel());

		for(int i=0;i<ZCV.m.myPrisonerDataController.GetCount();i++) {
			if(!EnemyInfo.IsBoss(ZCV.m.myPrisonerDataController.GetData(i).enemyType)) {
				if(ZCV.m.myPrisonerDataController.GetData(i).isTowerSelect) {
					slotUsed++;
				}
			}
		}

		return slotUsed < slotCount;
	}
	
	public bool CanStartBattleForAP()
	{
		bool isAbleAp = selectedAP <= ZCV.m.gameData.GetAP();
		return isAbleAp;
	}
	
	#region ON_BUTTON_CLICK_CALLBACK
	/// <summary>
	/// Selecting is refused when no slot is free, or when the squad's AP would push the total past
	/// available AP (8 selected plus 3 against 10 shows a toast); deselecting skips both checks.
	/// The toggle runs only while fewer than 10 squads exist or when deselecting.
	/// </summary>
	public void OnButtonClick_Item( GameObject senderObject )
	{ 
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log(this.gameObject.name + " OnButtonClick_Item: " + senderObject.name);
		MyTowerPrisonItem tempSquadItem = senderObject.GetComponent<MyTowerPrisonItem>();
		if(tempSquadItem == null)
			return;
		
		Debug.Log(this.gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": " + tempSquadItem.index);

		// 탑에 선택할 수 있는 칸
		if(AbleBattleSlot() == false && tempSquadItem.GetIsSelected() == false) {
			return;
		}

		// Not enough AP
		if(selectedAP + ZCV.m.myPrisonerDataController.prisonerEnemy[tempSquadItem.index].squad.ap > ZCV.m.gameData.GetAP() && tempSquadItem.GetIsSelected() == false)
		{
			MSing.m.popup_Toast.SetToast("NOT ENOUGH AP");
			return;
		}
		
		if(unitList.Count < 10 || tempSquadItem.GetIsSelected()) {
			// The new state inverts what the data controller holds, not the row's own flag.
			bool isSelect = !ZCV.m.myPrisonerDataController.GetSelectEnemy(tempSquadItem.index);

			// 소대 생성
			if(isSelect) {
				AddUnitObject(tempSquadItem.index);
				selectedAP += ZCV.m.myPrisonerDataController.prisonerEnemy[tempSquadItem.index].squad.ap;
			} else {
				// 소대 제거
				DestroyUnitList(tempSquadItem.index);
				selectedAP -= ZCV.m.myPrisonerDataController.prisonerEnemy[tempSquadItem.index].squad.ap;
			}
			
			// UI
			UpdateAPText();

			// 데이터
			ZCV.m.myPrisonerDataController.SetEnemySelect(tempSquadItem.index, isSelect);
			
			tempSquadItem.SetSelect(isSelect);	// 토글 버튼 on/off
			RearrangeSelectedSquad();
			UpdateSlotSprite();
		}
	}
	#endregion ON_BUTTON_CLICK_CALLBACK
}

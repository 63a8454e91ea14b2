/*
 * Runs the squad selection screen. It builds a scrolling list of squad cells that ZWrapContent
 * recycles, shows unit previews for the selected squads on child anchors of unitTransformParent,
 * and keeps the AP label and slot sprites up to date. In view mode the data comes from
 * friendData.squadList, otherwise from the player's squad data. In PvP mode the previews are
 * handled through battleReadyManager. Initialize must run first: it registers this controller,
 * finds the components and anchors, and starts the ReloadFinal coroutine, which rebuilds the cells
 * over several frames and sets isReady. Cell button clicks are sent to OnButtonClick_Item and
 * routed by button name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MySquadController : MonoBehaviour 
{
	/// <summary>
	/// This caps how many cells are instantiated, since the wrap content recycles them. It is also
	/// the selection cap in the click handler and the divisor in the license calculation.
	/// </summary>
	private const int MAX_LIST_ITEM = 10;
    private static readonly string STR_PREFAB_SQUAD = "prefab_menu/MySquadItem";

	public bool needReload;

	private ZWrapContent wrapContent;
	public GameObject unitTransformParent;
    private UIScrollView uiScrollView;
    public Material unitMaterial;

    public UILabel lblAp;
    /// <summary>
    /// Running AP total of the selected squads. The reload methods and the click handler each keep
    /// it in step with the previews they add or remove.
    /// </summary>
    public int selectedAP;

    public UISprite[] slotSprite;
    public GameObject[] scrollView;

	private List<MySquadItem> itemList = new List<MySquadItem>();
	/// <summary>
	/// Previews keyed by squad index. RearrangeSelectedSquad assigns anchors in the dictionary's
	/// enumeration order.
	/// </summary>
	public Dictionary<int, GameObject> selectedUnitList = new Dictionary<int, GameObject>();

    public Transform[] unitTransform;
    /// <summary>
    /// Upper bound, in seconds, of the random pause given to each animator in UnitAnimGap.
    /// </summary>
    private readonly float unitGap = 0.3f;

    private Color lblApColor = new Color(150/255f, 245/255f, 101/255f);
    private Popup_Unit_Skill_Info popup_Unit_Skill_Info;
    private Vector3 tempScale = new Vector3(-100, 100, 0);
    public bool isReady = false;
    
    /// <summary>
    /// Called by the wrap content when it recycles a cell, and directly with wrapIndex -1 during
    /// reload and after a level-up. If realIndex is past the end of the active data list, the cell
    /// is left as it is.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) 
	{
        int itemCount = realIndex;
        int maxCount = 0;
        if (!MSing.m.isViewMode)
            maxCount = ZCV.m.squadData.Count;
        else
            maxCount = MSing.m.friendData.squadList.Count;
        if (itemCount >= maxCount)
            return;

        MySquadItem squadItem = go.GetComponent<MySquadItem>();
        squadItem.gameObject.SetActive(true);

        if (!MSing.m.isViewMode)
            squadItem.SetData(realIndex, ZCV.m.squadData.GetMySquadInfo(realIndex));
        else
            squadItem.SetData(realIndex, MSing.m.friendData.squadList[realIndex]);

        squadItem.SetSelect(IsSelected(realIndex));

        squadItem.Refresh_ItemSlot();
    }

    /// <summary>
    /// PvP mode reads the per-set PvP flags, and for a friend's data it uses the set numbered
    /// viewModeSet. Outside PvP the player's own selection is returned, even in view mode.
    /// </summary>
    bool IsSelected(int index)
    {
        if (MSing.m.isPVPMode) {
            if (!MSing.m.isViewMode)
                return ZCV.m.squadData.GetPvPSelect(index);
            else
                return MSing.m.friendData.squadList[index].isPVPBattleSetSelected[MSing.m.viewModeSet];
        }
        else {
            return ZCV.m.squadData.GetSelect(index);
        }
    }
	/// <summary>
	/// isReady goes back to false here and is set to true only when ReloadFinal finishes. The
	/// object is activated first because coroutines cannot start on an inactive object.
	/// </summary>
	public void Initialize()
	{
        isReady = false;
        gameObject.SetActive(true);

        MSing.m.mySquadContoller = this;

        if (wrapContent == null) {
            wrapContent = GetComponentInChildren<ZWrapContent>();
        }
        wrapContent.onInitializeItem = OnInitializeItem;

        if (uiScrollView == null) {
            uiScrollView = GetComponentInChildren<UIScrollView>();
        }
        uiScrollView.GetComponent<UIPanel>().onClipMove = null;

        // The anchor array is rebuilt from the current children on every call. Its length limits
        // how many previews can be shown at once.
        unitTransform = new Transform[unitTransformParent.transform.childCount];
        for (int i = 0; i < unitTransformParent.transform.childCount; i++) {
            unitTransform[i] = unitTransformParent.transform.GetChild(i).transform;
        }

        // The loading popup is enabled only if it is not already showing.
        if (!MSing.m.popupManager.popupLoading.gameObject.activeInHierarchy) {
            MSing.m.popupManager.popupLoading.SetEnable(true, ZCV.m.lastLoadingTip);
        }

        Reload();
        needReload = false;
    }
    public void OnScrollView(bool onScroll) {
        for (int i = 0; i < scrollView.Length; i++) {
            scrollView[i].SetActive(onScroll);
        }
    }
    GameObject MakeSelectedSquad(int index)
    {
        GameObject unitObject = Squad.MakeSquad(ZCV.m.squadData.GetSquadInfo(index).squad, false);

        SpriteRenderer[] sprites = unitObject.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null) {
            for (int j = 0; j < sprites.Length; j++) {
                sprites[j].sortingLayerName = "Default";
                sprites[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
                sprites[j].sortingOrder = 1;
            }
        }

        // Put some gap in between unit animations
        Animator[] animators = unitObject.GetComponentsInChildren<Animator>();
        // The stagger coroutine is skipped when the object is inactive, because StartCoroutine
        // fails there.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(UnitAnimGap(animators));
        }
        return unitObject;
    }
    /// <summary>
    /// Works through the animators one at a time: each is paused, held for a random 0 to 0.3
    /// seconds and then resumed, which offsets its phase from the others. Destroyed animators are
    /// skipped by the null checks.
    /// </summary>
    private IEnumerator UnitAnimGap(Animator[] animators) 
    {
		for (int i = 0; i < animators.Length; i++) 
		{
			if (animators[i] != null) {
				animators[i].speed = 0f;
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, unitGap));

			if (animators[i] != null) {
				animators[i].speed = 1f;
			}
		}
	}
	/// <summary>
	/// Ignores duplicates and anything beyond the number of anchors. It does not touch selectedAP,
	/// so callers add the AP themselves.
	/// </summary>
	public void AddSelectedUnitObject(int index)
	{
		if (selectedUnitList.Count < unitTransform.Length) {
			if (!selectedUnitList.ContainsKey(index)) {
                GameObject unitObject = MakeSelectedSquad(index);
				selectedUnitList.Add(index, unitObject);
			}
		}
	}
	/// <summary>
	/// Places each preview on the next anchor and scales it by 100. Because AddSelectedUnitObject
	/// caps the count, there are never more previews than anchors.
	/// </summary>
	public void RearrangeSelectedSquad()
	{
		int currUnitIndex = 0;
		foreach(KeyValuePair<int, GameObject> item in selectedUnitList) {
			item.Value.transform.parent = unitTransform[currUnitIndex];
			item.Value.transform.position = unitTransform[currUnitIndex].position;
            item.Value.transform.localScale = Vector3.one * 100f;

            SpriteRenderer[] sprites = item.Value.GetComponentsInChildren<SpriteRenderer>();
            if (sprites != null) {
                for (int j = 0; j < sprites.Length; j++) {
                    // Lower positions draw on top. For example, world y = 1.5 gives sorting order
                    // -15 and y = -2 gives 20.
                    sprites[j].sortingOrder = (int)(sprites[j].transform.position.y * -10f);
                }
            }
			currUnitIndex++;
		}
	}
	public void DestroySelectedUnitList(int index)
	{
		if (selectedUnitList.ContainsKey(index)) {
			GameObject unitObject = selectedUnitList[index];
			// The entry is removed before the object is destroyed, so the dictionary never holds a
			// dead reference.
			selectedUnitList.Remove(index);
			GameObject.DestroyImmediate(unitObject);
		}
	}
	void RemoveAllSelectedUnitList()
	{
		foreach(KeyValuePair<int, GameObject> item in selectedUnitList) {
			GameObject.DestroyImmediate(item.Value);
		}
		selectedUnitList.Clear();
	}
    /// <summary>
    /// Rebuilds the PvP previews and AP from the data. For a friend's data, every flagged squad
    /// counts with no AP limit. For the player's data, selections are accepted in index order until
    /// the AP limit is reached, and the ones that would exceed it are cleared in the data. For
    /// example, with a limit of 10 and selected squads costing 4, 5 and 3, the first two are kept
    /// (total 9) and the third is cleared because it would make 12.
    /// </summary>
    public void ReloadPVPBattleSet()
    {
        ZCV.m.battleReadyManager.RemoveAllSelectedUnitList(false);
        selectedAP = 0;

        if (MSing.m.isViewMode) {
            for (int i = 0; i < MSing.m.friendData.squadList.Count; i++) {
                if (MSing.m.friendData.squadList[i].isPVPBattleSetSelected[MSing.m.viewModeSet]) {
                    selectedAP += MSing.m.friendData.squadList[i].squad.ap;
                    ZCV.m.battleReadyManager.AddSelectedUnitObject(i);
                }
            }

            // Cells are matched to data through item.index, not through their position in
            // itemList.
            for (int i = 0; i < itemList.Count; i++) {
                if (MSing.m.friendData.squadList[itemList[i].index].isPVPBattleSetSelected[MSing.m.viewModeSet]) {
                    itemList[i].SetSelect(true);
                }
                else {
                    itemList[i].SetSelect(false);
                }
            }
        }
        else {
            for (int i = 0; i < ZCV.m.squadData.Count; i++) {
                if (ZCV.m.squadData.GetPvPSelect(i)) {
                    int tempAp = selectedAP + ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
                    if (tempAp <= ZCV.m.gameData.GetAP()) {
                        selectedAP += ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
                        ZCV.m.battleReadyManager.AddSelectedUnitObject(i);
                    }
                    else {
                        ZCV.m.squadData.SetPVPSelect(i, false);
                    }

                }
            }

            for (int i = 0; i < itemList.Count; i++) {
                if (ZCV.m.squadData.GetPvPSelect(itemList[i].index)) {
                    itemList[i].SetSelect(true);
                }
                else {
                    itemList[i].SetSelect(false);
                }
            }
        }

        ZCV.m.battleReadyManager.RearrangeSelectedSquad();
        UpdateAPText();
        UpdateSlotSprite();
    }
    /// <summary>
    /// In non-PvP mode every selected squad is counted with no AP cap. An over-limit total only
    /// turns the AP label red.
    /// </summary>
    public void ReloadBattleSet()
	{
		RemoveAllSelectedUnitList();
		selectedAP = 0;

		for(int i=0;i<ZCV.m.squadData.Count;i++) {
			if (ZCV.m.squadData.GetSelect(i)) {
				selectedAP += ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
				AddSelectedUnitObject(i);
			}
		}

        for (int i = 0; i < itemList.Count; i++) {
            if (ZCV.m.squadData.GetSelect(itemList[i].index)) {
                itemList[i].SetSelect(true);
            }
            else {
                itemList[i].SetSelect(false);
            }
        }

		RearrangeSelectedSquad();
        UpdateAPText();
        UpdateSlotSprite();
    }
	/// <summary>
	/// Marks the unlocked slots as used or free from the selected count. For example, with 3
	/// unlocked slots, 2 selected squads and 5 sprites, the result is Used, Used, Unlock, Lock,
	/// Lock. In view mode the slots past the unlocked count show as unlocked instead of locked.
	/// </summary>
	public void UpdateSlotSprite()
	{
		int count = ZCV.m.xmlManager.GetCommanderParser().GetSlot(ZCV.m.gameData.GetCommanderLevel());

		int selectedCount = GetSelectedCount();

		for (int i = 0; i < slotSprite.Length; ++i) {
			if (i < count) {
				if (i < selectedCount) {
					slotSprite[i].spriteName = "Slot_Used";
				}
				else {
					slotSprite[i].spriteName = "Slot_Unlock";
				}
			}
			else {
                if (MSing.m.isViewMode) {
                    slotSprite[i].spriteName = "Slot_Unlock";
                }
                else {
				    slotSprite[i].spriteName = "Slot_Lock";
                }
			}
		}
	}
	void RemoveAll()
	{
		if (MSing.m.isPVPMode) {
			ZCV.m.battleReadyManager.RemoveAllSelectedUnitList(false);
		}
		else {
			RemoveAllSelectedUnitList();
		}
		// Cleared in both modes, including PvP, where the previews themselves belong to
		// battleReadyManager.
		selectedUnitList.Clear();

		for(int i=0;i<itemList.Count;i++) {
			GameObject.DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}

	void Reload()
	{
		StartCoroutine(ReloadFinal());
	}
	/// <summary>
	/// Waits one frame after the destroys, then creates up to MAX_LIST_ITEM cells, one per frame.
	/// Selection and AP accounting still run over every squad, including those without a cell.
	/// After arranging the previews it waits another frame, sorts the wrap content, resets the
	/// scroll and refreshes the labels.
	/// </summary>
	IEnumerator ReloadFinal()
	{
		RemoveAll();

		yield return new WaitForEndOfFrame();

		selectedAP = 0;

        GameObject friendPrefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));

        int totalCount = 0;

        if (MSing.m.isViewMode)
            totalCount = MSing.m.friendData.squadList.Count;
        else
		    totalCount = ZCV.m.squadData.Count;

		wrapContent.SetTotalItemCount(totalCount);
		// For example, 25 squads give 10 cells and 4 squads give 4.
		int maxMakeIndex = (totalCount < MAX_LIST_ITEM)? totalCount : MAX_LIST_ITEM;

        bool isHorizontal = uiScrollView.movement == UIScrollView.Movement.Horizontal;
        bool isFirsttimePVP = ZCV.m.pvpDataManager.GetMyPvPData().playCount == 0;
        for (int i=0;i<totalCount;i++) 
		{
			if (i < maxMakeIndex) {
				GameObject mySquadItemObject = NGUITools.AddChild(wrapContent.gameObject, friendPrefab);
				MySquadItem mySquadItem = mySquadItemObject.GetComponent<MySquadItem>();

                // Cells are laid out along the scroll axis, with cell i at itemSize * i.
                if (isHorizontal)
					mySquadItemObject.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
				else
					mySquadItemObject.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);

                if (MSing.m.isPVPMode) {
                    mySquadItem.debug_lvlUp.gameObject.SetActive(false);
                }

                OnInitializeItem(mySquadItemObject, -1, i);
                UIButton[] btnList = mySquadItemObject.GetComponentsInChildren<UIButton>();
                if (btnList != null) {
                    for (int j = 0; j < btnList.Length; j++) {
                        // The handlers are added to freshly created cells, so each button gets
                        // exactly one subscription per rebuild.
                        UIEventListener.Get(btnList[j].gameObject).onClick += this.OnButtonClick_Item;
                    }
                }

                itemList.Add(mySquadItem);
                yield return new WaitForEndOfFrame();
			}

            if (MSing.m.isPVPMode) {
                if (!MSing.m.isViewMode) {
                    // On the first PvP play, the normal battle-set selections are copied into the
                    // PvP set. No AP is added and no preview is made for them in this pass.
                    if (isFirsttimePVP) {
                        if (ZCV.m.squadData.GetSelect(i, ZCV.m.squadData.GetBattleSet())) {
                            ZCV.m.squadData.SetPVPSelect(i, ZCV.m.squadData.GetPvPSet(), true);
                        }
                    }
                    else {
                        if (ZCV.m.squadData.GetPvPSelect(i)) {
                            int tempAp = selectedAP + ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
                            if (tempAp <= ZCV.m.gameData.GetAP()) {
                                selectedAP += ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
                                ZCV.m.battleReadyManager.AddSelectedUnitObject(i);
                            }
                            else {
                                ZCV.m.squadData.SetPVPSelect(i, false);
                            }

                        }
                    }
                }
                else {
                    if (MSing.m.friendData.squadList[i].isPVPBattleSetSelected[MSing.m.viewModeSet]) {
                        selectedAP += MSing.m.friendData.squadList[i].squad.ap;
                        ZCV.m.battleReadyManager.AddSelectedUnitObject(i);
                    }
                }
            }
            else {
                if (ZCV.m.squadData.GetSelect(i)) {
                    selectedAP += ZCV.m.squadData.GetMySquadInfo(i).squad.ap;
                    AddSelectedUnitObject(i);
                }
            }   
        }

        if (MSing.m.isPVPMode) {
            ZCV.m.battleReadyManager.RearrangeSelectedSquad();
        }
        else {
            RearrangeSelectedSquad();
        }

        yield return new WaitForEndOfFrame();
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();

		UpdateAPText();
		UpdateSlotSprite();

        isReady = true;
	}
	/// <summary>
	/// The label turns red when selectedAP exceeds the player's AP. In view mode it shows only the
	/// total, always in the normal color.
	/// </summary>
	public void UpdateAPText()
	{
        if (selectedAP > ZCV.m.gameData.GetAP()) {
            lblAp.color = Color.red;
        }
        else {
            lblAp.color = lblApColor;
        }

        if(!MSing.m.isViewMode)
            lblAp.text =  selectedAP.ToString()+ "/" + ZCV.m.gameData.GetAP().ToString();
        else
        {
            lblAp.color = lblApColor;
            lblAp.text = selectedAP.ToString();
        }
	}
	public bool AbleBattleSlot()
	{
		// Slot limit unlocked at the current commander level, for example 3 slots.
		int maxCount = ZCV.m.xmlManager.GetCommanderParser().GetSlot(ZCV.m.gameData.GetCommanderLevel());

		return (GetSelectedCount() < maxCount);
	}

	// Counted from the data, so selected squads without a cell count too.
	int GetSelectedCount()
	{
		int selectedCount = 0;
		int totalCount = MSing.m.isViewMode ? MSing.m.friendData.squadList.Count : ZCV.m.squadData.Count;
		for (int i = 0; i < totalCount; ++i) {
			if (IsSelected(i)) {
				selectedCount++;
			}
		}

		return selectedCount;
	}
	/// <summary>
	/// True when the selected total is at or under the player's AP. Equality passes.
	/// </summary>
	public bool CanStartBattleForAP()
	{
		bool able = selectedAP <= ZCV.m.gameData.GetAP();
		
		return able;
	}

	void RepositionYValue()
	{

    }

    /// <summary>
    /// Routes by sender name. The delete and level-up buttons sit two levels below their cell,
    /// while a click on the cell itself reaches the final branch.
    /// </summary>
    void OnButtonClick_Item(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name);
        if (string.Compare(senderObject.name, "Button_del") == 0) {
            MySquadItem item = senderObject.transform.parent.parent.GetComponent<MySquadItem>();
            // Squad indices shift after a removal, so the data is saved and the whole list is
            // rebuilt.
            ZCV.m.squadData.RemoveAt(item.index);
            item.DestroyUnitObject();
            ZCV.m.squadData.SaveData();
            Reload();
        }
        else if (string.Compare(senderObject.name, "Button_lvUp") == 0) {
            MySquadItem item = senderObject.transform.parent.parent.GetComponent<MySquadItem>();

            bool isHero = false;
            SquadInfo squadInfo = ZCV.m.squadData.GetSquadInfo(item.index);
            SquadParser squadParser = null;

            if (squadInfo.unitType == eUNIT.HERO) {
                squadParser = ZCV.m.xmlManager.GetHeroParser(squadInfo.squadType, squadInfo.star);
                Debug.Log("squadInfo.squadType : " + squadInfo.squadType + " squadInfo.star : " + squadInfo.star);
                isHero = true;
            }
            else {
                squadParser = ZCV.m.xmlManager.GetSquadParser(squadInfo.squadType);
            }

            // Checked before AddLevelAt because the level-up changes what it would report.
            bool goNextClass = ZCV.m.squadData.CanGoNextClassAt(item.index);
            ZCV.m.squadData.AddLevelAt(item.index, true, isHero);
            squadInfo.exp = squadParser.GetExp(squadInfo.level);

            if (goNextClass == true) {
                // Uses the level after the level-up. For example, level 21 gives (20 / 10) - 1 =
                // 1, and level 11 gives 0.
                int license = ((squadInfo.level - 1) / MAX_LIST_ITEM) - 1;
                eLICENSE licenseType = (eLICENSE)license;
                LicenseParser parser = ZCV.m.xmlManager.GetLicenseParser();
                int licenseLevel = parser.GetMinLevel(licenseType);
                int slotCount = parser.GetRandSlotCount(licenseType);
                // The slot count can only grow. A smaller roll leaves the current count unchanged.
                if (slotCount > squadInfo.GetSlotCount()) {
                    ZCV.m.squadData.SetSlotCountAt(item.index, slotCount);
                }
            }

            ZCV.m.squadData.SaveData();
            OnInitializeItem(item.gameObject, -1, item.index);

            // For a selected squad, the battle set is rebuilt so the preview and AP total reflect
            // the level-up.
            if (item.GetIsSelected()) {
                ReloadBattleSet();
            }
        }
        else if (string.Compare(senderObject.name, "Button_Info") == 0) {
            MySquadItem item = senderObject.GetComponentInParent<MySquadItem>();
            if (item != null) {
                if (popup_Unit_Skill_Info == null) {
                    GameObject go = PopupManager.MakePopup(ePOPUP.UNITDETAIL_SQUAD, this.transform);
                    popup_Unit_Skill_Info = go.GetComponent<Popup_Unit_Skill_Info>();
                }
                popup_Unit_Skill_Info.Popup_SkillSet(item.mySquadInfo.squad);
            }
        }
        else {
            MySquadItem item = senderObject.GetComponent<MySquadItem>();
            Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": " + item.index);

            // When every unlocked slot is used, only deselecting is allowed.
            if (!AbleBattleSlot() && !item.GetIsSelected()) {
                return;
            }

            // The AP check applies only when adding one of the player's own squads. Deselecting
            // always passes.
            if (!MSing.m.isViewMode && (selectedAP + item.mySquadInfo.squad.ap) > ZCV.m.gameData.GetAP() && !item.GetIsSelected()) {
                MSing.m.popup_Toast.SetToast("NOT ENOUGH AP");
            }
            else {
                // PvP selection of the player's squads is handled by battleReadyManager. PvP
                // clicks on a friend's squads do nothing.
                if (MSing.m.isPVPMode) {
                    if (!MSing.m.isViewMode) {
                        ZCV.m.battleReadyManager.SelectUnit(item);
                    }
                }
                else {
                    Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": " + item.index);
                    if ((selectedUnitList.Count < MAX_LIST_ITEM && selectedAP <= ZCV.m.gameData.GetAP()) || item.GetIsSelected()) {
                        bool isSelect = false;
                        if (MSing.m.isPVPMode) {
                            isSelect = !ZCV.m.squadData.GetPvPSelect(item.index);
                        }
                        else {
                            isSelect = !ZCV.m.squadData.GetSelect(item.index);
                        }

                        // The preview and AP are updated before the data flag is flipped, so a
                        // toggle keeps the three in step.
                        if (isSelect) {
                            AddSelectedUnitObject(item.index);
                            selectedAP += ZCV.m.squadData.GetSquadInfo(item.index).ap;
                        }
                        else {
                            DestroySelectedUnitList(item.index);
                            selectedAP -= ZCV.m.squadData.GetSquadInfo(item.index).ap;
                        }

                        UpdateAPText();
                        if (MSing.m.isPVPMode) {
                            ZCV.m.squadData.SetPVPSelect(item.index, isSelect);
                        }
                        else {
                            ZCV.m.squadData.SetSelect(item.index, isSelect);
                        }
                        item.SetSelect(isSelect);
                        RearrangeSelectedSquad();
                        UpdateSlotSprite();
                    }
                }
            }
        }
    }
}

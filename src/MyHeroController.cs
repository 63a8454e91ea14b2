/*
 * Runs a hero-selection panel: a recycled list over either the player's heroes or a viewed
 * friend's heroes, and a preview model of the selected hero. Initialize sets up the wrap content
 * and starts the ReloadFinal coroutine, which creates up to MAX_LIST_ITEM rows and then visits
 * every hero, one per frame, applying the selection rules; isReady stays false until that
 * finishes. Normal mode uses the GetSelect flags and builds the preview locally with
 * SetSelectedUnit, while PvP mode uses the PvP flags and hands the preview to battleReadyManager.
 * Button clicks are routed by object name to an info popup, a level-up, or row selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Text;

public class MyHeroController : MonoBehaviour
{
	/// <summary>
	/// At most 5 row objects are created; with 12 heroes the wrap content rebinds those 5 while
	/// scrolling.
	/// </summary>
	private const int	MAX_LIST_ITEM = 5;
							/// <summary>
							/// Set false in Initialize and true only when ReloadFinal has visited
							/// every hero.
							/// </summary>
							public bool isReady;
							public bool needReload;
	public UILabel		lblSelectText;
												public Material unitMaterial;
	public Transform	heroPosition;
	public GameObject	selectedUnit;
							public GameObject[] scrollView;
							public ZWrapContent wrapContent;
							private UIScrollView uiScrollView;
							
	/// <summary>
	/// The negative x mirrors the preview horizontally at a scale of 65.
	/// </summary>
	private Vector3		selectedHeroScale = new Vector3(-65f, 65f, 0f);
							
	/// <summary>
	/// Loaded unit prefabs cached by prefab index, so each prefab is loaded from Resources only
	/// once; the array has 67 slots, so prefabIndex must be below 67.
	/// </summary>
	private GameObject[] heroPrefabs;
	
	private static readonly string STR_PREFAB_SQUAD = "prefab_menu/MyHeroItem";
	
	/// <summary>
	/// The row created in the current ReloadFinal iteration, rebound there when that hero's
	/// selection changes.
	/// </summary>
	GameObject oneItemObj;
	
	public List<MyHeroItem>	itemList  = new List<MyHeroItem>();
	/// <summary>
	/// Binds row realIndex to the player's or the friend's hero, checking against the count of the
	/// same source; an index at or past the end leaves the row unchanged. In PvP mode the checkmark
	/// comes from the PvP flags, from the friend's viewModeSet entry when viewing. Outside PvP it
	/// always comes from the player's own GetSelect, even in view mode.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		Debug.LogWarning(go.name + ": " + wrapIndex + ", " + realIndex);
		
		int index = realIndex;
		
		int maxCount = 0;
		if(MSing.m.isViewMode)
			maxCount = MSing.m.friendData.heroList.Count;
		else
			maxCount = ZCV.m.heroData.Count;
		
		if (index >= maxCount) return;
		
		MyHeroItem myComp = go.GetComponent<MyHeroItem>();
		myComp.gameObject.SetActive(true);
		if(MSing.m.isViewMode == false)
		{
			myComp.SetData(realIndex, ZCV.m.heroData.GetMySquadInfo(realIndex));
		}
		else
		{
			myComp.SetData(realIndex, MSing.m.friendData.heroList[realIndex]);
		}
		
		if(MSing.m.isPVPMode)
		{
			if(MSing.m.isViewMode == false)
				myComp.SetSelect(ZCV.m.heroData.GetPvPSelect(realIndex));
			else
				myComp.SetSelect(MSing.m.friendData.heroList[realIndex].isPVPBattleSetSelected[MSing.m.viewModeSet]);
		}
		else
		{
			myComp.SetSelect(ZCV.m.heroData.GetSelect(realIndex));
		}
		
	}
	
	private void InitializePrefabArray()
	{
		if(heroPrefabs == null)
		{
			heroPrefabs = new GameObject[67];
		}
	}

	/// <summary>
	/// Registers this controller and finds the wrap content and scroll view before Reload, because
	/// the coroutine reads both. The scroll views are then hidden while the coroutine keeps
	/// running.
	/// </summary>
	public void Initialize()
	{
		isReady = false;
		InitializePrefabArray();
		gameObject.SetActive(true);
		MSing.m.myHeroController = this;
		if(wrapContent == null)
		{
			wrapContent = GetComponentInChildren<ZWrapContent>();
		}
		wrapContent.onInitializeItem = OnInitializeItem;
		if(uiScrollView == null)
		{
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}
		Reload();

		needReload = false;
		
		OnScrollView(false);
	}
	
	/// <summary>
	/// Shows or hides all scroll view objects; when showing, each row button's handler is removed
	/// and then added, so repeated calls leave it attached only once.
	/// </summary>
	public void OnScrollView(bool onScroll)
	{
		for(int i=0; i < scrollView.Length; ++i)
		{
			scrollView[i].SetActive(onScroll);
		}
		
		if(onScroll)
		{
			for(int i=0 ; i < itemList.Count ; ++i)
			{
				UIButton[] btnList = itemList[i].GetComponentsInChildren<UIButton>();
				if(btnList != null)
				{
					for(int j=0; j<btnList.Length; ++j)
					{
						UIEventListener.Get(btnList[j].gameObject).onClick -= OnButtonClick_Item;
						UIEventListener.Get(btnList[j].gameObject).onClick += OnButtonClick_Item;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the preview: the old model is destroyed, and a new one is built from the player's
	/// hero at index, parented here and placed at heroPosition.
	/// </summary>
	private void SetSelectedUnit(int index)
	{
		if(selectedUnit != null){
			DestroyImmediate(selectedUnit);	
		}
		
		selectedUnit = MakeSelectedSquad(index);
		selectedUnit.transform.parent = transform;
		selectedUnit.transform.position = heroPosition.position;

		selectedUnit.transform.localScale = selectedHeroScale;
	}
	
	/// <summary>
	/// Builds the prefab path from GS.STR_PREFAB_UNIT_BASE plus the hero prefab name and caches the
	/// load. It spawns the model at the origin as kinematic so physics does not move it, and moves
	/// every sprite to the 2DGUI layer. Each sprite's sort order is -100 × world z + 100, so z =
	/// 0.5 gives 50.
	/// </summary>
	private GameObject MakeSelectedSquad(int index)
	{
		MySquadInfo		squad = ZCV.m.heroData.GetMySquadInfo(index);
		
		InitializePrefabArray();
		
		if(heroPrefabs[squad.squad.prefabIndex] == null)
		{
			StringBuilder unitPrefabName = new StringBuilder();
			unitPrefabName.Length = 0;
			unitPrefabName.AppendFormat(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)squad.squad.prefabIndex));
			
			StringBuilder unitFullPathName = new StringBuilder();
			unitFullPathName.Length = 0;
			unitFullPathName.Append(GS.STR_PREFAB_UNIT_BASE);
			unitFullPathName.Append(unitPrefabName);
			
			heroPrefabs[squad.squad.prefabIndex] = (GameObject)Resources.Load(unitFullPathName.ToString(), typeof(GameObject));
		}	
		
		GameObject unitObj = (GameObject)heroPrefabs[squad.squad.prefabIndex];
		
		GameObject objSquad = (GameObject)GameObject.Instantiate(unitObj,Vector3.zero,Quaternion.identity);
		objSquad.rigidbody2D.isKinematic = true;
		
		SpriteRenderer[] objSpr = objSquad.GetComponentsInChildren<SpriteRenderer>(true);
		
		int slayer = (int)((objSquad.transform.position.y) * -100.0f);					// sort 다시 계산
		for(int i = 0; i < objSpr.Length; ++i){
			objSpr[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
			objSpr[i].sortingLayerName = "Default";
			objSpr[i].sortingOrder = ((int)(objSpr[i].transform.position.z  * -100.0f)) + 100;
			
		}
		return objSquad;
	}
	
	/// <summary>
	/// Removes the local preview and hands the selection to battleReadyManager. When viewing a
	/// friend, only the first PvP-selected hero is passed; for the player's own heroes every
	/// PvP-selected hero is passed, without stopping at the first. Each row's checkmark is then set
	/// from the flag at that row's index.
	/// </summary>
	public void ReloadPVPBattleSet()
	{
		if(selectedUnit != null)
			DestroyImmediate(selectedUnit);
		
		if(MSing.m.isViewMode)
		{
			for(int i=0; i<MSing.m.friendData.heroList.Count; i++)
			{
				if(MSing.m.friendData.heroList[i].isPVPBattleSetSelected[MSing.m.viewModeSet])
				{
					ZCV.m.battleReadyManager.SetSelectedUnit(i);
					break;
				}
			}
			
			for(int i=0; i < itemList.Count ; ++i)
			{
				if(MSing.m.friendData.heroList[itemList[i].index].isPVPBattleSetSelected[MSing.m.viewModeSet])
					itemList[i].SetSelect(true);
				else
					itemList[i].SetSelect(false);
			}
		}
		else
		{
			for(int i=0; i < ZCV.m.heroData.Count; ++i)
			{
				if(ZCV.m.heroData.GetPvPSelect(i))
				{
					ZCV.m.battleReadyManager.SetSelectedUnit(i);
				}
			}
			
			for(int i=0; i < itemList.Count ; i++)
			{
				if(ZCV.m.heroData.GetPvPSelect(itemList[i].index))
				{
					itemList[i].SetSelect(true);
				}
				else
				{
					itemList[i].SetSelect(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Calls SetSelectedUnit for each selected hero; each call destroys the previous model, so the
	/// last selected index stays shown. Row checkmarks are then refreshed by index.
	/// </summary>
	public void ReloadBattleSet()
	{
		for(int i=0; i < ZCV.m.heroData.Count; ++i)
		{
			if(ZCV.m.heroData.GetSelect(i))
				SetSelectedUnit(i);
		}
		
		for(int i=0; i < itemList.Count ; ++i)
		{
			if(ZCV.m.heroData.GetSelect(itemList[i].index))
				itemList[i].SetSelect(true);
			else
				itemList[i].SetSelect(false);
		}
	}
	
	private void RemoveAll()
	{
		for(int i = 0; i < itemList.Count; ++i)
		{
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}
	
	private Popup_Hero_Skill_Info popup_Hero_Skill_Info;
	
	private void Reload()
	{
		StartCoroutine(ReloadFinal());
	}
	
	/// <summary>
	/// Creates rows only for the first maxMakeIndex heroes but loops over all of them, yielding
	/// once per hero, so 12 heroes give 5 rows and 12 frames. In PvP mode a row is not bound when
	/// it is created, only later in the same iteration if its hero becomes the PvP selection.
	/// </summary>
	IEnumerator ReloadFinal()
	{
		RemoveAll();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
		int maxCount = 0;
		bool isFirsttimePVP = false;
		
		// A PvP play count of zero marks the first PvP visit; this is checked only for the
		// player's own heroes.
		if(MSing.m.isPVPMode == true && MSing.m.isViewMode == false)
			isFirsttimePVP = ZCV.m.pvpDataManager.GetMyPvPData().playCount == 0;
		
		if(MSing.m.isViewMode)
			maxCount = MSing.m.friendData.heroList.Count;
		else
			maxCount = ZCV.m.heroData.Count;

		wrapContent.SetTotalItemCount(maxCount);
		int maxMakeIndex = (maxCount < MAX_LIST_ITEM) ? maxCount : MAX_LIST_ITEM;

		Vector3 prefabSize = Vector3.one;

		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		bool isViewSelectedShown = false;
		
		for(int i=0; i<maxCount; ++i)
		{
			if(i<maxMakeIndex)
			{
				oneItemObj = NGUITools.AddChild(wrapContent.gameObject, prefab);
				MyHeroItem oneItem = oneItemObj.GetComponent<MyHeroItem>();
								
				if(isHorizontal) oneItem.transform.localPosition = new Vector3(wrapContent.itemSize*i, 0f, 0f);
				else oneItem.transform.localPosition = new Vector3(0f, wrapContent.itemSize*i, 0f);
				
				if(!MSing.m.isPVPMode){
					OnInitializeItem(oneItemObj, -1, i);
				}
				
				UIButton[] btnList = oneItem.GetComponentsInChildren<UIButton>();
				if(btnList != null)
				{
					for(int j=0; j<btnList.Length; ++j) UIEventListener.Get(btnList[j].gameObject).onClick += OnButtonClick_Item;
				}
				itemList.Add(oneItem);
			}
			
			//최초 방문일 경우 
			if(MSing.m.isPVPMode)
			{
				if(MSing.m.isViewMode == false)
				{
					// On a first visit, the hero selected in the normal battle set becomes the
					// only PvP selection: every other hero is cleared and this one is set.
					if(isFirsttimePVP)
					{
						if(ZCV.m.heroData.GetSelect(i, ZCV.m.heroData.GetBattleSet()))
						{
							for(int k=0; k<ZCV.m.heroData.Count; k++)
							{
								if(k != i)
									ZCV.m.heroData.SetPVPSelect(k, ZCV.m.heroData.GetPvPSet(), false);
							}
							
							ZCV.m.heroData.SetPVPSelect(i, ZCV.m.heroData.GetPvPSet(), true);
							ZCV.m.battleReadyManager.SetSelectedUnit(i);
							if(i<maxMakeIndex)
							{
								// The row for i was created in this same iteration, so oneItemObj
								// is that row and is rebound to show the new checkmark.
								OnInitializeItem(oneItemObj, -1, i);
							}
						}
					}
					else
					{
						// On later visits, a hero already flagged for PvP becomes the only flagged
						// hero again by clearing all others.
						if(ZCV.m.heroData.GetPvPSelect(i) == true)
						{
							for(int k=0; k<ZCV.m.heroData.Count; k++)
							{
								if(k != i)
									ZCV.m.heroData.SetPVPSelect(k, ZCV.m.heroData.GetPvPSet(), false);
							}
							
							ZCV.m.heroData.SetPVPSelect(i, ZCV.m.heroData.GetPvPSet(), true);					
							ZCV.m.battleReadyManager.SetSelectedUnit(i);
							if(i<maxMakeIndex)
							{
								OnInitializeItem(oneItemObj, -1, i);
							}
						}		
					}
				}
				else
				{
					if(!isViewSelectedShown && MSing.m.friendData.heroList[i].isPVPBattleSetSelected[MSing.m.viewModeSet])
					{
						ZCV.m.battleReadyManager.SetSelectedUnit(i);
						// Only the first selected friend hero is shown; the remaining rows are
						// still created.
						isViewSelectedShown = true;
					}
				}
			}
			else
			{
				// Outside PvP, every selected hero triggers a preview rebuild, each one replacing
				// the last.
				if(ZCV.m.heroData.GetSelect(i))
				{
					SetSelectedUnit(i);
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		wrapContent.SortBasedOnScrollMovement();
		isReady = true;
	}
	
	/// <summary>
	/// Plays the click sound, then branches on the sender's name. Button_Info opens the skill popup
	/// for the parent row's hero, Button_lvUp levels up that row's hero, and any other name is
	/// treated as a row click, so the sender must carry a MyHeroItem.
	/// </summary>
	private void OnButtonClick_Item(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		if(string.Compare(senderObject.name, "Button_Info") == 0)
		{
			MyHeroItem target = senderObject.GetComponentInParent<MyHeroItem>();
			if(target != null)
			{
				// The popup is created once and reused for later info clicks.
				if( popup_Hero_Skill_Info == null)
				{
					GameObject go = PopupManager.MakePopup(ePOPUP.UNITDETAIL_HERO, transform);
					popup_Hero_Skill_Info = go.GetComponent<Popup_Hero_Skill_Info>();
				}
				popup_Hero_Skill_Info.Popup_SkillSet(target.heroSquadInfo.squad, false);
			}
		}		
		else if(string.Compare(senderObject.name, "Button_del") == 0)
		{
			
		}		
		else if(string.Compare(senderObject.name, "Button_lvUp") == 0)
		{
			if(!MSing.m.isViewMode)
			{
				// The row is taken from the button's grandparent, so it must carry MyHeroItem at
				// that depth.
				MyHeroItem item = senderObject.transform.parent.parent.GetComponent<MyHeroItem>();
				
				bool isHero = false;
				SquadInfo squadInfo = ZCV.m.heroData.GetSquadInfo(item.index);
				
				SquadParser squadParser;
				
				// Heroes use a parser chosen by type and star; other units use one chosen by type
				// alone.
				if(squadInfo.unitType == eUNIT.HERO)
				{
					squadParser = ZCV.m.xmlManager.GetHeroParser(squadInfo.squadType, squadInfo.star);
					
					Debug.Log("squadInfo.squadType : " + squadInfo.squadType + " squadInfo.star : " + squadInfo.star);
					isHero = true;
				}
				else
				{
					squadParser = ZCV.m.xmlManager.GetSquadParser(squadInfo.squadType);
				}
				
				// Read before AddLevelAt so it reflects whether the hero could advance before the
				// level-up.
				bool isGone = ZCV.m.heroData.CanGoNextClassAt(item.index);
				ZCV.m.heroData.AddLevelAt(item.index,true,isHero);
					
				// Exp is set to the parser's value for the new level.
				squadInfo.exp = squadParser.GetExp(squadInfo.level,false);
				
				if(isGone)
				{
					// Level 31 gives (31 - 1) / 10 - 1 = 2; level 21 gives 1.
					int newLicense = (squadInfo.level - 1) / 10 - 1;
					eLICENSE licenseLevel = (eLICENSE)newLicense;
					LicenseParser parser =  ZCV.m.xmlManager.GetLicenseParser();
					int  minLevel = parser.GetMinLevel(licenseLevel);
					int slotCount = parser.GetRandSlotCount(licenseLevel);
				}
				
				// The data is saved before the row is refreshed from it.
				ZCV.m.heroData.SaveData(null);
				item.SetData(item.index,ZCV.m.heroData.GetMySquadInfo(item.index));
				
				// The preview is rebuilt only when the leveled hero is the selected one.
				if(item.GetIsSelected())
				{
					ReloadBattleSet();
				}
			}
		}
		else
		{
			MyHeroItem go = senderObject.GetComponent<MyHeroItem>();
			
			Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": " + go.index);
			
			// In PvP mode the click goes to battleReadyManager, and while viewing a friend it is
			// ignored.
			if(MSing.m.isPVPMode)
			{
				if(MSing.m.isViewMode == false)
				{
					ZCV.m.battleReadyManager.SelectHero(go);		
				}
			}
			else
			{
				//만약공격셋에 선택되지 않았다면 (선택된 상태에서 또 클릭했을 경우 예외처리)
				if(!ZCV.m.heroData.GetSelect(go.index))
				{
					//선택된 인덱스를 false로 변경
					for(int i = 0; i < ZCV.m.heroData.Count; ++i)
					{
						//클릭한 인덱스는 true로
						if( i == go.index)
						{
							ZCV.m.heroData.SetSelect(i, true);
						}
						else	//다른인덱스는 false로
						{
							ZCV.m.heroData.SetSelect(i, false);
						}
					}
					
					//공격셋 그룹에서 체크표시 갱신
					for(int i = 0; i < itemList.Count; ++i)
					{
						if(itemList[i].index == go.index)
						{
							itemList[i].SetSelect(true);
						}
						else
						{
							itemList[i].SetSelect(false);
						}
					}
					
					SetSelectedUnit(go.index);
				}		
			}
		}		
	}
	
	private void RepositionYValue()
	{
	}
}

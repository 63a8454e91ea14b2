/*
 * Shows the achievement quests for the current, completed or all tab in a recycled scroll list.
 * Initialize finds the ZWrapContent and UIScrollView, hooks OnInitializeItem and then calls
 * Reload. Reload destroys the old rows, rebuilds makingList with collectable quests first, creates
 * up to ten row objects and resets the scroll. As the view scrolls, ZWrapContent reuses those rows
 * and calls OnInitializeItem to fill each one with makingList[realIndex]. Because the data lives
 * in makingList, it must not change between a Reload and the callbacks that follow it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionAchievementScroll : MonoBehaviour
{
	#region // Variable
	public static readonly string	STR_TITLE_FORMAT 	= "QUEST_{0}";
	
	// ListView
	ZWrapContent		wrapContent;
	UIScrollView		uiScrollView;
	MissionLayer.eTOPBUTTON myListType;
	/// <summary>
	/// Holds the filtered and ordered quests for the current tab. Rows index into it by realIndex.
	/// </summary>
	List<Quest>			makingList = new List<Quest>();
	
	// ListItem
	const int MAX_LIST_ITEM = 10;
	readonly string STR_PREFAB_ITEM = "prefab_menu/Mission_AchievementItem";
	List<Mission_AchievementItem> itemList = new List<Mission_AchievementItem>();
	#endregion
	
	#region // 위치 초기화용
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		int dataCount	= makingList.Count;
		
		// Negative indices are mirrored, so -3 shows makingList[3].
		if(realIndex < 0) {
			realIndex = Mathf.Abs(realIndex);
		}
		// An index past the data leaves the row with whatever it showed before.
		if(realIndex >= dataCount) {
			return;
		}
		Mission_AchievementItem item = go.GetComponent<Mission_AchievementItem>();		
		item.SetItem(realIndex, makingList[realIndex], myListType);
	}

	public void Initialize(MissionLayer.eTOPBUTTON dataType) {
		if(wrapContent==null) {
			wrapContent = GetComponentInChildren<ZWrapContent>();
		}
		// Set before Reload, because MakeList calls OnInitializeItem and sizes wrapContent.
		wrapContent.onInitializeItem	= OnInitializeItem;

		if(uiScrollView==null) {
			uiScrollView = GetComponentInChildren<UIScrollView>();
		}
		Reload(dataType);
	}

	private void RemoveAll() {
		for(int i=0; i<itemList.Count; i++) {
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}

	public void Reload(MissionLayer.eTOPBUTTON listType) {
		myListType	= listType;
		RemoveAll();
		MakeList(listType, listType);
		GridRepositon();
	}
	#endregion
	
	#region // ListView 관리용
	void MakeList(MissionLayer.eTOPBUTTON listType, MissionLayer.eTOPBUTTON makeType) {
		List<Quest> questList	= new List<Quest>();
		switch(makeType) {
		case MissionLayer.eTOPBUTTON.CURRENT:
			questList.AddRange(ZCV.m.questManager.questController.GetIngList());
			break;
		case MissionLayer.eTOPBUTTON.COMPLETED:
			questList.AddRange(ZCV.m.questManager.questController.GetDoneList());
			break;
		case MissionLayer.eTOPBUTTON.ALL:
		default:
			questList.AddRange(ZCV.m.questManager.questController.GetIngList());
			questList.AddRange(ZCV.m.questManager.questController.GetDoneList());
			break;
		}
		
		// The quests are split in two passes, which keeps their order inside each group.
		// Collectable quests go first. For example, [A open, B collectable, C open] becomes [B, A,
		// C].
		if(questList==null) {
			return;
		}
		
		makingList.Clear();
		
		for(int i = 0; i < questList.Count; i++) {
			Quest getQuest = questList[i];
			if(getQuest.IsCollectable() == true ) {
				makingList.Add(getQuest);
			}
		}
		for(int i = 0; i < questList.Count; i++) {
			Quest getQuest = questList[i];
			if(getQuest.IsCollectable() != true ) {
				makingList.Add(getQuest);
			}
		}
	
		GameObject prefabObject = (GameObject)Resources.Load(STR_PREFAB_ITEM, typeof(GameObject));
		
		int makingListCount	= makingList.Count;
		wrapContent.SetTotalItemCount(makingListCount);

		// Only the number of row objects is capped. The total item count above still covers every
		// quest.
		int count		= (makingListCount < MAX_LIST_ITEM) ? makingListCount : MAX_LIST_ITEM;
		
		bool isHorizontalScrollView	= (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		for(int i=0; i<count; i++) {
			GameObject listItemObject = NGUITools.AddChild(wrapContent.gameObject, prefabObject);
			listItemObject.gameObject.SetActive(true);
			if(isHorizontalScrollView == true) {
				// Rows are laid out itemSize apart along the scroll axis. With itemSize 100, row 3
				// sits at x = 300 in a horizontal view, or at y = 300 otherwise.
				listItemObject.transform.localPosition	= new Vector3(wrapContent.itemSize*i, 0, 0);
			}
			else {
				listItemObject.transform.localPosition	= new Vector3(0, wrapContent.itemSize*i, 0);
			}
			// 코드상으로 몇번재 아이템인지 밀어준다.
			OnInitializeItem(listItemObject, -1, i);
			itemList.Add(listItemObject.GetComponent<Mission_AchievementItem>());
		}
	}
	
	public void GridRepositon() {
		// The scroll view is turned off and on before the wrap content is sorted and the position
		// reset.
		uiScrollView.gameObject.SetActive(false);
		uiScrollView.gameObject.SetActive(true);
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();
		Debug.Log("UIGrid Reposition");
	}
	#endregion
}

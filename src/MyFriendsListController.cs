/*
 * Runs a friends panel with three scroll areas: a recycled list for my friends, requests and
 * recommendations, a search grid, and an invite grid. SetList shows the area for the chosen menu,
 * rebuilds its rows and then writes the count labels. The recycled list creates at most
 * MAX_LIST_ITEM row objects, and the wrap content calls OnInitializeItem to bind them to entries
 * of friendList, which holds the data for the current menu. Search is asynchronous: the button
 * handler checks the input, clears old rows, sets searchIsReady false and shows a loading popup,
 * and ReloadSearch later builds the rows and undoes both. Init must run before SetList because the
 * list rebuild reads wrapContent.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Text;

public class MyFriendsListController : MonoBehaviour
{
	/// <summary>
	/// Caps the row objects made for the recycled list; with 25 entries only 10 rows exist, and the
	/// wrap content rebinds them as the list scrolls.
	/// </summary>
	private const int	MAX_LIST_ITEM = 10;
	
	public GameObject	defaultScroll;			public UIScrollView	defaultScroll_SV;		private ZWrapContent	wrapContent;	public UILabel lbl_totalCount;
	public GameObject	searchScroll;			public UIScrollView	searchScroll_SV;		public UIGrid searchScroll_Grid;
												public UIButton	btn_Search;
												public UIInput	input_Search;
	public GameObject	inviteScroll;			public UIScrollView	inviteScroll_SV;		public UIGrid inviteScroll_Grid;
												public UILabel	lbl_totalInvite;
												public UILabel	lbl_ableInvite;
	
	private FriendsLayer		friendsLayer;
	private FriendsLayer.eFRIENDSMENU	currentMenu;
	
	/// <summary>
	/// Rows created for the recycled list; ReloadFriends destroys all of them before building new
	/// ones.
	/// </summary>
	private List<FriendsItem>	friendsItemList		= new List<FriendsItem>();
	
	private List<FriendsItem>	searchItemList		= new List<FriendsItem>();	
	private List<InviteItem>	inviteItemList		= new List<InviteItem>();
		
	private readonly string		STR_PREFAB_FRIENDS_ITEM	= "prefab_menu/FriendsItem";
	private readonly string		STR_PREFAB_INVITE_ITEM	= "prefab_menu/InviteItem";
	
	/// <summary>
	/// Reused for every label; SetListCount empties it by setting Length to zero before appending.
	/// </summary>
	private StringBuilder		strText				= new StringBuilder();
	/// <summary>
	/// Data behind whichever list is showing; ReloadFriends replaces it for the three default menus
	/// and ReloadSearch for search results, and OnInitializeItem and the counts read it.
	/// </summary>
	private List<UserInfo> friendList = new List<UserInfo>();
	
	/// <summary>
	/// False from the moment a search is sent until ReloadSearch runs, so clicks on the search
	/// button during a pending search are ignored.
	/// </summary>
	private bool searchIsReady = true;
	
	public static bool restart = false;
	
	/// <summary>
	/// Binds a recycled row to entry |realIndex| of friendList; the absolute value maps a negative
	/// realIndex to the same entry, for example -3 binds entry 3, and any index at or past the end
	/// leaves the row as it was.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		int dataCount = friendList.Count;
		int size = Mathf.Abs(realIndex);
		if(size >= dataCount) return;
		
		FriendsItem myComp = go.GetComponent<FriendsItem>();
		myComp.myManager = this;
		myComp.SetItem(size, friendList[size], currentMenu);
		
		if(friendList.Count == 1) myComp.transform.localPosition = Vector3.zero;		//친구가 한명일때 자동 정렬
	}
	
	/// <summary>
	/// Finds the wrap content and layer once, routes search clicks to OnButtonClick_Item and opens
	/// the MY_FRIENDS menu.
	/// </summary>
	public void Init()
	{
		if(wrapContent == null) wrapContent = GetComponentInChildren<ZWrapContent>();
		wrapContent.onInitializeItem = OnInitializeItem;
		
		if(friendsLayer == null) friendsLayer = MSing.m.layerController.GetLayerRef(eLAYER.FRIENDS) as FriendsLayer;
		
		UIEventListener.Get(btn_Search.gameObject).onClick = OnButtonClick_Item;
		SetList(FriendsLayer.eFRIENDSMENU.MY_FRIENDS);
	}
	
	public void SetList(FriendsLayer.eFRIENDSMENU menu)
	{
		// If any of the three scroll roots is unassigned, nothing happens and currentMenu keeps
		// its old value.
		if(defaultScroll != null && searchScroll != null && inviteScroll != null)
		{
			currentMenu = menu;
			
			// Everything is hidden first so only the area for the chosen menu ends up visible; a
			// menu not handled below leaves all three hidden.
			defaultScroll.SetActive(false);
			searchScroll.SetActive(false);
			inviteScroll.SetActive(false);
			
			if(menu == FriendsLayer.eFRIENDSMENU.MY_FRIENDS || menu == FriendsLayer.eFRIENDSMENU.ADD_FRIENDS || menu == FriendsLayer.eFRIENDSMENU.RECOMMENED)
			{
				defaultScroll.gameObject.SetActive(true);
				ReloadFriends(menu);
			}
			else if(menu == FriendsLayer.eFRIENDSMENU.INVITE)
			{
				inviteScroll.SetActive(true);
				ReloadInvite();
			}
			else if(menu == FriendsLayer.eFRIENDSMENU.SEARCH)
			{
				// Only shown here; its rows stay as they are until the next search replaces them.
				searchScroll.SetActive(true);
			}
			
			SetListCount(menu);
		}
	}
	
	/// <summary>
	/// Writes the menu name followed by count / maximum, using NGUI color tags. MY_FRIENDS counts
	/// the MYFRIEND list against the play-info maximum; the other menus count friendList against
	/// MAX_LIST_COUNT for that menu. For example, 7 friends with a maximum of 50 show the name,
	/// then 7 / 50. SEARCH matches no case, so no label changes.
	/// </summary>
	public void SetListCount(FriendsLayer.eFRIENDSMENU menu)
	{
		strText.Length = 0;
		strText.Append("[ca933c]");
		strText.Append(FriendsLayer.STR_MENU_FRIENDS[(int)menu]);
		strText.Append("[ffb300]");
		switch(menu)
		{
		case FriendsLayer.eFRIENDSMENU.MY_FRIENDS:
			strText.Append(ZCV.m.flc.GetFriendList(eFRIENDLIST.MYFRIEND).Count);
			strText.Append("[-] [98652f]/ ");
			strText.Append(ZCV.m.xmlManager.GetPlayInfoParser().GetMaxFriendListCount());
			lbl_totalCount.text = strText.ToString();
			break;
		case FriendsLayer.eFRIENDSMENU.ADD_FRIENDS:
		case FriendsLayer.eFRIENDSMENU.RECOMMENED:
			strText.Append(friendList.Count);
			strText.Append("[-] [98652f]/ ");
			strText.Append(FriendsLayer.MAX_LIST_COUNT[(int)menu]);
			lbl_totalCount.text = strText.ToString();
			break;
		case FriendsLayer.eFRIENDSMENU.INVITE:
			strText.Append(friendList.Count);
			strText.Append("[-] [98652f]/ ");
			strText.Append(FriendsLayer.MAX_LIST_COUNT[(int)menu]);
			lbl_ableInvite.text = strText.ToString();
			lbl_totalInvite.text = "[ca933c]Invitations Sent : [ffb300]COUNT";
			break;
		}
	}
	
	/// <summary>
	/// Callback passed to FindUsername; it takes the matches from the SEARCH friend list and
	/// creates one row per match, without recycling.
	/// </summary>
	private void ReloadSearch(SimpleJson.JsonObject result)
	{
		friendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.SEARCH);
		Debug.Log("friendList: " + friendList.Count);
		
		// With no matches a toast is shown and no rows are created.
		if(friendList.Count == 0) MSing.m.popup_Toast.SetToast(Localization.Get("COULD_FIND_FRIEND"));
		else
		{
			GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_FRIENDS_ITEM, typeof(GameObject));
			for(int i=0; i<friendList.Count; ++i)
			{
				FriendsItem go = NGUITools.AddChild(searchScroll_Grid.gameObject, prefab).GetComponent<FriendsItem>();
				go.myManager = this;
				go.gameObject.SetActive(true);
				go.SetItem(i, friendList[i], FriendsLayer.eFRIENDSMENU.SEARCH);
				searchItemList.Add(go);
			}
			
			searchScroll_Grid.Reposition();
			searchScroll_SV.ResetPosition();
		}
		
		// Reached on both branches, so searching is re-enabled and the loading popup removed even
		// when nothing was found.
		searchIsReady = true;
		MSing.m.popupManager.RemoveLoading();
	}
	
	/// <summary>
	/// Chooses the source list by menu, destroys the old rows, gives the wrap content the total
	/// count, then creates min(count, 10) rows spaced itemSize apart along the scroll axis and
	/// binds each through OnInitializeItem. For example, 3 friends with itemSize 100 on a
	/// horizontal list sit at x = 0, 100 and 200.
	/// </summary>
	private void ReloadFriends(FriendsLayer.eFRIENDSMENU menu)
	{
		if(menu == FriendsLayer.eFRIENDSMENU.MY_FRIENDS)				friendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.MYFRIEND);
		else if(menu == FriendsLayer.eFRIENDSMENU.ADD_FRIENDS)		friendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.REQUEST);
		else if(menu == FriendsLayer.eFRIENDSMENU.RECOMMENED)			friendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.RECOMMEND);
		
		for(int i=0; i<friendsItemList.Count; ++i)
		{
			DestroyImmediate(friendsItemList[i].gameObject);
		}
		friendsItemList.Clear();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_FRIENDS_ITEM, typeof(GameObject));
		int maxCount = friendList.Count;
		wrapContent.SetTotalItemCount(maxCount);
		int maxMakeIndex = (maxCount < MAX_LIST_ITEM) ? maxCount : MAX_LIST_ITEM;

		bool isHorizontal = (defaultScroll_SV.movement == UIScrollView.Movement.Horizontal);
		
		for(int i=0; i<maxMakeIndex; ++i)
		{
			GameObject go = NGUITools.AddChild(wrapContent.gameObject, prefab);
			go.gameObject.SetActive(true);
			
			if(isHorizontal) go.transform.localPosition = new Vector3(wrapContent.itemSize*i, 0f, 0f);
			else go.transform.localPosition = new Vector3(0f, wrapContent.itemSize*i, 0f);
			
			OnInitializeItem(go, -1, i);
			friendsItemList.Add(go.GetComponent<FriendsItem>());
		}
		
		// Sorting and resetting run after all rows exist so the wrap content and scroll view see
		// the final set.
		wrapContent.SortBasedOnScrollMovement();
		defaultScroll_SV.ResetPosition();
	}
	
	/// <summary>
	/// Always builds 20 invite rows, numbered 0 to 19, with no data list behind them, and routes
	/// every button on them to OnButtonClick_Item.
	/// </summary>
	private void ReloadInvite()
	{
		for(int i=0; i<inviteItemList.Count; ++i) DestroyImmediate(inviteItemList[i].gameObject);
		inviteItemList.Clear();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_INVITE_ITEM, typeof(GameObject));
		for(int i=0; i<20; ++i)
		{
			InviteItem go = NGUITools.AddChild(inviteScroll_Grid.gameObject, prefab).GetComponent<InviteItem>();
			go.gameObject.SetActive(true);
			go.SetItem(i);
			
			UIButton[] btnList = go.GetComponentsInChildren<UIButton>();
			if(btnList != null)
			{
				for(int j=0; j<btnList.Length; ++j) UIEventListener.Get(btnList[j].gameObject).onClick += OnButtonClick_Item;
			}
			inviteItemList.Add(go);
		}
		
		inviteScroll_Grid.Reposition();
		inviteScroll_SV.ResetPosition();
	}
	
	/// <summary>
	/// Acts only on an object named Button_Search while no search is pending; clicks from any other
	/// button, such as those on invite rows, only reach the log.
	/// </summary>
	private void OnButtonClick_Item(GameObject senderObject)
	{
		Debug.Log(senderObject);
		
		if(senderObject.name == "Button_Search" && searchIsReady == true)
		{
			Debug.Log(input_Search.label.text);
			
			// Length is checked before any state changes, so rejected input leaves searching
			// enabled and the old rows in place.
			if(ZUtil.IsTooShort(input_Search.label.text))
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_TOO_SHORT"));
				return;
			}
			if(ZUtil.IsTooLong(input_Search.label.text))
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_TOO_LONG"));
				return;
			}
			searchIsReady = false;
			MSing.m.popupManager.AddLoading();
			
			// Old result rows are destroyed before the request so new results do not pile onto
			// them.
			for(int i=0; i<searchItemList.Count; ++i) DestroyImmediate(searchItemList[i].gameObject);
			searchItemList.Clear();
			
			ZCV.m.flc.FindUsername(input_Search.label.text, ReloadSearch);
		}
	}
	
	/// <summary>
	/// For invite and search, index is the row's position in its list; after removal the later rows
	/// get new indexes, so removing row 1 of 4 renumbers rows 2 and 3 as 1 and 2. Other menus
	/// rebuild the whole list.
	/// </summary>
	public void RemoveFriendsItem(int index, FriendsLayer.eFRIENDSMENU menu)
	{
		switch(menu)
		{
			case FriendsLayer.eFRIENDSMENU.INVITE:
				DestroyImmediate(inviteItemList[index].gameObject);
				inviteItemList.Remove(inviteItemList[index]);
				
				for(int i=0; i<inviteItemList.Count; ++i)
				{
					inviteItemList[i].index = i;
				}
				
				inviteScroll_Grid.Reposition();
				break;
			
			case FriendsLayer.eFRIENDSMENU.SEARCH:
				// The user is removed from friendList first so the data stays in step with the
				// remaining search rows.
				friendList.Remove(searchItemList[index].GetUserInfo());
					
				DestroyImmediate(searchItemList[index].gameObject);
				searchItemList.Remove(searchItemList[index]);
					
				for(int i=0; i<searchItemList.Count; ++i)
				{
					searchItemList[i].index = i;
				}
					
				searchScroll_Grid.Reposition();
					
				break;
				
			default:
				//친구를 실시간으로 삭제하니 꼬이는 경우가 많아 아예 처음부터 다시생성한다
				if(index < friendList.Count) friendList.RemoveAt(index);
				// SetList already writes the count, so on this path the label is written twice.
				SetList(menu);
				break;
		}
		
		SetListCount(menu);
	}
}

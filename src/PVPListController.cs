/*
 * Runs the PVP screen's list area: one wrapping scroll list that shows defense reports, friends or
 * the leaderboard, plus labels for realm grade, record and remaining attacks. SetList picks the
 * list, and each Reload method points wrapContent.onInitializeItem at its initializer, destroys
 * the old rows and builds up to ten new ones. Rewards are collected in two ways. A row's Collect
 * button marks the prize, sends the request and hands the result to Update through a flag.
 * CollectReportItem runs a coroutine that requests each unclaimed won report in turn and waits on
 * a flag for each request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

public class PVPListController : MonoBehaviour
{
	// Const
	private const int MAX_LIST_ITEM = 10;

	// UI OBJECT 
	public UILabel lblMyRealm;
	public UILabel lblRecent;
	public UILabel lblRecord;
	public UILabel lblRemain;
	public UILabel lblRank;
	public UILabel lblRecordTotal;
	public UISprite sprite_RealmIcon;
	public RealmGauge realmGauge;
	
	// Enum
	private PVPLayer.eTOPBUTTON currentList;
	
	private List<PVPItem> itemList = new List<PVPItem>();

	// PREFAB PATH
	private static readonly string STR_PREFAB_HERO 			= "prefab_menu/PVPItem";

	public ZWrapContent wrapContent;
	public UIScrollView uiScrollView;

	// DEFENSE REPORT COLLECT 관련
	private bool collectRewardReceived;				// 전체 수령 시 응답 여부
	/// <summary>
	/// Record index the collect-all coroutine is waiting on; OnCollect_Reward marks this record on
	/// success.
	/// </summary>
	private int collectAllIndex;
	
	private bool isRewardCallbackReceived;		// 콜백 수신 여부
	private eNETCODE rewardNetCode;					// 콜백 결과
	private PVPItem collectItem;					// 선택된 아이템

	#region CALLBACK_DELEGATE | LIST_VIEW_INIT
	/// <summary>
	/// realIndex is made non-negative with Mathf.Abs, so -3 reads entry 3. Indices past the list
	/// return early and leave the row unchanged. The shown rank is the index plus one.
	/// </summary>
	public void OnInitializeItem_LEADERBOARD( GameObject go, int wrapIndex, int realIndex)
	{
		List<UserInfo> visitList = ZCV.m.pvpDataManager.GetLeaderboard();
		
		int visitCount = visitList.Count;		// neighbor list count
		int buildRealIndex = Mathf.Abs(realIndex);
		
		if( buildRealIndex >= visitCount )
		{
			return;
		}
		
		PVPItem pvpItem = go.GetComponent<PVPItem>();
		pvpItem.SetLeaderboardItem(visitList[buildRealIndex], buildRealIndex);
		pvpItem.SetSortNumber(buildRealIndex+1);
	}
	
	public void OnInitializeItem_FRIENDS( GameObject go, int wrapIndex, int realIndex)
	{
		List<UserInfo> visitList = ZCV.m.flc.GetMyFriendList();

		int visitCount = visitList.Count;		// neighbor list count
		int buildRealIndex = Mathf.Abs(realIndex);
		
		if( buildRealIndex >= visitCount )
		{
			return;
		}
		
		PVPItem pvpItem = go.GetComponent<PVPItem>();
		pvpItem.SetFriendsItem(visitList[buildRealIndex], buildRealIndex);
		pvpItem.SetSortNumber(buildRealIndex+1);
	}

	public void OnInitializeItem_REPORT( GameObject go, int wrapIndex, int realIndex)
	{
		List<FightRecord> newList = ZCV.m.pvpDataManager.GetDefenseRecord();
		int count = newList.Count;
		int buildRealIndex = Mathf.Abs(realIndex);
		if( buildRealIndex >= count )
		{
			return;
		}
		
		PVPItem report = go.GetComponent<PVPItem>();
		report.SetReportItem(newList[buildRealIndex], buildRealIndex);
	}
	#endregion CALLBACK_DELEGATE | LIST_VIEW_INIT
	
	#region COLLECT_ALL
	/// <summary>
	/// The loading overlay added here is removed at the end of StartCollect.
	/// </summary>
	public void CollectReportItem()
	{
		MSing.m.popupManager.AddLoading();
		StartCoroutine(StartCollect());
	}
	
	// COLLECT_ALL 중 각 아이템 보상 응답.
	private void OnCollect_Reward(eNETCODE netCode)
	{
		// Success marks the awaited record as collected and adds one PVP defense achievement.
		// collectRewardReceived is set either way, so StartCollect also moves on after a failure.
		Debug.Log( "OnComplete_Reward: " + netCode );
		if( netCode == eNETCODE.SUCCESS )
		{
			ZCV.m.pvpDataManager.SetDefenseGotPrizeAt( collectAllIndex, true );
			ZCV.m.questManager.AddAchieve( eQUEST.PVP_DEFENSE, 1, 0, 0);
		}
		rewardNetCode = netCode;
		collectRewardReceived = true;
	}
	#endregion COLLECT_ALL
	
	/// <summary>
	/// The report initializer is set first, then the chosen Reload method installs its own; any
	/// value other than LEADERBOARD or FRIENDS shows reports.
	/// </summary>
	public void SetList(PVPLayer.eTOPBUTTON clickedButton)
	{
		currentList = clickedButton;
		wrapContent.onInitializeItem = OnInitializeItem_REPORT;
		
		if(uiScrollView == null)
		{
			uiScrollView = this.GetComponentInChildren<UIScrollView>();
		}

		realmGauge.Initialize(ZCV.m.pvpDataManager.GetRealmGauge(), ZCV.m.pvpDataManager.GetMaxFightCount());
		
		UpdateRealmInfo();
		switch(currentList)
		{
			case PVPLayer.eTOPBUTTON.LEADERBOARD:
				ReloadLeaderBoard();
				break;
			case PVPLayer.eTOPBUTTON.FRIENDS:
				ReloadFriends();
				break;
			default:
				ReloadReport();
				break;
		}
	}

	/// <summary>
	/// The shown grade is 9 minus grade, with 0 shown as "S": grade 6 shows "3" and grade 9 shows
	/// "S", while the icon uses the raw grade, as in "Realm_6". Remaining attacks are the maximum
	/// fight count minus wins and losses: 10 with 3 wins and 2 losses leaves 5.
	/// </summary>
	public void UpdateRealmInfo() {
		PvpData pvpData = ZCV.m.pvpDataManager.GetMyPvPData();
		StringBuilder tBuilder = new StringBuilder();
		tBuilder.Length = 0;
		
		#region GRADE setting
		tBuilder.Length = 0;
		tBuilder.AppendFormat(Localization.Get("PVP_MY_REALM"),pvpData.grade);

		// 랭크 정보
		int gradeViewValue = 9-pvpData.grade;
		string imageGrade = gradeViewValue.ToString();
		if(gradeViewValue == 0) {
			imageGrade = "S";
		}
		sprite_RealmIcon.spriteName = "Realm_"+pvpData.grade;
		lblMyRealm.text = string.Format(Localization.Get("PVP_MY_REALM"), imageGrade);

		// 최근 공격 전적
		lblRecent.text = ZCV.m.pvpDataManager.GetAttackRecordStr();

		int wholeAttackCount = ZCV.m.pvpDataManager.GetMaxFightCount();				// 전체 공격 회수.

		int attackedTotalCount = pvpData.win + pvpData.lost;				// 총 공격한 횟수.
		int leftAttackedCount = wholeAttackCount - attackedTotalCount;		// 남은 공격 횟수.
		
		float fillRatio = ((float)pvpData.win / (float)wholeAttackCount);
		
		// 총 전적.
		tBuilder.Length = 0;
		tBuilder.AppendFormat(Localization.Get("PVP_RECORD"),pvpData.win,pvpData.lost,wholeAttackCount);
		lblRecord.text = tBuilder.ToString();

		// 남은 공격 횟수.
		tBuilder.Length = 0;
		tBuilder.AppendFormat(Localization.Get("PVP_REMAIN"),leftAttackedCount);
		lblRemain.text = tBuilder.ToString();
		
		realmGauge.SetGauge(pvpData.win, ZCV.m.pvpDataManager.GetRealmGaugeType(pvpData.win));
		#endregion GRADE setting
	}
	
	void RemoveAll()
	{
		for(int i=0 ; i<itemList.Count ; i++)
		{
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
	}
	
	/// <summary>
	/// The wrap content gets the full count, but at most MAX_LIST_ITEM (10) rows are built, each at
	/// itemSize * i along the scroll axis and filled through the initializer. Every button in a row
	/// reports to OnButtonClick_Item. ReloadFriends and ReloadLeaderBoard follow the same steps
	/// with their own data.
	/// </summary>
	public void ReloadReport()
	{
		wrapContent.onInitializeItem = OnInitializeItem_REPORT;
		RemoveAll();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_HERO, typeof(GameObject));
		
		List<FightRecord> newList = ZCV.m.pvpDataManager.GetDefenseRecord();
		int count = newList.Count;			// 전체 item 수.
		wrapContent.SetTotalItemCount(count);
		
		// 최초 item 수 제한
		int maxMakeIndex = count < MAX_LIST_ITEM ? count : MAX_LIST_ITEM;

		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		for(int i=0 ; i<maxMakeIndex ; i++)
		{
			GameObject oneBuildItem = NGUITools.AddChild(wrapContent.gameObject, prefab);
			oneBuildItem.gameObject.SetActive(true);
			if(isHorizontal)
				oneBuildItem.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
			else
				oneBuildItem.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);
			OnInitializeItem_REPORT(oneBuildItem, -1, i);
			
			UIButton[] btnList = oneBuildItem.GetComponentsInChildren<UIButton>();
			if(btnList != null)
			{
				for(int btnIndex=0;btnIndex<btnList.Length;btnIndex++)
				{
					UIEventListener.Get (btnList[btnIndex].gameObject).onClick += OnButtonClick_Item;
				}
			}
			
			itemList.Add(oneBuildItem.GetComponent<PVPItem>());
		}
		
		GridRepositon();
	}

	
	public void ReloadFriends()
	{
		wrapContent.onInitializeItem = OnInitializeItem_FRIENDS;
		RemoveAll();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_HERO, typeof(GameObject));
		
		List<UserInfo> newList = ZCV.m.flc.GetMyFriendList();
		int count = newList.Count;			// 전체 item 수.
		wrapContent.SetTotalItemCount(count);
		
		// 최초 item 수 제한
		int maxMakeIndex = count < MAX_LIST_ITEM ? count : MAX_LIST_ITEM;

		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		for(int i=0 ; i<maxMakeIndex ; i++)
		{
			GameObject oneBuildItem = NGUITools.AddChild(wrapContent.gameObject, prefab);
			oneBuildItem.gameObject.SetActive(true);
			if(isHorizontal)
				oneBuildItem.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
			else
				oneBuildItem.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);
			OnInitializeItem_FRIENDS(oneBuildItem, -1, i);
			
			UIButton[] btnList = oneBuildItem.GetComponentsInChildren<UIButton>();
			if(btnList != null)
			{
				for(int btnIndex=0;btnIndex<btnList.Length;btnIndex++)
				{
					UIEventListener.Get (btnList[btnIndex].gameObject).onClick += OnButtonClick_Item;
				}
			}
			
			itemList.Add(oneBuildItem.GetComponent<PVPItem>());
		}
		
		GridRepositon();
	}

	public void ReloadLeaderBoard()
	{
		wrapContent.onInitializeItem = OnInitializeItem_LEADERBOARD;
		RemoveAll();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_HERO, typeof(GameObject));
		
		List<UserInfo> newList = ZCV.m.pvpDataManager.GetLeaderboard();
		int count = newList.Count;			// 전체 item 수.
		wrapContent.SetTotalItemCount(count);
		
		// 최초 item 수 제한
		int maxMakeIndex = count < MAX_LIST_ITEM ? count : MAX_LIST_ITEM;

		bool isHorizontal = (uiScrollView.movement == UIScrollView.Movement.Horizontal);
		for(int i=0 ; i<maxMakeIndex ; i++)
		{
			GameObject oneBuildItem = NGUITools.AddChild(wrapContent.gameObject, prefab);
			oneBuildItem.gameObject.SetActive(true);
			if(isHorizontal)
				oneBuildItem.transform.localPosition = new Vector3(wrapContent.itemSize * i, 0, 0);
			else
				oneBuildItem.transform.localPosition = new Vector3(0, wrapContent.itemSize * i, 0);
			OnInitializeItem_LEADERBOARD(oneBuildItem, -1, i);
			
			UIButton[] btnList = oneBuildItem.GetComponentsInChildren<UIButton>();
			if(btnList != null)
			{
				for(int btnIndex=0;btnIndex<btnList.Length;btnIndex++)
				{
					UIEventListener.Get (btnList[btnIndex].gameObject).onClick += OnButtonClick_Item;
				}
			}
			
			itemList.Add(oneBuildItem.GetComponent<PVPItem>());
		}
		
		GridRepositon();
	}

	/// <summary>
	/// Arranges the rows for the scroll direction, then returns the scroll view to its start; run
	/// it after the rows exist.
	/// </summary>
	public void GridRepositon()
	{
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();
	}
	
	/// <summary>
	/// For each won record whose prize is not taken, sets collectAllIndex, requests the reward and
	/// waits frame by frame until OnCollect_Reward sets the flag, so only one request is
	/// outstanding at a time. Data is saved only if at least one request was sent. The list is
	/// rebuilt and loading removed in every case.
	/// </summary>
	IEnumerator StartCollect()
	{
		// 순서대로 보상 요청.
		collectRewardReceived = false;
		List<FightRecord> recordList = ZCV.m.pvpDataManager.GetDefenseRecord();
		bool isCollected = false;
		for(int i=0; i<recordList.Count ; i++)
		{
			if(recordList[i].isWin == true)
			{
				if(recordList[i].gotPrize == false)
				{
					isCollected = true;
					collectAllIndex = i;
					collectRewardReceived = false;
					ZCV.m.rewardManager.Reward( ZCV.m.pvpDataManager.GetDefenseReward(), Localization.Get( "DEFENSE_REWARD_GIVEN" ), null, OnCollect_Reward );
					
					while(collectRewardReceived == false)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}
		if(isCollected == true)
		{
			ZCV.m.pvpDataManager.SaveData_DefenseRecord();
			ZCV.m.questManager.SaveData();
		}
		ReloadReport();
		
		MSing.m.popupManager.RemoveLoading();
	}
	
	/// <summary>
	/// Button_View fetches the visit data of the row's user. Button_Collect, for an unclaimed
	/// prize, shows loading, marks the prize taken before the request, adds the achievement and
	/// sends the reward with save data holding the defense record and both quest states.
	/// </summary>
	private void OnButtonClick_Item( GameObject senderObject )
	{ 
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.LogWarning( senderObject.name );
		if( senderObject.name.CompareTo("Button_View") == 0)
		{
			PVPItem item = senderObject.GetComponentInParent<PVPItem>();	// UIButton_View
			ZCV.m.flc.GetVisitData(item.myUserInfo.uid, OnComplete_GetVisitData);
		}
		else if( senderObject.name.CompareTo("Button_Collect") == 0)
		{
			collectItem = senderObject.GetComponentInParent<PVPItem>();
			if( ZCV.m.pvpDataManager.IsDefenseGotPrizeAt(collectItem.index) == false)
			{
				MSing.m.popupManager.AddLoading();
				
				// 보상 요청.
				ZCV.m.pvpDataManager.SetDefenseGotPrizeAt(collectItem.index, true);
				Dictionary<string, string> saveData = ZCV.m.pvpDataManager.GetSaveData_DefenseRecord();
				ZCV.m.questManager.AddAchieve( eQUEST.PVP_DEFENSE, 1, 0, 0);
				saveData.Add(PrefString.QUEST_DAILY_DATA, ZCV.m.questManager.dailyController.ToString());
				saveData.Add(PrefString.QUEST_DATA, ZCV.m.questManager.questController.ToString());
				ZCV.m.rewardManager.Reward(ZCV.m.pvpDataManager.GetDefenseReward(), Localization.Get("DEFENSE_REWARD_GIVEN"), saveData, OnComplete_Reward);
			}
		}
	}

	/// <summary>
	/// If visit data is present, stores it, turns on PVP and view mode, hides the current top layer
	/// and pushes BATTLE_READY with that layer passed in; otherwise shows an error toast.
	/// </summary>
	private void OnComplete_GetVisitData()
	{
		if(ZCV.m.flc.HasVisitData())
		{
			MSing.m.friendData = ZCV.m.flc.GetVisitData();
			MSing.m.isPVPMode = true;
			MSing.m.isViewMode = true;
			MSing.m.popupManager.SetLoadingEnable(true);

			MSing.m.layerController.GetTopLayer().gameObject.SetActive(false);
			MSing.m.layerController.PushLayer(eLAYER.BATTLE_READY, MSing.m.layerController.GetTopLayer(), false, true );
		}
		else
		{
			MSing.m.popup_Toast.SetToast(Localization.Get("VISIT_DATA_ERROR"));
		}
	}
	
	// 개별 아이템 보상 응답.
	private void OnComplete_Reward( eNETCODE netCode )
	{
		// Only records the result here; Update applies it through OnComplete_RewardFinal.
		Debug.Log( "OnComplete_Reward: " + netCode );
		rewardNetCode = netCode;
		isRewardCallbackReceived = true;
	}
	
	/// <summary>
	/// On failure, clears the prize mark set before the request and re-enables the button. The
	/// loading overlay added by the click is removed in either case.
	/// </summary>
	private void OnComplete_RewardFinal( eNETCODE netCode )
	{
		if( netCode == eNETCODE.SUCCESS )
		{
			collectItem.SetCollectable(false);
			MSing.m.popup_Toast.SetToast(Localization.Get("DEFENSE_REWARD_GIVEN"));
			
		}
		else
		{
			ZCV.m.pvpDataManager.SetDefenseGotPrizeAt(collectItem.index, false);
			collectItem.SetCollectable(true);
			MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
		}
		
		MSing.m.popupManager.RemoveLoading();
	}
	
	private void Update()
	{
		// The flag and the code are reset after handling, so each reward result is applied once.
		if( isRewardCallbackReceived == true )
		{
			OnComplete_RewardFinal( rewardNetCode );
			isRewardCallbackReceived = false;
			rewardNetCode = eNETCODE.NONE;
		}
	}
}

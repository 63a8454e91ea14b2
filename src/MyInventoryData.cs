/*
 * Keeps the player's items as slots grouped by item type, and loads and saves them as JSON through
 * the base data controller. Each eITEM maps to a list of InventoryData slots. ITEM_MAX_COUNT gives
 * that type's stack size, where 0 means one slot per subType whose count just grows. AddItem and
 * SubtractItem hand off to each other by the sign of the count, and they rewrite slot counts in
 * place through the shared references returned by GetItemSubList. OnGetValueComplete either seeds
 * the inventory from first-time data and saves it, or rebuilds it from the stored string with
 * Parse, which replays each saved slot through AddItem; ToJson writes the same format back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyInventoryData : MyDataController<InventoryData> {

	/// <summary>
	/// Stack size per item type, indexed by (int)eITEM. A value of 0 selects the single-slot path
	/// in AddItem and SubtractItem. Any other value is how many units fit in one slot before
	/// another slot of the same subType is opened.
	/// </summary>
	static int[] ITEM_MAX_COUNT = { 0, 10, 10, 1, 30, 1, 0, 0, 0, 0, 0};
	/// <summary>
	/// Slots grouped by type. A type key is created on the first AddItem for it, and the stacked
	/// subtract path removes it once the list is empty. Several slots in one list may share a
	/// subType.
	/// </summary>
	Dictionary<eITEM, List<InventoryData>> myItemDataDict = new Dictionary<eITEM, List<InventoryData>>();

	/// <summary>
	/// Counts slots, not units: with maxSlotCount 100 and 100 slots in total this is false even
	/// when every slot is only partly full.
	/// </summary>
	public bool CanAddItem() {
		return (GetCount() < maxSlotCount);
	}

	/// <summary>
	/// Number of slot entries summed over every type, which is the figure CanAddItem compares
	/// against maxSlotCount.
	/// </summary>
	public override int GetCount() {
		int count = 0;
		foreach(var item in myItemDataDict) {
			count += item.Value.Count;
		}
		return count;
	}

	public int GetItemTypeCount(eITEM itemType) {
		if(myItemDataDict.ContainsKey(itemType)) {
			return myItemDataDict[itemType].Count;
		}
		return 0;
	}

	/// <summary>
	/// Returns the stored list itself when the type exists, so changing it changes the inventory.
	/// Otherwise it returns a fresh empty list that is not stored.
	/// </summary>
	public List<InventoryData> GetItemTypeList(eITEM itemType) {
		List<InventoryData> returnList = new List<InventoryData>();
		if(myItemDataDict.ContainsKey(itemType)) {
			returnList = myItemDataDict[itemType];
		}
		return returnList;
	}

	/// <summary>
	/// The returned list is new, but its elements are the stored slot objects. AddItem and
	/// SubtractItem change counts through it, while removals have to go through the type list.
	/// </summary>
	public List<InventoryData> GetItemSubList(eITEM itemType, int subType) {
		
		List<InventoryData> resultList = new List<InventoryData>();
		if(myItemDataDict.ContainsKey(itemType)) {
			List<InventoryData> ownItemList = myItemDataDict[itemType];
			for(int i = 0 ; i < ownItemList.Count ; i++) {
				if(ownItemList[i].itemType == itemType && ownItemList[i].subType == subType) {
					resultList.Add(ownItemList[i]);
				}
			}
		}
		return resultList;
	}

	/// <summary>
	/// Number of weaponry ADDON slots, not the units held in them.
	/// </summary>
	public int GetItemWeaponaryCount() {
		List<InventoryData> resultList = GetItemWeaponaryList();
		return resultList.Count;
	}

	/// <summary>
	/// ADDON slots whose subType, read as eADDON, passes AddonInfo.IsWeaponary. GetItemArmorList
	/// takes the opposite test, so together the two lists cover every ADDON slot.
	/// </summary>
	public List<InventoryData> GetItemWeaponaryList() {
		eITEM itemType = eITEM.ADDON;

		List<InventoryData> resultList = new List<InventoryData>();
		if(myItemDataDict.ContainsKey(itemType)) {
			List<InventoryData> ownItemList = myItemDataDict[itemType];
			for(int i = 0 ; i < ownItemList.Count ; i++) {
				if(ownItemList[i].itemType == itemType && AddonInfo.IsWeaponary((eADDON)ownItemList[i].subType)) {
					resultList.Add(ownItemList[i]);
				}
			}
		}
		return resultList;
	}

	public int GetItemArmorCount() {
		List<InventoryData> resultList = GetItemArmorList();
		return resultList.Count;
	}

	public List<InventoryData> GetItemArmorList() {
		eITEM itemType = eITEM.ADDON;

		List<InventoryData> resultList = new List<InventoryData>();
		if(myItemDataDict.ContainsKey(itemType)) {
			List<InventoryData> ownItemList = myItemDataDict[itemType];
			for(int i = 0 ; i < ownItemList.Count ; i++) {
				if(ownItemList[i].itemType == itemType && !AddonInfo.IsWeaponary((eADDON)ownItemList[i].subType)) {
					resultList.Add(ownItemList[i]);
				}
			}
		}
		return resultList;
	}

	/// <summary>
	/// Total units of one subType across all its slots, e.g. slots of 10, 10 and 3 give 23.
	/// </summary>
	public int GetItemOwnCount(eITEM itemType, int subType) {
		int count = 0;
		List<InventoryData> ownItemList = GetItemSubList(itemType, subType);
		for(int i = 0 ; i < ownItemList.Count ; i++) {
			count += ownItemList[i].count;
		}
		return count;
	}

	/// <summary>
	/// 특급 라이센스를 소유중인지 여부 반환
	/// </summary>
	/// <returns><c>true</c>, if express license owned was checked, <c>false</c> otherwise.</returns>
	public bool CheckExpressLicense() {
		// Scans every LICENSE slot and reports true if any subType is express per
		// DataInfo.IsExpress; with no licenses owned it stays false.
		bool isExpress = false;
		List<InventoryData> invenList = GetItemTypeList(eITEM.LICENSE);
		for(int i = 0 ; i < invenList.Count ; i++) {
			if(DataInfo.IsExpress((eLICENSE)invenList[i].subType)) {
				isExpress = true;
			}
		}
		return isExpress;
	}

	/// <summary>
	/// 스쿼드(혹은 레벨) 준비를 위해 사용
	/// </summary>
	public Dictionary<int, eLICENSE> FindLicense(int level, eSQUADTYPE squadType = eSQUADTYPE.MAX) {
		// Keys are positions in the LICENSE slot list, not license ids, so two slots holding the
		// same license appear under two keys, in list order.
		Dictionary<int, eLICENSE> dict = new Dictionary<int, eLICENSE>();

		LicenseParser parser = ZCV.m.xmlManager.GetLicenseParser();
		List<InventoryData> invenList = GetItemTypeList(eITEM.LICENSE);
		for(int i = 0 ; i < invenList.Count ; i++) {
			eLICENSE license = (eLICENSE)invenList[i].subType;
			// express 라이센스의 상한치는 성수기에 의해 보완된다.
			if(DataInfo.IsExpress(license) && squadType != eSQUADTYPE.MAX) {
				// Express licenses take this path only when a squad type is given. tier is the
				// squad's highest tier above the base tier from SQUAD_TYPE_INFO, clamped at 0, and
				// expressMinLevel = tier * 10 + 1, so tier 2 gives 21. The license is kept when
				// that exceeds its GetMinLevel value and level is at most that value, e.g.
				// GetMinLevel 15 with level 12.
				int tier = (int)ZCV.m.gameData.GetHighTier(squadType) - (int)DataInfo.SQUAD_TYPE_INFO[(int)squadType][0];
				// 최소치 넘어가면 최소값으로 변경
				if(tier < 0) {
					tier = 0;
				}

				int expressMinLevel = tier * 10 + 1;
				// express 라이센스 최상치
				int licenseMaxLevel = parser.GetMinLevel(license);
				if(expressMinLevel > licenseMaxLevel && (level <= licenseMaxLevel)) {
					dict.Add(i, license);
				}
			}
			// express 이외는 
			else {
				// Non-express licenses, and express ones when squadType is MAX, match levels in
				// the inclusive window from GetMinLevel to GetMinLevel + 10, e.g. a minimum of 11
				// accepts 11 through 21.
				if(level >= parser.GetMinLevel(license) && (level <= parser.GetMinLevel(license) + 10)) {
					dict.Add(i, license);	
				}
			}
		}
		return dict;
	}

	/// <summary>
	/// Works on negative counts. A positive count is passed to AddItem and zero returns false.
	/// Nothing changes and false is returned when the type or subType is not owned or the request
	/// exceeds the units owned.
	/// </summary>
	bool SubtractItem(eITEM itemType, int subType, int count) {
		ZDebug.Assert((int)itemType >= 0 && (int)itemType < (int)eITEM.MAX);

		/////////////////////////////////////////////////
		// 아이템 추가
		/////////////////////////////////////////////////
		if(count > 0) {
			return AddItem(itemType, subType, count);
		}

		/////////////////////////////////////////////////
		// 아이템는 0처리할 필요없음
		/////////////////////////////////////////////////
		if(count == 0) {
			return false;
		}

		/////////////////////////////////////////////////
		// 차감------------------------
		/////////////////////////////////////////////////

		if(!myItemDataDict.ContainsKey(itemType)) {
			return false;
		}
		List<InventoryData> invenList = myItemDataDict[itemType];
		// existDataList holds the same slot objects as invenList for this subType. ownCount is
		// taken here, before any slot is removed.
		List<InventoryData> existDataList = GetItemSubList(itemType, subType);

		// 아이템의 보유량 체크
		int ownCount = GetItemOwnCount(itemType, subType);


		// 보유하지 않은 아이템 || 보유 수량보다 더 큰 값을 차감하라는 요청이면... 아이템 차감 취소
		if(existDataList.Count == 0 || ownCount < System.Math.Abs(count)) {
			return false;
		}

		// 아이템이 1개로 지정되어 있는 경우 
		if(ITEM_MAX_COUNT[(int)itemType] == 0) {
			// Single-slot types: the one slot takes the negative count directly and is removed
			// from the list when it reaches zero.
			ZDebug.Assert(existDataList.Count == 1, "existDataList.Count != 1: " + existDataList.Count);
			existDataList[0].count += count;
			if(existDataList[0].count == 0) {
				invenList.Remove(existDataList[0]);
			}
			return true;
		}

		/////////////////////////////////////////////////
		// 차감규모가 하나 슬롯보다 큰 경우 일정 단위로 삭제해 준다.
		/////////////////////////////////////////////////
		if(System.Math.Abs(count) > ITEM_MAX_COUNT[(int)itemType]) {
			// 스택보다 큰 값 일 수 있음...
			int deleteMaxItemStackCount = System.Math.Abs(count) / ITEM_MAX_COUNT[(int)itemType];

			// 삭제가 필요한 스택 수가 보유 중인 스택보다 많이 요구하면, 차감 취소
			if(deleteMaxItemStackCount > existDataList.Count) {
				return false;
			}

			// Whole stacks are dropped first: |count| / stack size full slots, e.g. 100 with a
			// stack of 10 removes 10 slots. The request is refused when fewer slots exist than
			// that. Only slots holding exactly a full stack are picked, scanning invenList from
			// the front.
			int removedStackCount = 0;
			List<InventoryData> removeItemList = new List<InventoryData>();
			for(int i = 0 ; i < invenList.Count ; i++) {
				if(invenList[i].itemType == itemType && invenList[i].subType == subType
				   && invenList[i].count == ITEM_MAX_COUNT[(int)itemType]) {
					removeItemList.Add(invenList[i]);
					removedStackCount++;

					if(removedStackCount == deleteMaxItemStackCount) {
						break;
					}
				}
			}

			// 한 슬롯 이상 차감이 필요한 경우, 해당 개수만큼 일차적으로 자른다.
			for(int i = 0 ; i < removeItemList.Count ; i++) {
				invenList.Remove(removeItemList[i]);
			}
			// The C# remainder keeps the sign, so -100 with a stack of 10 leaves 0 and returns,
			// while -25 leaves -5 for the logic below. existDataList is rebuilt because the
			// removed slots were still in it.
			count %= ITEM_MAX_COUNT[(int)itemType];
			if(count == 0) {
				return true;
			}
			existDataList = GetItemSubList(itemType, subType);
		}

		/////////////////////////////////////////////////
		// 와리가리 타는 두 슬롯 사이의 확인 후 차감
		/////////////////////////////////////////////////
		

		int resultCount = ownCount % ITEM_MAX_COUNT[(int)itemType];
		// 마지막 슬롯이 꽉차 있는 상황
		if(resultCount == 0) {
			// Removing full stacks does not change ownCount modulo the stack size, so the
			// remainder still describes the current slots. At 0 the slots are taken as full and
			// the last one absorbs the rest, e.g. two slots of 10 minus 3 leave 10 and 7.
			int index = existDataList.Count - 1;
			existDataList[index].count += count;
			if(existDataList[index].count == 0) {
				invenList.Remove(existDataList[index]);
			}
		}
		else {
			// Units are taken from the last slot backwards. A slot smaller than what is left is
			// emptied and removed, then the next one takes the rest, e.g. slots of 10 and 3 minus
			// 5 become a single slot of 8.
			for(int i = existDataList.Count - 1 ; i >= 0 ; i--) {
				if(existDataList[i].itemType == itemType && existDataList[i].subType == subType
				   && existDataList[i].count <= ITEM_MAX_COUNT[(int)itemType])
				{
					// 현재 슬롯만큼 먼저 제거하고, 다음 슬롯에서 제거한다.
					if(System.Math.Abs(count) > existDataList[i].count) {
						int removeCount = existDataList[i].count;
						existDataList[i].count -= removeCount;
						count += removeCount;

						if(existDataList[i].count == 0) {
							invenList.Remove(existDataList[i]);
						}
					}
					// 현재 슬롯의 수량에서 제거
					else {
						existDataList[i].count += count;
						if(existDataList[i].count == 0) {
							invenList.Remove(existDataList[i]);
						}
						break;
					}
				}
			}
		}

		// Drops the type key once no slots of any subType remain, so GetItemTypeCount returns 0
		// and ToJson leaves the type out.
		if(invenList.Count == 0) {
			myItemDataDict.Remove(itemType);
		}
		return true;
	}

	/// <summary>
	/// Only the fields are read; the passed object is not stored, since AddItem builds its own slot
	/// objects.
	/// </summary>
	public bool AddItem(InventoryData inventoryData) {
		return AddItem(inventoryData.itemType, inventoryData.subType, inventoryData.count);
	}

	/// <summary>
	/// Negative counts go to SubtractItem. ignoreCount skips the slot-cap check, which Parse uses
	/// so saved slots are not refused by the cap.
	/// </summary>
	public bool AddItem(eITEM itemType, int subType, int count, bool ignoreCount = false) {
		ZDebug.Assert((int)itemType >= 0 && (int)itemType < (int)eITEM.MAX);

		/////////////////////////////////////////////////
		// 차감
		/////////////////////////////////////////////////
		if(count < 0) {
			return SubtractItem(itemType, subType, count);
		}

		/////////////////////////////////////////////////
		// 아이템는 0처리할 필요없음
		// 슬롯이 비어있는 상황이 아니라면
		/////////////////////////////////////////////////
		if(count == 0 || (!CanAddItem() && !ignoreCount)) {
			// Capacity is checked once, before any slot is created, so a single call that splits
			// into several stacks can add more than one slot while only one is free.
			return false;
		}

		/////////////////////////////////////////////////
		// 추가------------------------
		/////////////////////////////////////////////////
		if(!myItemDataDict.ContainsKey(itemType)) {
			myItemDataDict.Add(itemType, new List<InventoryData>());
		}
		List<InventoryData> invenList = myItemDataDict[itemType];
		// newData also serves as the running remainder in the stacked path, and it may itself be
		// appended as the final slot.
		InventoryData newData = new InventoryData(itemType, subType, count);
		List<InventoryData> existDataList;


		/////////////////////////////////////////////////
		// 아이템의 단일 슬롯 처리 된 녀석들
		/////////////////////////////////////////////////
		if(ITEM_MAX_COUNT[(int)itemType] == 0) {
			// 데이타 중 중복되는 데이터가 있는지 찾는다.
			existDataList = GetItemSubList(itemType, subType);
			// 기존에 보유중인 주계가 없다.
			if(existDataList.Count == 0) {
				invenList.Add(newData);
			}
			// 기존에 보유하고 있는 주계
			else {
				ZDebug.Assert(existDataList.Count == 1, "existDataList.Count != 1: " + existDataList.Count);
				// 하나의 주계에 대한 정보만 저장 가능하기 때문에 개수만 더해준다.
				existDataList[0].count += count;
			}
			return true;
		}

		/////////////////////////////////////////////////
		// 슬롯 하나 이상의 무언가를 넣는 경우 이렇게 쪼개야만 한다.
		/////////////////////////////////////////////////
		if(newData.count > ITEM_MAX_COUNT[(int)itemType]) {
			// Counts above one stack are first cut into full slots, inserted in front of the first
			// partial slot of this subType when there is one, so that partial slot stays after
			// them. For example, an existing slot of 3 plus 25 with a stack of 10 becomes 10, 10,
			// 3, with 5 left to merge below. A count equal to the stack size skips this step.
			int partialIndex = invenList.FindIndex(d => d.subType == subType && d.count < ITEM_MAX_COUNT[(int)itemType]);
			while(newData.count >= ITEM_MAX_COUNT[(int)itemType]) {
				InventoryData insertData = new InventoryData(newData.itemType, newData.subType, ITEM_MAX_COUNT[(int)itemType]);
				if(partialIndex >= 0) {
					invenList.Insert(partialIndex, insertData);
					partialIndex++;
				}
				else {
					invenList.Add(insertData);
				}
				newData.count -= ITEM_MAX_COUNT[(int)itemType];
			}
			ZDebug.Assert(newData.count < ITEM_MAX_COUNT[(int)itemType], "newData.count < ITEM_MAX_COUNT[(int)itemType]");
			if(newData.count == 0) {
				return true;
			}
		}

		/////////////////////////////////////////////////
		// 기존에 아이템 슬롯이 있다.
		/////////////////////////////////////////////////
		existDataList = GetItemSubList(itemType, subType);
		// 아이템의 보유량 체크
		int ownCount = GetItemOwnCount(itemType, subType);

		// A remainder of 0 means the slots of this subType are full or none exist, so what is left
		// opens a new slot. After the split above, 23 owned gives 3, so the 5 left go into the
		// partial slot and make 8.
		int resultCount = ownCount % ITEM_MAX_COUNT[(int)itemType];
		// 아이템의 추가에 의해 새로운 슬롯이 필요한 상황
		if(resultCount == 0) {
			invenList.Add(newData);	
		}
		// 마지막에 남은 슬롯과 추가된 수량의 합에 따라 슬롯 수 유동적인 경계 상황이기 때문에 마지막 슬롯 크기를 확인해야 한다.
		else {
			ZDebug.Assert(existDataList.Count > 0, "existDataList.Count > 0");

			bool isAdded = false;
			// 마지막 슬롯 또는 쪼개진 슬롯을 확인하여 처리한다.
			for(int i = 0 ; i < existDataList.Count ; i++) {
				
				// 기존에 보유하고 있지만 슬롯이 안 찬 슬롯을 찾아서 채워준다.
				if(existDataList[i].count < ITEM_MAX_COUNT[(int)itemType]) {					
					// The first non-full slot in list order is filled. If it overflows, it is
					// topped up to the stack size and the excess becomes a new slot at the end,
					// e.g. a slot of 3 plus exactly 10 becomes 10 and a new slot of 3.
					int needCount = existDataList[i].count + newData.count;
					
					// 아이템의 수량이 슬롯을 꽉 채우지 않을 경우 차감
					if(needCount < ITEM_MAX_COUNT[(int)itemType]) {
						existDataList[i].count += newData.count;
					}
					// 슬롯이 꽉 찬 경우 남은 수량 계산
					else {
						// 기존의 슬롯 수량을 10개를 넘는 순간
						newData.count -= ITEM_MAX_COUNT[(int)itemType] - existDataList[i].count;
						existDataList[i].count = ITEM_MAX_COUNT[(int)itemType];
						if(newData.count > 0) {
							invenList.Add(newData);
						}
					}

					isAdded = true;
					break;
				}
			}
			ZDebug.Assert(isAdded, "couldn't added");
		}
		return true;
	}

	/// <summary>
	/// The index-based base operations are blocked here; they only assert and return false or null,
	/// because slots live in myItemDataDict. RemoveAt and GetData below behave the same way.
	/// </summary>
	public override bool Add(InventoryData newData) {
		ZDebug.Assert(false, "does not use here");
		return false;
	}

	public override bool RemoveAt(int index) {
		ZDebug.Assert(false, "does not use here");
		return false;
	}

	public override InventoryData GetData(int index) {
		ZDebug.Assert(false, "does not use here");
		return null;
	}


	/////////////////////////////////////////////////
	/// TDD
	/////////////////////////////////////////////////
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void TDD() {
		// The Conditional attribute removes calls to this method from builds without UNITY_EDITOR.
		string str = string.Empty;
		
		// The real dictionary is set aside and the checks run on an empty one; it is put back at
		// the end so the scripted adds and subtracts leave the live inventory as it was.
		Dictionary<eITEM, List<InventoryData>> dict = myItemDataDict;
		myItemDataDict = null;
		myItemDataDict = new Dictionary<eITEM, List<InventoryData>>();

		int ownCount = 0;
		List<InventoryData> ownItemList = null;
		/////////////////////////////////////////////////
		// 줍줍 수량으로만 추가
		/////////////////////////////////////////////////
		Debug.Log(AddItem(eITEM.GENERAL, 0, 100));
		// Adds 100, 10 and 1 units, then subtracts 100 to go through whole-stack removal, checking
		// totals after each step. AddItem still checks CanAddItem, so maxSlotCount must already be
		// set.
		ownCount = GetItemOwnCount(eITEM.GENERAL, 0);
		ZDebug.Assert(ownCount == 100);

		Debug.Log(AddItem(eITEM.GENERAL, 0, 10));
		ownCount = GetItemOwnCount(eITEM.GENERAL, 0);
		ZDebug.Assert(ownCount == 110);

		Debug.Log(AddItem(eITEM.GENERAL, 0, 1));
		ownCount = GetItemOwnCount(eITEM.GENERAL, 0);
		ZDebug.Assert(ownCount == 111);
			
		/////////////////////////////////////////////////
		// 차감 수량
		/////////////////////////////////////////////////
		Debug.Log(AddItem(eITEM.GENERAL, 0, -100));
		ownCount = GetItemOwnCount(eITEM.GENERAL, 0);
		ZDebug.Assert(ownCount == 11);

		// 보유 수량보다 많은 수량을 차감하라는 요청이 들어왔을 때
		ZDebug.Assert(!AddItem(eITEM.GENERAL, 0, -100));

		// 보유 수량과 동일한 수량으로 차감되는 경우
		Debug.Log(AddItem(eITEM.GENERAL, 0, -11));
		ownCount = GetItemOwnCount(eITEM.GENERAL, 0);			
		ZDebug.Assert(ownCount == 0);

		// Emptying a subType must leave no slots behind.
		ownItemList = GetItemSubList(eITEM.GENERAL, 0);
		ZDebug.Assert(ownItemList.Count == 0, "ownItemList.Count != 0: " + ownItemList.Count);

		// 슬롯이 하나도 없는 상황에서 차감
		ZDebug.Assert(!AddItem(eITEM.GENERAL, 0, -100));


			
		/////////////////////////////////////////////////
		// 줍줍시 와리가리 타는 상황 테스트
		/////////////////////////////////////////////////
		int maxCount = ITEM_MAX_COUNT[(int)eITEM.LICENSE];
		// 충분히 차이가 나더라도 슬롯은 늘어나야 한다.
		int totalCount = (maxCount-1);
		// Expected slot counts in these checks are totalCount / maxCount rounded up, e.g. 19 units
		// with a stack of 10 need 2 slots. The steps cross slot boundaries while adding and while
		// subtracting.
		Debug.Log(AddItem(eITEM.LICENSE, 0, (maxCount-1)));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);

		// 충분히 차이가 나더라도 슬롯은 늘어나야 한다.
		totalCount += maxCount;
		Debug.Log(AddItem(eITEM.LICENSE, 0, maxCount));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);
		
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);

		// 하나의 슬롯은 채워지기 때문에 슬롯 안늘어남
		totalCount++;
		Debug.Log(AddItem(eITEM.LICENSE, 0, 1));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);

		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		totalCount += maxCount;
		Debug.Log(AddItem(eITEM.LICENSE, 0, maxCount));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);
		
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		
		// 하나의 슬롯은 채워지기 때문에 슬롯 안늘어남
		totalCount++;
		Debug.Log(AddItem(eITEM.LICENSE, 0, 1));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);
		
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
			

		// 해당 슬롯 전부 날아감
		totalCount--;
		Debug.Log(AddItem(eITEM.LICENSE, 0, -1));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount);
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		// 줍줍시 와리가리 타는 상황 테스트
		totalCount -= (maxCount-1);
		Debug.Log(AddItem(eITEM.LICENSE, 0, -(maxCount-1)));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		// 충분히 차이가 나더라도 슬롯이 줄어들지 않는지 확인
		totalCount -= maxCount;
		Debug.Log(AddItem(eITEM.LICENSE, 0, -maxCount));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		// 1개가 차감되면 슬롯을 줄인다.
		totalCount--;
		Debug.Log(AddItem(eITEM.LICENSE, 0, -1));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		// 1개가 차감되면 슬롯을 줄인다.
		totalCount--;
		Debug.Log(AddItem(eITEM.LICENSE, 0, -1));
		ownCount = GetItemOwnCount(eITEM.LICENSE, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.LICENSE, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);


		/////////////////////////////////////////////////
		// 줍줍시 와리가리 타는 상황 테스트
		/////////////////////////////////////////////////
		maxCount = ITEM_MAX_COUNT[(int)eITEM.ADDON];
		// Same boundary checks for ADDON with its own stack size; each step's result, total and
		// slot count are also written to the log through str.
		str = string.Empty;
		// 충분히 차이가 나더라도 슬롯은 늘어나야 한다.
		totalCount = 1;
		str += AddItem(eITEM.ADDON, 0, 1);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);
		
		str = string.Empty;
		// 충분히 차이가 나더라도 슬롯은 늘어나야 한다.
		totalCount += maxCount;
		str += AddItem(eITEM.ADDON, 0, maxCount);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.ADDON, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);

		str = string.Empty;
		// 하나의 슬롯은 채워지기 때문에 슬롯 안늘어남
		totalCount += 2;
		str += AddItem(eITEM.ADDON, 0, 2);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.ADDON, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);

		str = string.Empty;
		// 해당 슬롯 전부 날아감
		totalCount += -1;
		str += AddItem(eITEM.ADDON, 0, -1);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.ADDON, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);

		
		// 해당 슬롯 전부 날아감
		str = string.Empty;
		totalCount += -2;
		str += AddItem(eITEM.ADDON, 0, -2);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.ADDON, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);


		/////////////////////////////////////////////////
		// 예외처리 테스트
		/////////////////////////////////////////////////
		str = string.Empty;
		Debug.Log(AddItem(eITEM.ADDON, 0, -2));
		
		str = string.Empty;
		// 해당 슬롯 전부 날아감
		totalCount += -1;
		str += AddItem(eITEM.ADDON, 0, -1);
		ownCount = GetItemOwnCount(eITEM.ADDON, 0);
		ZDebug.Assert(ownCount == totalCount, "ownCount: " + ownCount + ", totalCount: " + totalCount);
		ownItemList = GetItemSubList(eITEM.ADDON, 0);
		ZDebug.Assert(ownItemList.Count == (totalCount/maxCount + ((totalCount%maxCount == 0) ? 0 : 1)), "ownItemList.Count : " + ownItemList.Count);
		str += ", ownCount: " + ownCount;
		str += ", ownItemList: " + ownItemList.Count;
		Debug.Log(str);


		// Restores the dictionary that was set aside at the start.
		myItemDataDict.Clear();
		myItemDataDict = null;
		myItemDataDict = dict;
	}

	/// <summary>
	/// isReady stays false until OnGetValueComplete runs. A configured cap of zero or less falls
	/// back to 100 slots.
	/// </summary>
	public override void Initialize(ZNetData newNetData) {
		isReady = false;
		myItemDataDict.Clear();
		myDataList = new List<InventoryData>();
		maxSlotCount = ZCV.m.xmlManager.GetPlayInfoParser().GetMaxInventoryCount();
		if(maxSlotCount <= 0) maxSlotCount = 100;

		strPrefKey = PrefString.INVENTORY_DATA;

		base.Initialize(newNetData);
	}

	public override void FirsttimeLoad() {

		// Seed items go through AddItem, so they are split into stacks and count against
		// maxSlotCount, and the result is saved at once.
		List<InventoryData> firsttimeList = ZCV.m.firsttimeParser.inventoryDataList;
		for(int i = 0 ; i < firsttimeList.Count ; i++) {
			AddItem(firsttimeList[i].itemType, firsttimeList[i].subType, firsttimeList[i].count);
		}

		SaveData();
	}

	public override void LoadData(OnNetCompleteDelegate onComplete = null) {
		GetNetworkData(strPrefKey);
	}

	public override void SaveData(OnNetCompleteDelegate onComplete = null) {
		SetNetworkData(strPrefKey, ToString());
	}

	/// <summary>
	/// 	데이타를 불러왔을 때 호출
	/// </summary>
	/// <param name="result">Result.</param>
	public override void OnGetValueComplete(SimpleJson.JsonObject result) {
		Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);
		string inventoryData = null;
		// A missing key or an empty value is handled like a new player: FirsttimeLoad seeds and
		// saves the inventory. isReady becomes true on both paths.
		if(result.ContainsKey(strPrefKey)) {
			inventoryData = ZUtil.TryGetString(strPrefKey, result);
		}
		
		if(string.IsNullOrEmpty(inventoryData)) {
			// 해당 데이타를 갖고 있지 않을 경우 초기화.
			FirsttimeLoad();
		}
		else {
			Parse(inventoryData);
		}

		isReady = true;
	}

	/// <summary>
	/// 데이타 불러오는 게 에러가 났을 때 호출
	/// </summary>
	/// <param name="result">Result.</param>
	public override void OnGetValError(SimpleJson.JsonObject result) {
		Debug.LogError("OnGetValError: " + strPrefKey);
		ZCV.NetDataError();
	}

	public override void OnSetValueComplete(SimpleJson.JsonObject result) {
		Debug.Log("OnSetValueComplete: " + strPrefKey);
	}

	public override void OnSetValError(SimpleJson.JsonObject result) {
		Debug.LogError("OnSetValError: " + strPrefKey);
		ZCV.NetDataError();
	}

	protected override void Parse(string strData) {
		// Clearing first makes Parse a full replacement; an empty string leaves the inventory
		// empty.
		myItemDataDict.Clear();
		if(string.IsNullOrEmpty(strData)) return;

		SimpleJSON.JSONNode jNode = SimpleJSON.JSON.Parse(strData);
		// Each type is read from the key named after its enum value, as ToJson writes it. Each
		// element is a "subType,count" string, e.g. "3,25", replayed through AddItem with
		// ignoreCount. Counts above a stack are re-split, so 25 with a stack of 10 gives 10, 10
		// and 5.
		for(eITEM itemType = eITEM.GENERAL ; itemType < eITEM.MAX ; itemType++) {
			SimpleJSON.JSONNode jSubNode = jNode[itemType.ToString()];
			if(jSubNode.Count > 0) {
				for(int i = 0 ; i < jSubNode.Count ; i++) {
					int[] strSplit = ZUtil.GetSplitInt((string)jSubNode[i], ",");
					ZDebug.Assert(strSplit.Length == 2);
					AddItem(itemType, strSplit[0], strSplit[1], true);
				}
			}
		}
	}

	public override SimpleJSON.JSONClass ToJson() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Length = 0;

		SimpleJSON.JSONClass jsonData = base.ToJson();

		// Types with no slots are left out, which Parse reads as empty. Each slot becomes a
		// "subType,count" string in list order, and sb is cleared for each slot so one buffer is
		// reused.
		for(eITEM itemType = eITEM.GENERAL ; itemType < eITEM.MAX ; itemType++) {
			if(GetItemTypeCount(itemType) > 0) {
				SimpleJSON.JSONArray jsonArray = new SimpleJSON.JSONArray();

				List<InventoryData> invenList = GetItemTypeList(itemType);
				
				for(int i = 0 ; i < invenList.Count ; i++) {
					InventoryData data = invenList[i];
					sb.Length = 0;
					sb.Append(data.subType);
					sb.Append(",");
					sb.Append(data.count);

					jsonArray[i.ToString()] = sb.ToString();
				}

				jsonData[itemType.ToString()] = jsonArray;
			}
		}

		return jsonData;
	}
}

/*
 * Lists the inventory's licenses or manuals as items for upgrading one squad. Initialize picks
 * which header object shows, caches the item prefab and calls ReloadItemList. ReloadItemList
 * rebuilds the grid, enables the licenses this squad matches and pads the grid to 20 slots.
 * GridRepositon then lays the grid out and sets isReady, which Initialize cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Popup_UpgradeSelection : ZItem
{
	InventoryLayer _inventoryLayer;

	public UIGrid 		scrollGrid;
	public Transform 	scrollGridTransform;
	public UIScrollView uiScrollView;
	
	public UILabel		itemCount;
	
	public GameObject	classUpgradeObject;
	public GameObject	skillUpgradeObject;
	
	/// <summary>
	/// Left pointing at the last enabled license item from the most recent reload.
	/// </summary>
	public InventoryItem tutorialItem;

	public bool isReady = false;

	private static string STR_PREFAB_ITEM 	= "InventoryItem";

	private GameObject itemPrefab;

	private List<InventoryItem> itemList = new List<InventoryItem>();	
	
	public void Initialize(InventoryLayer inventoryLayer, eITEM listItem, int mySquadIndex_)
	{
		isReady = false;
		gameObject.SetActive(true);
		
		// 아이템 타입에 따라 스프라이트와 데이터 갱신
		switch(listItem)
		{
		case eITEM.LICENSE:
			classUpgradeObject.gameObject.SetActive(true);
			skillUpgradeObject.gameObject.SetActive(false);
			break;
		case eITEM.MANUAL:
			classUpgradeObject.gameObject.SetActive(false);
			skillUpgradeObject.gameObject.SetActive(true);
			break;
		default:
			ZDebug.Assert(false, "HEY!!!");
			break;
		}
		
		_inventoryLayer = inventoryLayer;

		if(itemPrefab == null)
		{
			itemPrefab = ZUtil.LoadPrefabObject(ZCV.STR_BASE_LOCATION_PREFAB_MENU + STR_PREFAB_ITEM) as GameObject;
		}
		
		ReloadItemList(listItem, mySquadIndex_);
	}
				
	
	/// <summary>
	/// Destroys the previous items first, so repeated calls do not stack duplicates under the grid.
	/// </summary>
	private void ReloadItemList(eITEM itemType, int mySquadIndex_)
	{
		// 이미 생성된 리스트 지워주기
		for(int i = 0; i < itemList.Count; i++)
		{
			DestroyImmediate(itemList[i].gameObject);
		}
		itemList.Clear();
		
		GameObject 			tempItemObj;
		InventoryItem 		tempItem;
		
		StringBuilder tempStr = new StringBuilder();
		
		// 아이템리스트
		List<InventoryData> itemDataList = null;

		// 유니트 레벨.
		int mySquadLevel = ZCV.m.squadData.GetLevel(mySquadIndex_);
		// 유니트 클레스.
		eSQUADTYPE mySquadType = ZCV.m.squadData.GetSquadType(mySquadIndex_);

		// 리스트.
		switch(itemType)
		{
		case eITEM.LICENSE:
			// When the level is a multiple of ten and the EXP ratio is under 0.99, licenses are
			// looked up one level lower. For example, level 20 at 0.5 searches with level 19.
			itemDataList 		= ZCV.m.myInventoryData.GetItemTypeList(itemType);
			// 버그수정, 게이지가 0 라고 뜰때, NEW 를  배경.
			if((mySquadLevel % 10 == 0)&&
			   (ZCV.m.squadData.GetSquadInfo(mySquadIndex_).GetExpRatio() < 0.99f) )
			{
				// 0 %이고, 마지막 레벨이 아니면.
				mySquadLevel-=1;
			}
			break;
		case eITEM.MANUAL:
			itemDataList 		= ZCV.m.myInventoryData.GetItemTypeList(itemType);
			break;
		default:
			ZDebug.Assert(false, "HEY!!!");
			break;
		}
		
		// 아이템 리스트에서 스쿼드에 맞는 리스트를 가져온다.
		Dictionary<int, eLICENSE> licenseDictionary = ZCV.m.myInventoryData.FindLicense(mySquadLevel, mySquadType);
		
		// 인벤토리를 갱신하고 업그레이드 가능한 아이템 찾기
		for(int i = 0; i < itemDataList.Count; i++)
		{
			// FindLicense's result is keyed by position in itemDataList, which is why each item is
			// looked up by its index i.
			tempStr.Length = 0;
			tempItemObj 	= NGUITools.AddChild(scrollGridTransform.gameObject, itemPrefab);
			tempItem	 	= tempItemObj.transform.GetComponent<InventoryItem>();
			tempItem.SetItem(itemDataList[i], mySquadIndex_);
			
			tempItem.gameObject.SetActive(true);
			if(itemType == eITEM.LICENSE)
			{
				// licenseList 라이선스 리스트에 해당 인벤토리 인덱스가 있으면
				if(licenseDictionary.ContainsKey(i) == true)
				{
					eLICENSE license = eLICENSE.MAX;
					licenseDictionary.TryGetValue(i, out license);
					// The "new" rank compares the license's minimum level with the squad's
					// unadjusted level, not the reduced mySquadLevel.
					int licenseMinLevel = ZCV.m.xmlManager.GetLicenseParser().GetMinLevel(license);
					
					// 같은 라이선스가 하나도 없다면 new 처리
					if(ZCV.m.squadData.GetLevel(mySquadIndex_) == licenseMinLevel)
					{
						tempItem.SetRank(true);
					}
					else
					{
						tempItem.SetRank(false);
					}
					
					// Enabled licenses get a zero-padded index prefix, so item 3 is named
					// "0003_InventoryItem"; other items are named just "InventoryItem".
					tempStr.AppendFormat("{0:0000}_", i);
					
					tempItem.SetEnable(true);
					
					tutorialItem = tempItem;
				}
				else
				{
					tempItem.SetEnable(false);
				}
			}
			tempStr.Append("InventoryItem");
			tempItemObj.name = tempStr.ToString();
			
			itemList.Add(tempItem);
		}
		
		// The count is taken before padding, so it reflects real items only.
		itemCount.text = itemList.Count.ToString();
		
		// Fewer than 20 items are padded with empty eITEM.MAX slots up to 20, so 7 items get 13
		// blanks and 20 or more get none.
		if(itemDataList.Count < 20)
		{
			InventoryData data = new InventoryData(eITEM.MAX, 0, 0);
			int count = 20-itemDataList.Count;
			for(int i = 0; i < count; i++)
			{
				tempItemObj 	= NGUITools.AddChild(scrollGridTransform.gameObject, itemPrefab);
				tempItem	 	= tempItemObj.transform.GetComponent<InventoryItem>();
				tempItem.SetItem(data);
				tempItem.gameObject.SetActive(true);
				itemList.Add(tempItem);
			}
		}
		
		GridRepositon();
	}
	
	/// <summary>
	/// Turns the grid's parent off and on, repositions the grid and resets the scroll view, and
	/// only then sets isReady.
	/// </summary>
	public void GridRepositon()
	{
		scrollGridTransform.parent.gameObject.SetActive(false);
		scrollGridTransform.parent.gameObject.SetActive(true);
		scrollGrid.Reposition();
		uiScrollView.ResetPosition();
		Debug.Log("UIGrid Reposition");
		isReady = true;
	}
	
	
	/// <summary>
	/// Closing is handed to the InventoryLayer passed to Initialize.
	/// </summary>
	public override void OnButtonClick (GameObject senderObject)
	{

		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		if(senderObject.name.CompareTo("Button_Close") == 0)
		{
			_inventoryLayer.DisablelectionPopup();
		}
	}

}

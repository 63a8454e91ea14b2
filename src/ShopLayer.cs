using UnityEngine;
using System.Collections.Generic;

public class ShopLayer : ZLayer
{
	private static string STR_PREFAB_ITEM = "ShopItem";		// 로드할 프리팹 네임
	
	public GameObject scrollGrid;		// 아이템들을 표시하는 그리드
	public UIScrollView uiScrollView;	// 미니맵에서 이동시키기 위해 UIScrollView 갹체를 변수에 넘겨줌
	
	public ShopButtonControl 		shopButtonControl;				// 상점 좌측의 버튼 목록
	public Popup_Shop_Confirm 		popup_ShopConfirm;		// 물품 구입시 사용하는 팝업
	public GameObject		 		btn_ShopClose;					// 인게임에서 상점을 닫는 버튼

	public ShopItem selectItem;	// 선택된 ShopItem 변수에 캐싱	
		
	// 선택된 ShopItem에 바인딩된 정보를 표시하기 위한 UI요소들
	public UILabel label_ItemPrice;		// 아이템 가격 텍스트 보여줄 레이블
	public UILabel label_ItemTitle;		// 아이템 제목 보여줄 레이블
	public UILabel label_ItemDesc;		// 아이템 설명 보여줄 레이블
	public UILabel label_ItemDesc_Sub;	// 루비 레이블 보여줄때 수량만 개별로 보여줄 용도
	public UISprite sprite_Currency;	// 골드또는 루비 화폐 단위
	
	public UISprite sprite_Item;	// 아이템 텍스쳐 이미지
	
	// tempItemData : 아이템 공통 정보
	ShopItemData 	tempItemData;			// 선택된 아이템 정보	
	
	
	private GameObject 				ItemPrefab;		// 아이템을 나열해서 표시하기 위한 변수
	
	private eITEM 					currentTab;	// 현재 선택된 탭
	
	private List<ShopItem> 			itemList = new List<ShopItem>();	// 아이템 표시하는 객체들을 리스트에 기록. 넘길때 원점으로 돌려보내기용
	
	/**
	 * 아이템을 선택하여 UI를 갱신 함.
	 */
	public void SetItem( ShopItemData itemData, ShopItem clickedItem )
	{
		// Clear the old frame before caching the new item, or two items would stay highlighted.
		if( selectItem != null )
			selectItem.FrameOff();
		
		tempItemData = itemData;
		selectItem = clickedItem;
		
		if( Application.loadedLevelName.Contains( "menu" ) )
			UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		
		if( itemData.itemType == eITEM.RUBY )
		{
			IAPItemData dt = itemData as IAPItemData;
			sprite_Currency.spriteName = StaticString.STR_PRICE_UNIT;
			// Real-money prices keep up to two decimals and group thousands, so 1234.5 shows as
			// "1,234.5" and 1000 as "1,000". The separators follow the current culture.
			label_ItemPrice.text = string.Format( "{0:#,##0.##}", ZUtil.GetValueF( dt.price ) );
            label_ItemDesc_Sub.text = string.Empty;
		
			label_ItemTitle.text = Localization.Get( InventoryData.GetItemKey(itemData.itemType, itemData.subType ) );
			label_ItemDesc.text = string.Format( Localization.Get( ((eRUBY)itemData.subType).ToString() + "_DESC" ), ZUtil.GetValue( dt.priceInfo.count ) );
		}
		else if( itemData.itemType == eITEM.PREMIUM && itemData.subType == (int)eGENERAL.USER_HOOK_30
		   || itemData.itemType == eITEM.PREMIUM && itemData.subType == (int)eGENERAL.USER_HOOK_FIRST)
		{	
			// 프리미엄서비스와 멤버쉽는 IAP 아이템으로 취급됨. 
			IAPItemData dt = itemData as IAPItemData;

			// Only PREMIUM items with subType MEMBERSHIP_FREE or PREMIUM_FREE reach this branch,
			// because && binds tighter than ||. They are read as IAPItemData and priced in the
			// real-money unit.
			sprite_Currency.spriteName = StaticString.STR_PRICE_UNIT;
			label_ItemPrice.text = string.Format( "{0:#,##0.##}", ZUtil.GetValueF( dt.price ) );
            label_ItemDesc_Sub.text = ZUtil.GetValue( dt.priceInfo.count ).ToString();

			label_ItemTitle.text = Localization.Get( InventoryData.GetItemKey(itemData.itemType, itemData.subType ) );
			if( itemData.subType == (int)eGENERAL.USER_HOOK_30 )
				 label_ItemDesc.text = string.Format( Localization.Get(InventoryData.GetItemDesc(itemData.itemType, itemData.subType)),
													    ZCV.m.xmlManager.GetPlayInfoParser().GetMembershipRuby() );
			else label_ItemDesc.text = string.Format( Localization.Get(InventoryData.GetItemDesc(itemData.itemType, itemData.subType)),
													    ZCV.m.xmlManager.GetPlayInfoParser().GetPremiumRuby() );
													    
															
		}
		else
		{		
			if( itemData.priceInfo.isGold ) sprite_Currency.spriteName = "Gold";
			else sprite_Currency.spriteName = "Ruby";
			
			// Gold and ruby prices are whole numbers, so 12345 shows as "12,345".
			label_ItemPrice.text = string.Format( "{0:N0}", ZUtil.GetValue( itemData.priceInfo.price ) );
			
			label_ItemTitle.text = Localization.Get( InventoryData.GetItemKey(itemData.itemType, itemData.subType ) );
			label_ItemDesc.text = Localization.Get( InventoryData.GetItemDesc(itemData.itemType, itemData.subType) );
		
			// 탭이 양식과 금화일 때만 표시 수량을 호출해서 보여줌
			if( itemData.itemType == eITEM.RUN || itemData.itemType == eITEM.GOLD )
			{
				// For RUN and GOLD, the enum name plus "_DESC" is the localization key, and the
				// amount is placed inside the description. The separate amount label is cleared so
				// the count is not shown twice.
				if( itemData.itemType == eITEM.RUN )
					label_ItemDesc.text = string.Format( Localization.Get( ((eRUN)itemData.subType).ToString() + "_DESC" ), ZUtil.GetValue( itemData.priceInfo.count ) );	
				else label_ItemDesc.text = string.Format( Localization.Get( ((eGOLD)itemData.subType).ToString() + "_DESC" ), ZUtil.GetValue( itemData.priceInfo.count ) );
				label_ItemDesc_Sub.text = string.Empty;
			}
			else 
			{
				// All other goods show their count only in the separate label.
				label_ItemDesc_Sub.text = ZUtil.GetValue( itemData.priceInfo.count ).ToString();
			}
		}
		
		// The item key serves both as the title's localization key and as the sprite name.
		// MakePixelPerfect resizes the sprite to its native size.
		sprite_Item.spriteName = InventoryData.GetItemKey(itemData.itemType, itemData.subType );
		sprite_Item.MakePixelPerfect();
	}
	
	// 인게임에서 부활하기로 능력치 다시 시작할 때 Initialize 호출. 그 외에는 ZLayerManager가 처리.
	public void RebirthInitialize()
	{
		// Initialize only overrides currentTab in the menu scene, so the in-game shop always opens
		// on the ruby tab. The minimap camera stays hidden until Button_ShopClose turns it back
		// on.
		currentTab = eITEM.RUBY;
		GS.m.gameManager.minimapCamera.gameObject.SetActive(false);
		Initialize();
	}
	
	/**
	 * 아이템 프리팹을 로드하고 상점을 초기화 
	 */
	public override void Initialize()
	{
		base.Initialize();
				
		ItemPrefab = ZUtil.LoadPrefabObject( ZCV.STR_BASE_LOCATION_PREFAB_MENU + STR_PREFAB_ITEM );
		
		
		if( Application.loadedLevelName.Contains( "menu" ) )	// 메인메뉴에서 상점을 누를 경우
		{
			// MSing 인스턴스에 아직 상점 객체가 할당되지 않은 경우에만 재할당
			if( MSing.m.shopLayer == null )
				MSing.m.shopLayer = this;
			
			// 상점과 함께 표시되지 않을 레이어들을 끔
			_layerController.RemoveCoLayer( eLAYER.HUD );
			_layerController.RemoveCoLayer( eLAYER.INVENTORY_LIST );
			_layerController.RemoveCoLayer( eLAYER.MANAGE_SQUAD_LIST );
			_layerController.RemoveCoLayer( eLAYER.MY_SQUAD_LIST );
			_layerController.RemoveCoLayer( eLAYER.MY_HERO_LIST );
			_layerController.RemoveCoLayer( eLAYER.PRISONER_LIST );
			
			// MAX means no start tab was requested; the back button sets it. MAX and VALOR never
			// become the opening tab, and in those cases currentTab keeps its last value.
			if( _layerController.shopLayerStartTab != eITEM.MAX && _layerController.shopLayerStartTab != eITEM.VALOR )
				currentTab = _layerController.shopLayerStartTab;
				
			if( btn_ShopClose != null )
				btn_ShopClose.gameObject.SetActive( false );
		}
		else
		{
			// Unlike the menu branch, this branch does not check for null, so btn_ShopClose must
			// be assigned in the game scene.
			btn_ShopClose.gameObject.SetActive( true );		// 인게임에서 상점을 누를 경우
		}
		popup_ShopConfirm.gameObject.SetActive( false );
		
		// The list must be rebuilt, and its first item selected, before the tab buttons are set to
		// the same tab.
		Reload();
		
		shopButtonControl.Initialize( currentTab );
	}
	
	public void FirstItemClick()
	{
		if( itemList != null && itemList.Count > 0 )
			itemList[0].OnClick();
	}
	
	public override void OnButtonClick ( GameObject senderObject )
	{
		base.OnButtonClick ( senderObject );
		
		Debug.Log( gameObject.name + " OnButtonClick: " + senderObject.name );
		
		if( senderObject.name.CompareTo( "Button_back" ) == 0 )		// 돌아가기 버튼
		{
			// Clearing the start tab keeps the next menu visit from forcing the tab chosen by the
			// caller.
			_layerController.shopLayerStartTab = eITEM.MAX;
		}
		else if( senderObject.name.CompareTo( "Button_buy" ) == 0)		// 구매 버튼
		{
			if( Application.loadedLevelName.Contains( "menu" ) )
				UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
			// tempItemData is the last item passed to SetItem, which Reload sets to the first
			// entry.
			popup_ShopConfirm.BuyItem( tempItemData );
		}
		else if( senderObject.name.CompareTo( "Button_ShopClose" ) == ZCV.MAIN_INDEX )
		{
			if( Application.loadedLevelName.CompareTo( "game" ) == 0 )
			{
				GS.m.gameManager.minimapCamera.SetActive( true );
				gameObject.SetActive( false );
			}
		}
	}

	/**
	 * 초기화하여 배치 
	 */ 
	public void Reload()
	{
		// DestroyImmediate removes the old items now, so the grid reposition later in this call
		// sees only the new children. Destroy would wait until the end of the frame.
		for( int i = 0; i < itemList.Count; ++i )
		{
			DestroyImmediate( itemList[i].gameObject );
		}
		itemList.Clear();
		
		if( currentTab == eITEM.RUBY )
		{
			for( int i = 0; i < ZCV.m.xmlManager.GetIAPParser().GetCount(); ++i )
			{
                if (ZCV.m.xmlManager.GetIAPParser().GetItemAt(i).itemType == eITEM.PREMIUM)
                    continue;

				GameObject obj = NGUITools.AddChild( scrollGrid, ItemPrefab );
				ShopItem item = obj.transform.GetComponent<ShopItem>();
				item.SetItem( ZCV.m.xmlManager.GetIAPParser().GetItemAt( i ) );
				item.gameObject.SetActive( true );
				item.FrameOff();
				itemList.Add( item );
			}
		}
		else
		{
            
			// For the PREMIUM tab these IAP entries come first. The final loop below then appends
			// the shop parser entries for the same tab after them.
			if( currentTab == eITEM.PREMIUM )
			{
				// 프리미엄 상점에선 IAP 목록 중 루비가 아닌 항목을 표기
				for( int i = 0; i < ZCV.m.xmlManager.GetIAPParser().GetCount(); ++i )
				{
					if( ZCV.m.xmlManager.GetIAPParser().GetItemAt(i).itemType == eITEM.RUBY )
					{
						continue;
					}
					GameObject obj = NGUITools.AddChild( scrollGrid, ItemPrefab );
					ShopItem item = obj.transform.GetComponent<ShopItem>();
					item.SetItem( ZCV.m.xmlManager.GetIAPParser().GetItemAt( i ) );
					item.gameObject.SetActive( true );
					item.FrameOff();
					itemList.Add( item );
				}
			}
			
			#region 라이선스, 재료, 지휘관 이외 캐쉬 아이템 성격 목록을 제외
			if( currentTab == eITEM.LICENSE )	// 라이선스 제외: 지휘관 영입 권한, 프리미엄, 멤버쉽
			{
				for( int i = 0; i < ZCV.m.xmlManager.GetShopParser().GetElementCount( currentTab ); ++i )
				{
					if( ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eLICENSE.COMMANDER_FREE
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eLICENSE.MEMBERSHIP_FREE
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eLICENSE.MEMBERSHIP
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eLICENSE.PREMIUM_FREE
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eLICENSE.PREMIUM)
					{
						continue;
					}
					
					GameObject obj = NGUITools.AddChild( scrollGrid, ItemPrefab );
					ShopItem item = obj.transform.GetComponent<ShopItem>();
					item.SetItem( ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ) );
					item.gameObject.SetActive( true );
					item.FrameOff();
					itemList.Add( item );
				}
			}
			else if( currentTab == eITEM.MATERIAL )	// 재료 탭 제외 : 강화약, 훈장
			{
				for( int i = 0; i < ZCV.m.xmlManager.GetShopParser().GetElementCount( currentTab ); ++i )
				{
					if( ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eMATERIAL.STIMED_S
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eMATERIAL.STIMED_M
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eMATERIAL.STIMED_L
					   || ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ).subType == (int)eMATERIAL.PROMOTE)
					{
						continue;
					}
					
					GameObject obj = NGUITools.AddChild( scrollGrid, ItemPrefab );
					ShopItem item = obj.transform.GetComponent<ShopItem>();
					item.SetItem( ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ) );
					item.gameObject.SetActive( true );
					item.FrameOff();
					itemList.Add( item );
				}
			}
			else
			{
				for( int i = 0; i < ZCV.m.xmlManager.GetShopParser().GetElementCount( currentTab ); ++i )
				{
					GameObject obj = NGUITools.AddChild( scrollGrid, ItemPrefab );
					ShopItem item = obj.transform.GetComponent<ShopItem>();
					item.SetItem( ZCV.m.xmlManager.GetShopParser().GetShopItemAt( currentTab, i ) );
					item.gameObject.SetActive( true );
					item.FrameOff();
					itemList.Add( item );
				}
			}
			#endregion
		}
		
		// 그리드 배치 갱신
		GridRepositon();
		
		// 하나 이상있을 시에만 첫번째 항목을 선택하도록
		if( itemList.Count > 0 )
			itemList[0].OnClick();
		else
		{
			// With an empty tab, the price and description labels keep the previous selection's
			// text.
			Debug.LogError( currentTab );
		}
	}
	
	/**
	 * 인벤토리의 모든 항목을 끄고 키도록 사용 
	 */
	public void ControlAllItem( bool isAllActive = false )
	{
		// This works on every grid child rather than on itemList; the default of false hides them
		// all.
		for( int i = 0; i < scrollGrid.transform.childCount; ++i )
			scrollGrid.transform.GetChild(i).gameObject.SetActive( isAllActive );		

		// 그리드 배치 갱신
		GridRepositon();
	}
	
	/**
	 * 탭을 갱신
	 */ 
	public void SetTab( eITEM newTab, bool forceRefresh = false )
	{
		// Selecting the current tab again rebuilds nothing unless forceRefresh is set.
		if( currentTab != newTab )
		{
			currentTab = newTab;
			
			// 변경된 탭의 아이템으로 새로 고침
			Reload();
		}
		else if( forceRefresh )
		{
			// 루비 구매 후 게임에서 보상 기존 입수현황 갱신 목적으로 강제 새로고침
			currentTab = newTab;
			
			// 변경된 탭의 아이템으로 새로 고침
			Reload();
		}
	}
	
	/**
	 * 그리드 배치 갱신 함수 
	 */ 
	public void GridRepositon()
	{
		// 그리드 패널의 활성 속성을 껏다 킴으로서 스크롤뷰가 참조하는 경계값을 정상화.
		scrollGrid.transform.parent.gameObject.SetActive( false );
		scrollGrid.transform.parent.gameObject.SetActive( true );
		
		// Reposition runs after the panel is re-enabled; ResetPosition then scrolls back so the
		// list starts at its first item.
		scrollGrid.GetComponent<UIGrid>().Reposition();
		uiScrollView.ResetPosition();
		Debug.Log( "UIGrid Reposition" );
	}
}

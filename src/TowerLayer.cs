/*
 * Shows the tower-mode screen for the selected world. Initialize reads the saved tower floor and
 * clamps it, then asks the chapter parser manager for that floor's data, with SetInfo as the
 * callback. It then starts ReloadFinal, which rebuilds a seven-tile column centred on the current
 * floor. After the tiles are placed, RefreshMeterPosition moves the progress meters and
 * TowerPanelAlpha fades the panels in from zero. towerIndex, checkWorld and isComplete are set by
 * Initialize and read by every later step. Invading pushes the battle-ready layer for towerIndex,
 * and a paid reset sets the floor to zero and reruns Initialize.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Title : 타워 스테이지 레이어
/// Description : 
/// </summary>
public class TowerLayer : ZLayer
{
    /// <summary>
    /// Values index STR_TOWER_BUTTON_SPRITE, so member order must match the order of the sprite
    /// names; MAX is not a valid index.
    /// </summary>
    private enum eTOWER_BUTTON
    {
        DUMMY = 0,
        CLEAR,
        CURRENT,
        UNABLE,
        BOTTOM,
        TOP,
        MAX,
    }

    ZWrapContent wrapContent = null;
	UIScrollView uiScrollView = null;
	UIPanel scrollViewPanel = null;

	public UIPanel clearMeterPanel = null;

	readonly string[] STR_TOWER_BUTTON_SPRITE = { "Floor_Dummy", "Floor_Cleared", "Floor_Current", "Floor_Unable", "Tower_Bottom", "Tower_Upper" };
	public UnityEngine.Transform[] unitTransform = null;
	public UnityEngine.Transform meterTopPosition = null;
	public UnityEngine.Transform meterBottomPosition = null;
	public UnityEngine.Transform bestMeter = null;
	public UnityEngine.Transform currentMeter = null;
	public UILabel lbl_World = null;
	public UILabel lbl_Exp = null;
	public UILabel lbl_Gold = null;
	public UILabel lbl_Valor = null;
	public UILabel lbl_BuffPercent = null;
	public UILabel lbl_BuffPercent_Now = null;
	public UILabel lbl_BuffDesc = null;

	/// <summary>
	/// Tiles built per reload; CENTER_ITEM_INDEX is the slot holding the current floor, so the
	/// column shows three floors below it and three above.
	/// </summary>
	const int MAX_LIST_ITEM = 7;
	const int CENTER_ITEM_INDEX = 3;
	/// <summary>
	/// Floors are indexed 0 to 99 here and displayed as 1 to 100.
	/// </summary>
	const int MAX_TOWER_STAGE = 100;
	/// <summary>
	/// Distance from the current floor at which the bottom or top cap sprite is drawn when the
	/// column runs past the tower's ends.
	/// </summary>
	const int LAST_GAP_INDEX = 2;
	public TweenAlpha[] bg_Light = null;

	static readonly string STR_PREFAB_SQUAD = "prefab_menu/TowerItem";
	public GameObject btn_Invade = null;
	public UIButton uibtn_Invade = null;

	public GameObject[] itemStatus = null;
	/// <summary>
	/// Keyed by slot 0 to 6. ReloadFinal clears it before adding again, because Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	public Dictionary<int, GameObject> objectList = new Dictionary<int, GameObject>(); // 오브젝트 리스트를 가짐

	public UILabel lbl_Price = null;
	private int towerIndex = 0;
	ChapterObstacleParser chapterParser = null;
	private eWORLD checkWorld = eWORLD.NORMAL;

	/// <summary>
	/// Indexed by (int)checkWorld in SetInfo, so only world values 0 to 2 have an entry.
	/// </summary>
	readonly string[] STR_LABEL_WORLD_COLOR = { "[ffff00]", "[ff0000]", "[ffffea]", };

	public bool isReady = false;
	/// <summary>
	/// Set when the stored floor is past the last one; it makes the invade click do nothing.
	/// </summary>
	bool isComplete = false;

	/// <summary>
	/// Called every 0.5 s through InvokeRepeating. Only tweens whose alpha has dropped below 0.05
	/// restart, each with a new random duration of 0 to 3 s, so the lights flicker out of step.
	/// </summary>
	void RandomBgLight ()
	{
		for ( int i = 0 ; i < bg_Light.Length ; i++ )
		{
			float time = UnityEngine.Random.Range( 0.0f, 3.0f );
			if ( bg_Light[i].value < 0.05f )
			{
				bg_Light[i].ResetToBeginning();
				bg_Light[i].duration = time;
				bg_Light[i].PlayForward();
			}
		}
	}

    /// <summary>
    /// 초기화함수
    /// </summary>
    public override void Initialize()
    {
		// BuyProcess also calls this after a reset, so the flags and the invade button are
		// restored before anything else runs.
		isReady = false;
		isComplete = false;
		uibtn_Invade.isEnabled = true;
        gameObject.SetActive(true);

		_layerController.towerLayer = this;
		// Components are looked up once and cached for later calls.
		if ( wrapContent == null )
		{
			wrapContent = GetComponentInChildren<ZWrapContent>();
			wrapContent.onInitializeItem = OnInitializeItem;
		}

		if ( uiScrollView == null )
		{
			uiScrollView = GetComponentInChildren<UIScrollView>();
			scrollViewPanel = uiScrollView.GetComponent<UIPanel>();
		}

		checkWorld = ZCV.m.gameData.GetSelectWorld();
		scrollViewPanel.onClipMove = null;
		// Both panels start hidden; TowerPanelAlpha fades them in once ReloadFinal has placed the
		// tiles.
		scrollViewPanel.alpha = 0.0f;
		clearMeterPanel.alpha = 0.0f;

		// 게임 정보를 받는다
		towerIndex = ZCV.m.gameData.GetTowerStage( ZCV.m.gameData.GetSelectWorld(), false );
		// A stored floor of 100 or more means the tower is finished. The index is held at 99 so
		// that lookups and tiles stay in range, and invading is disabled. Example: stored 100
		// gives towerIndex 99 and isComplete true.
		if ( towerIndex > MAX_TOWER_STAGE - 1 )
		{
			towerIndex = MAX_TOWER_STAGE - 1;
			isComplete = true;
			uibtn_Invade.isEnabled = false;
		}

		chapterParser = ZCV.m.chapterParserManager.GetStageParser( eSTAGETYPE.tower, ZCV.m.gameData.GetSelectWorld(), towerIndex, SetInfo );

        Reload();
		// Cancels any earlier repeat first, so calling Initialize again does not stack a second
		// timer.
		if ( IsInvoking("RandomBgLight") == true )
		{
			CancelInvoke("RandomBgLight");
		}
		InvokeRepeating("RandomBgLight", 0.5f, 0.5f );

		if ( MSing.m.layerController.tutorialManager.IsFinishedTutorial( TutorialManager.eTUTORIAL_STATE.TOWER_INGAME_00 ) )
		{
			MSing.m.layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.TOWERMISSION_BUFF );
		}

		lbl_Price.text = ZCV.m.xmlManager.GetPlayInfoParser().GetTowerResetPrice().ToString();
		lbl_BuffDesc.text = Localization.Get("TOWER_BUFF_DESC");
		isReady = true;
    }

	/// <summary>
	/// Gold is listed for three, two and one stars, in that order. Loot slots past the loot count
	/// are hidden. In each shown slot, the label named "Label_Title" gets the item name and every
	/// other label gets the count. Example: 2 loot entries and 4 slots show slots 0 and 1 and hide
	/// slots 2 and 3.
	/// </summary>
	void SetInfo ( XmlParserExt parser )
	{
		chapterParser = parser as ChapterObstacleParser;
		lbl_World.text = STR_LABEL_WORLD_COLOR[(int)checkWorld] + checkWorld.ToString();
		lbl_Exp.text = chapterParser.GetStageExp( towerIndex ).ToString();
		lbl_Gold.text = chapterParser.GetWinGold( towerIndex, eWINTYPE.STAR_3 ).ToString() + " / " + chapterParser.GetWinGold( towerIndex, eWINTYPE.STAR_2 ).ToString() + " / " + chapterParser.GetWinGold( towerIndex, eWINTYPE.STAR_1 ).ToString();
		lbl_Valor.text = chapterParser.GetStageValor( towerIndex ).ToString();

		List<LootData> lootList = chapterParser.GetLootList( towerIndex );
		for ( int i = 0 ; i < itemStatus.Length ; i++ )
		{
			if ( i < lootList.Count )
			{
				itemStatus[i].gameObject.SetActive( true );
				itemStatus[i].GetComponentInChildren<UISprite>().spriteName = InventoryData.GetItemKey( lootList[i].itemType, lootList[i].subType );
				UILabel[] labels = itemStatus[i].GetComponentsInChildren<UILabel>();
				for ( int j = 0 ; j < labels.Length ; j++ )
				{
					if ( labels[j].gameObject.name == "Label_Title" )
					{
						labels[j].text = InventoryData.GetItemName( lootList[i].itemType, lootList[i].subType );
					}
					else
					{
						labels[j].text = lootList[i].count.ToString();
					}
				}
			}
			else
			{
				itemStatus[i].gameObject.SetActive( false );
			}
		}
	}

	void Reload ()
	{
		// Runs as a coroutine because ReloadFinal waits frames between its steps.
		StartCoroutine( ReloadFinal() );
	}

	// 리셋
	IEnumerator ReloadFinal ()
	{
		RemoveAllObjectList();

		yield return new WaitForEndOfFrame();

		GameObject prefab = (GameObject)Resources.Load( STR_PREFAB_SQUAD, typeof( GameObject ) );
		wrapContent.SetTotalItemCount( MAX_LIST_ITEM );

		Vector3 prefabSize = Vector3.one;
		bool isHorizontal = uiScrollView.movement == UIScrollView.Movement.Horizontal;

		// Slot 0 holds the floor three below the current one. Example: towerIndex 10 fills slots
		// with indexes 7 to 13, with 10 in slot 3.
		int topTowerIndex = towerIndex - CENTER_ITEM_INDEX;
		for ( int i = 0 ; i < MAX_LIST_ITEM ; i++ )
		{	
			GameObject oneItem = NGUITools.AddChild( wrapContent.gameObject, prefab );
			TowerItem towerItem = oneItem.GetComponent<TowerItem>();

			if ( isHorizontal == true )
			{
				oneItem.transform.localPosition = new Vector3( wrapContent.itemSize * i, 0.0f, 0.0f );
			}
			else
			{
				oneItem.transform.localPosition = new Vector3( 0.0f, wrapContent.itemSize * i, 0.0f );
			}
			UIEventListener.Get( oneItem ).onClick = OnButtonClick;

			// Each tile is configured one frame after it is created.
			yield return new WaitForEndOfFrame();
			int labelIndex = topTowerIndex + i;
			// Only the current tile gets a number; cleared, locked and out-of-range tiles show
			// only their sprite.
			towerItem.towerLabel.text = string.Empty;
			if ( labelIndex == towerIndex )
			{
				if ( towerIndex != MAX_TOWER_STAGE )
				{
					towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.CURRENT ];
					// Draws the current tile above its neighbours.
					towerItem.uiSprite.depth++;
					towerItem.uiSprite.MakePixelPerfect();
					towerItem.towerLabel.text = (labelIndex + 1).ToString();
				}
				else
				{
					towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.CLEAR ];
				}
			}
			else if ( labelIndex < towerIndex )
			{
				towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.CLEAR ];
				// Indexes below zero lie past the bottom of the tower. Only when towerIndex is 0
				// or 1 does one of them equal towerIndex − 2 and get the bottom cap; the others
				// get the dummy sprite. Example: towerIndex 0 gives slots -3, -2 and -1, and -2
				// becomes the cap.
				if ( labelIndex < 0 )
				{
					if ( labelIndex == towerIndex - LAST_GAP_INDEX )
					{
						towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.BOTTOM ];
						towerItem.uiSprite.MakePixelPerfect();
					}
					else
					{
						towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.DUMMY ];
					}
					towerItem.towerLabel.text = string.Empty;
				}
			}
			else
			{
				towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.UNABLE ];
				// Indexes above 99 lie past the top. Example: towerIndex 98 gives slots 95 to 101,
				// where 100 (98 + 2) is the top cap and 101 is a dummy. towerIndex 99 makes 101
				// the cap, with 100 and 102 as dummies.
				if ( labelIndex > MAX_TOWER_STAGE - 1 )
				{
					if ( labelIndex == towerIndex + LAST_GAP_INDEX )
					{
						towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.TOP ];
						towerItem.uiSprite.MakePixelPerfect();
					}
					else
					{
						towerItem.uiSprite.spriteName = STR_TOWER_BUTTON_SPRITE[ (int)eTOWER_BUTTON.DUMMY ];
					}
					towerItem.towerLabel.text = string.Empty;
				}
			}
			towerItem.SetStageIndex( labelIndex );
			oneItem.gameObject.name = "TowerIndex_" + labelIndex.ToString();
			towerItem.gameObject.SetActive( true );
			// The tiles are display-only: their buttons are disabled even though a click listener
			// is attached.
			towerItem.uiButton.isEnabled = false;

			objectList.Add( i, oneItem );
		}

		// Waits one more frame so every tile exists before sorting and resetting the scroll
		// position.
		yield return new WaitForEndOfFrame();
		wrapContent.SortBasedOnScrollMovement();
		uiScrollView.ResetPosition();

		RefreshMeterPosition();

		StartCoroutine( TowerPanelAlpha( 0.5f ) );
	}

	/// <summary>
	/// Raises both panels' alpha linearly from 0 to 1 over alphaTime seconds. Time can overshoot 1
	/// on the last frame, so both values are set to exactly 1 afterwards.
	/// </summary>
	IEnumerator TowerPanelAlpha ( float alphaTime )
	{
		float time = 0.0f;

		while ( time < 1.0f )
		{
			time += Time.deltaTime / alphaTime;

			scrollViewPanel.alpha = time;
			clearMeterPanel.alpha = time;

			yield return null;
		}
		
		scrollViewPanel.alpha = 1.0f;
		clearMeterPanel.alpha = 1.0f;
	}

	void RefreshMeterPosition ()
	{
		// Each meter is placed by linear interpolation between the bottom and top markers, as a
		// fraction of 100 floors. Example: towerIndex 49 gives 50 × 0.01 = 0.5, which is halfway.
		float topY = meterTopPosition.localPosition.y;
		float bottomY = meterBottomPosition.localPosition.y;

		int totalIndex = towerIndex + 1;
		float moveY = ( topY - bottomY ) * ( totalIndex * 0.01f ) + bottomY;

		Vector3 movePos = new Vector3( currentMeter.localPosition.x, moveY, 1.0f );
		currentMeter.localPosition = movePos;

		// When the value read with true equals towerIndex or exceeds 99, the best meter is hidden.
		// Otherwise it is placed at that value. The buff is now × 0.1 with at most one decimal: 25
		// gives "2.5%" and 100 gives "10%".
		int now = ZCV.m.gameData.GetTowerStage( checkWorld, true );
		if ( towerIndex == now || now > MAX_TOWER_STAGE - 1 )
		{
			bestMeter.gameObject.SetActive( false );
			lbl_BuffPercent.gameObject.SetActive( true );
			lbl_BuffPercent_Now.text = "[00c6ff]" + string.Format("{0:0.#}", ( now * 0.1f ) ) + "%";
		}
		else
		{
			bestMeter.gameObject.SetActive( true );
			moveY = ( topY - bottomY ) * ( now * 0.01f ) + bottomY;
			movePos = new Vector3( bestMeter.localPosition.x, moveY, 1.0f );
			lbl_BuffPercent.text = "[00c6ff]" + string.Format("{0:0.#}", ( now * 0.1f ) ) + "%";
			lbl_BuffPercent_Now.gameObject.SetActive( false );
			bestMeter.localPosition = movePos;
		}
	}

	void RemoveAllObjectList ()
	{
		foreach ( KeyValuePair<int, GameObject> obj in objectList )
		{
			// DestroyImmediate removes each tile at once, so old tiles are gone before new ones
			// are added under wrapContent.
			GameObject.DestroyImmediate( obj.Value );
		}
		objectList.Clear();
	}

	public void OnInitializeItem ( GameObject go, int wrapIndex, int realIndex )
	{
	}
	
    public override void OnButtonClick(GameObject senderObject)
    {
		// Cleared on every click; StartInvade sets it again only when a battle is entered.
		ZCV.m.isTowerStage = false;
		if ( senderObject.name == "Button_back" )
		{
			ZCV.m.stageType = eSTAGETYPE.stage;
			UISoundSing.m.uiSoundManager.SetBG ( UISOUND.TITLE_WORLDMAP , false );
			base.OnButtonClick( senderObject );	
		}
		else if ( senderObject.name == "Button_Invade" )
		{
			if ( isComplete == false )
			{
				// The loading overlay is shown before StartInvade waits a frame and pushes the
				// battle-ready layer.
				MSing.m.popupManager.SetLoadingEnable( true, -1 );
				StartCoroutine( StartInvade() );	
			}
		}
		else if ( senderObject.name == "Button_Reset" )
		{
			// The confirmation text is formatted with the reset price and the ruby currency;
			// BuyProcess handles the answer.
			MSing.m.popupManager.AddPopupButton( PopupManager.BUTTON.NO_YES, string.Format( Localization.Get("TOWER_RESET"), ZCV.m.xmlManager.GetPlayInfoParser().GetTowerResetPrice(), eNET_GAMEDATA.RUBY ), BuyProcess );
		}
    }

	IEnumerator StartInvade ()
	{
		yield return new WaitForEndOfFrame();

		// Stage type, floor index and stage info are published on ZCV.m for the battle-ready layer
		// pushed below.
		ZCV.m.stageType = eSTAGETYPE.tower;
		ZCV.m.stageIndex = towerIndex;
		ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo( towerIndex );
		ZCV.m.isTowerStage = true;

		_layerController.PushLayer( eLAYER.BATTLE_READY, this, false, false );
	}

	void BuyProcess ( GameObject go, int close )
	{
		// Acts only when close exceeds ZCV.MAIN_INDEX and the ruby purchase returns true. The
		// world's floor is then set to 0 and saved, and Initialize rebuilds the screen starting
		// from floor 1.
		if ( close > ZCV.MAIN_INDEX )
		{
			if ( MSing.m.layerController.goldRubyRunLayer.BuyProcess( eNET_GAMEDATA.RUBY , ZCV.m.xmlManager.GetPlayInfoParser().GetTowerResetPrice() ) == true )
			{
				ZCV.m.gameData.SetTowerStage( checkWorld, 0 );
				ZCV.m.gameData.SaveData();
				Initialize();
			}
		}
	}
}

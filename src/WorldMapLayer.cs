/*
 * Runs the world-map menu. Initialize settles the selected world, shows at most one pending
 * notice, updates the tower button and finally reaches SetWorldmap, which puts the main camera on
 * the current chapter's marker. Each camera move runs MoveToPosition, which blends the position
 * and orthographic size. When it finishes, it stores the chapter index and adds the stage-map
 * co-layer for that chapter. nowWorldmap, cameraMoveFlag and ZCV.m.lastCameraPos are shared across
 * these steps, and the left and right buttons wrap between chapters 0 and 9. The review popup runs
 * a grant-reward, wait, then open-link sequence.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Title : 맵 선택 레이어
/// Description : 
/// </summary>
public class WorldMapLayer : ZLayer
{															 
	const string BUTTON_STAGE = "Button_stage";
	const string BUTTON_STAGE_PARSE = "Button_stage_{0:00}";

	/// <summary>
	/// 월드맵
	/// </summary>
	private enum eSETWORLDMAP
	{
		WORLDMAP_00,						
		WORLDMAP_01,
		WORLDMAP_02,
		WORLDMAP_03,
        WORLDMAP_04,
        WORLDMAP_05,
        WORLDMAP_06,
        WORLDMAP_07,
        WORLDMAP_08,
        WORLDMAP_09,
		MAX,
	}
    /// <summary>
    /// Indexed by (int) of the selected world in UpdateUIButtonFinal, so only world values 0 to 3
    /// have an entry.
    /// </summary>
    readonly string[] STR_TOWER_SPRITE = new string[]{"TowerMission","TowerMission_Master","TowerMission_Hell","LevelSelect_Dummy"};

    /// <summary>
	/// 일자형 패널
	/// </summary>
	public UIPanel popup_Worldmap_Total = null;
    public UILabel stageLevelText = null;
    public UILabel worldText = null;

    /// <summary>
    /// 월드맵 스테이지 위치
    /// </summary>
    public Transform[] worldMapPosition = null;

	/// <summary>
	/// Worldmap sprite
	/// </summary>
	public UIButton towerSprite = null;

	public GameObject popup_PVPAble = null;
	public UILabel lbl_PVPAble = null;
	public GameObject popup_BuySquad = null;
	public UILabel lbl_BuySquad = null;

    /// <summary>
    /// 씬 진입시 가장 먼저 보여줄 월드맵(진행도에 따라 변함)
    /// </summary>
    private int nowWorldmap = (int)eSETWORLDMAP.WORLDMAP_00;
	/// <summary>
	/// Set false at the start of Initialize and true once the layers and selected world are in
	/// place.
	/// </summary>
	public bool isReady = false;
    /// <summary>
    /// Kept so ResetCameraPos can stop the move started by SetWorldmap.
    /// </summary>
    private IEnumerator routine_MoveToPosition;
    //카메라 위치 
	private bool cameraMoveFlag = false;
	/// <summary>
	/// Blocks another open or close of the world popup while Popup_Alpha is fading.
	/// </summary>
	private bool worldmapPopupFlag = false;
	public Popup_LevelSelect popup_LevelSelect = null;

	/// <summary>
	/// Target orthographic size for chapters 0 to 9, read by MoveToPosition with nowWorldmap, so it
	/// needs one entry for each chapter the wrap can reach.
	/// </summary>
	private float[] cameraSize = new float[] { 1.7f, 1.54f, 1.9f, 1.61f, 1.84f, 2.43f, 2.12f, 2.14f, 1.75f, 1.87f };

	private int maxChapter = 0;
	private int maxEnableChaper = 0;

	bool rewardCallback = false;

	readonly Vector3 cameraOriginalPos = new Vector3(0f, 0.0f, -10.0f);
	/// <summary>
	/// Stage count needed in the normal world before the tower button is enabled.
	/// </summary>
	readonly int UNLOCK_TOWER_STAGE = 20;

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Initialize()
    {
		isReady = false;
        base.Initialize();
        _layerController.worldmapLayer = this;

		UISoundSing.m.uiSoundManager.SetBG ( UISOUND.TITLE_WORLDMAP , false );
		_layerController.AddCoLayer(eLAYER.HUD);
		popup_LevelSelect.gameObject.SetActive(false);
		popup_Worldmap_Total.gameObject.SetActive( false );
		// 게임 상태값을 월드맵에 적용하여 초기화시킴
		eWORLD world = eWORLD.MAX;
		// An unset world type (MAX) is first filled from saved data.
		if ( ZCV.m.worldType == eWORLD.MAX )
		{
			ZCV.m.worldType = ZCV.m.gameData.GetWorld();
		}

		// Until SetWorldmap marks the first visit as done, the world comes from ZCV.m.worldType;
		// after that, the saved selected world is kept.
		if ( ZCV.m.isFirsttimeWorldmap == false )
		{
			world = ZCV.m.worldType;
		}
		else
		{
			world = ZCV.m.gameData.GetSelectWorld();
		}

		// All tutorial checks must pass and isTowerAble must be set. The flag is then cleared, so
		// the tower-click tutorial step is triggered only once.
		if ( _layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP)
				&& _layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP) 
				&& _layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.GO_BATTLE_CAMP_BEFORE_DIALOG ) 
				&& ZCV.m.isTowerAble == true )
		{
			ZCV.m.isTowerAble = false;
			_layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.TOWERMISSION_TOWER_CLICK_BEFORE_DIALOG );
		}

		// Must come before UpdateUIButton, which reads the selected world for the chapter count
		// and the tower sprite, then calls SetWorldmap.
		ZCV.m.gameData.SetSelectWorld( world );
		UpdateUIButton();

        MSing.m.worldMapObject.SetActive(true);

		// Coming back from a tower battle goes straight back to the tower layer, with the HUD and
		// stage map removed.
		if ( ZCV.m.stageType == eSTAGETYPE.tower )
		{
			_layerController.PushLayer(eLAYER.TOWER, this, false, false);
			_layerController.RemoveCoLayer(eLAYER.HUD);
			_layerController.RemoveCoLayer(eLAYER.STAGEMAP);
		}

		isReady = true;

		if ( ZCV.m.isSquadUpgradeTutorial == true )
		{
			_layerController.tutorialManager.CheckTutorialState(TutorialManager.eTUTORIAL_STATE.TUTORIAL_02_START);

			// The squad-upgrade tutorial flags are cleared after triggering its start, so it runs
			// once per set flag.
			ZCV.m.forceNextStageEnter = false;
			ZCV.m.isSquadUpgradeTutorial = false;
		}
		if(ZCV.m.questManager.ChecSuccess())
		{
			MSing.m.popupManager.AddPopupOK( Localization.Get( "HAS_QUEST_COMPLETE" ), null);
		}
    }

    /// <summary>
    /// 월드맵 위치 설정
    /// </summary>
    void SetWorldmap()
    {
        //현재 비주얼상의 맵 인덱스확인
        nowWorldmap = ZCV.m.lastCameraPos;
        //최초실행시(StageIndex값을 확인)
        if (ZCV.m.isFirsttimeWorldmap == false)
        {
            //시점 끝내기
            ZCV.m.isFirsttimeWorldmap = true;
			// On the first visit the camera starts on the highest unlocked chapter. Example: stage
			// 25 gives maxEnableChaper 3, so chapter index 2.
			nowWorldmap = maxEnableChaper - 1;
            ZCV.m.lastCameraPos = nowWorldmap;
		}
		int lastChapterIndex = (int)eSETWORLDMAP.WORLDMAP_09;
		if (nowWorldmap == lastChapterIndex && ZCV.m.lastCameraPos != lastChapterIndex)
		{
			nowWorldmap = ZCV.m.lastCameraPos;
		}

		// With no markers assigned, the list is filled from the children of the world-map
		// transform, in child order.
		if (worldMapPosition.Length == 0)
        {
            worldMapPosition = new Transform[MSing.m.worldMapTransform.transform.childCount];
            for (int i = 0; i < worldMapPosition.Length; i++)
            {
                worldMapPosition[i] = MSing.m.worldMapTransform.transform.GetChild(i);
            }
        }

        // The camera is snapped to the marker and then moved from there to the same point. The
        // coroutine therefore only blends the orthographic size and runs its end-of-move steps:
        // the title text and the stage-map co-layer.
        Camera.main.transform.position = worldMapPosition[ZCV.m.lastCameraPos].position;
        routine_MoveToPosition = MoveToPosition(Camera.main.transform.position, worldMapPosition[ZCV.m.lastCameraPos].position, 0.3f);
        StartCoroutine(routine_MoveToPosition);
    }

	// 메인화면으로 다시 돌아왔을 때 카메라 초기위치로
	public void ResetCameraPos ()
	{
		// Hides the world map and stops the pending SetWorldmap move, so it cannot reposition the
		// camera afterwards. The menu camera's position and size are then restored.
		MSing.m.worldMapObject.SetActive( false );
		if ( routine_MoveToPosition != null )
		{
			StopCoroutine( routine_MoveToPosition );
		}
		Camera.main.transform.position = cameraOriginalPos;
		Camera.main.orthographicSize = 3.6f;
	}

    /// <summary>
    /// 버튼 클릭시 이벤트 처리
    /// </summary>
    /// <param name="senderObject">클릭 오브젝트</param>
    public override void OnButtonClick(GameObject senderObject)
    {
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		// Plays the click sound and runs the base handling for every button before the name
		// checks.
		base.OnButtonClick( senderObject );

		if ( senderObject.name == "Button_InductionCenter" )
		{
			_layerController.PushLayer(eLAYER.INDUCTION_CENTER, this, false, false );
		}
		else if ( senderObject.name == "Button_LevelSelect" )
		{
			popup_LevelSelect.gameObject.SetActive(true);
			popup_LevelSelect.Initialize();
		}
		else if ( senderObject.name == "Button_Left" )
		{
			if ( cameraMoveFlag == false )
			{
				cameraMoveFlag = true;
				// 스테이지맵 제거
				_layerController.RemoveCoLayer( eLAYER.STAGEMAP );
				nowWorldmap--;
				// Wraps around: 0 − 1 = −1 becomes 9.
				if ( nowWorldmap > 9 )
				{
					nowWorldmap = 0;
				}
				else if ( nowWorldmap < 0 )
				{
					nowWorldmap = 9;
				}
				StartCoroutine( MoveToPosition( Camera.main.transform.position, worldMapPosition[ nowWorldmap ].position, 0.3f ) );
			}
		}
		else if ( senderObject.name == "Button_Right" )
		{
			if ( cameraMoveFlag == false )
			{
				cameraMoveFlag = true;
				// 스테이지맵 제거
				_layerController.RemoveCoLayer( eLAYER.STAGEMAP );
				nowWorldmap++;
				// Wraps around: 9 + 1 = 10 becomes 0.
				if ( nowWorldmap > 9 )
				{
					nowWorldmap = 0;
				}
				else if ( nowWorldmap < 0 )
				{
					nowWorldmap = 9;
				}
				StartCoroutine( MoveToPosition( Camera.main.transform.position, worldMapPosition[ nowWorldmap ].position, 0.3f ) );
			}
		}
		else if ( senderObject.name == "Button_back" )
		{
			ResetCameraPos();
			_layerController.RemoveCoLayer( eLAYER.STAGEMAP );
		}
		else if ( senderObject.name == "Button_Worldmap_Total" )
		{
			// Open and close share one flag, so a close pressed during the open fade is ignored.
			if ( worldmapPopupFlag == false )
			{
				StartCoroutine( Popup_Alpha(true, 0.5f) );
				worldmapPopupFlag = true;
			}
		}
		else if ( senderObject.name == "Button_Worldmap_Close" )
		{
			if ( worldmapPopupFlag == false )
			{
				StartCoroutine( Popup_Alpha(false, 0.5f) );
				worldmapPopupFlag = true;
			}
		}

		else if ( senderObject.name == "Button_Tower" )
		{
			_layerController.PushLayer(eLAYER.TOWER, this, false, false );
			_layerController.RemoveCoLayer(eLAYER.HUD);
			_layerController.RemoveCoLayer(eLAYER.STAGEMAP);
		}
		else if ( senderObject.name == "Button_GoPVP" )
		{
			_layerController.PushLayer(eLAYER.PVP, this, false, false );
			_layerController.RemoveCoLayer(eLAYER.HUD);
			_layerController.RemoveCoLayer(eLAYER.STAGEMAP);
		}
		else if ( senderObject.name == "Button_GoSquadBuy" )
		{
			_layerController.PushLayer(eLAYER.SQUAD_STORE, this, false, false );
			_layerController.RemoveCoLayer(eLAYER.HUD);
			_layerController.RemoveCoLayer(eLAYER.STAGEMAP);
		}
    }

	IEnumerator Popup_Alpha ( bool isOpen, float timeToMove )
	{
		float time = 0.0f;
		
		// Opening shows the popup, hides the HUD and raises alpha over timeToMove seconds. Closing
		// lowers alpha, then hides the popup and restores the HUD. Either way, the flag is cleared
		// at the end.
		if ( isOpen ) 
		{
			popup_Worldmap_Total.gameObject.SetActive( true );
			_layerController.RemoveCoLayer(eLAYER.HUD);
			popup_Worldmap_Total.alpha = 0.0f;

			while ( time < 1.0f )
			{
				time += Time.deltaTime / timeToMove;
				popup_Worldmap_Total.alpha = time;
				yield return null;
			}
		}
		else
		{
			while ( time < 1.0f )
			{
				time += Time.deltaTime / timeToMove;
				popup_Worldmap_Total.alpha = 1.0f - time;
				yield return null;
			}

			popup_Worldmap_Total.alpha = 0.0f;
			popup_Worldmap_Total.gameObject.SetActive( false );
			_layerController.AddCoLayer(eLAYER.HUD);
		}

		worldmapPopupFlag = false;
	}

	IEnumerator MoveToPosition( Vector3 from, Vector3 to, float timeToMove )
    {
        float time = 0f;
		float tempCameraSize = Camera.main.orthographicSize;
        // time runs from 0 to 1 over timeToMove seconds. Vector3.Slerp and Mathf.Lerp clamp at 1,
        // so an overshoot on the last frame still lands on the target.
        while (time < 1)
        {
            time += Time.deltaTime / timeToMove;
			
			Camera.main.transform.position = Vector3.Slerp(from, to, time);
			Camera.main.orthographicSize = Mathf.Lerp(tempCameraSize, cameraSize[nowWorldmap], time);
            yield return null;
        }
		// Further left or right presses stay blocked for 0.1 s after arrival.
		yield return new WaitForSeconds(0.1f);
		cameraMoveFlag = false;

		StringBuilder strChapterTitleKey = new StringBuilder();
		strChapterTitleKey.Length = 0;
		// Example: chapter index 0 gives the key "STR_CHAPTER_TITLE_01".
		strChapterTitleKey.AppendFormat("STR_CHAPTER_TITLE_{0:00}",(nowWorldmap+1));
		
		stageLevelText.text = Localization.Get(strChapterTitleKey.ToString());
		worldText.text = Localization.Get( ZCV.m.gameData.GetSelectWorld().ToString() );
		if ( nowWorldmap < (int)eSETWORLDMAP.MAX )
        {
			_layerController.chapterIndex = nowWorldmap;
            _layerController.AddCoLayer(eLAYER.STAGEMAP);
			// Saving the chapter here lets SetWorldmap return to it the next time the layer is
			// shown.
			ZCV.m.lastCameraPos = nowWorldmap;
        }
    }
	
	/// <summary>
	/// 메뉴로 돌아오거나 다른레이어로 돌아왔을 때 최초 UI 갱신
	/// </summary>
	public void UpdateUIButton ()
	{
		if ( MSing.m.stageMapLayer != null )
		{
			MSing.m.stageMapLayer.gameObject.SetActive( false );
		}

		// Ten stages per chapter: 0 to 9 give 1 chapter, and 25 gives 3.
		maxEnableChaper = ZCV.m.gameData.GetStage( ZCV.m.gameData.GetSelectWorld() ) / 10 + 1;

		popup_PVPAble.SetActive(false);
		popup_BuySquad.SetActive(false);
		// Handles one notice per call: the PVP flag first, then squad purchase, then market
		// review. When the PVP flag is set, only the tutorial check runs, and it clears the flag
		// when it returns true.
		if ( ZCV.m.isPVPAble )
		{
			// 튜토리얼 진행중일때는 PVP알림 따로 시전할수있도록
			if ( MSing.m.layerController.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.PVP_OPEN_BEFORE_DIALOG ) == true )
			{
				ZCV.m.isPVPAble = false;
			}
		}
		else if ( ZCV.m.buySquad == true )
		{
			popup_BuySquad.SetActive(true);
			lbl_BuySquad.text = Localization.Get("BUY_MORE_SQUAD");
			ZCV.m.buySquad = false;
		}
		else if ( ZCV.m.marketScore == true && ZCV.m.adminDataManager.isMarketReviewEnable == true )
		{
			ZCV.m.marketScore = false;
			string desc = (string.Format( Localization.Get( "REVIEW_DESC" ), ZCV.m.xmlManager.GetPlayInfoParser().GetMarketReward() ) );
			MSing.m.popupManager.AddPopupButton( PopupManager.BUTTON.OK, desc, Popup_close_Market  );
		}

		UpdateUIButtonFinal();
	}

	void Popup_close_Market(GameObject go, int close)
	{
		// A positive close grants rubies through the reward manager and lets CheckCallBack wait
		// for success. Otherwise the market reward is recorded as 1 and saved without granting
		// anything.
		if ( close > 0 )
		{
			MSing.m.popupManager.AddLoading();
			ZCV.m.marketScore = false;
			InventoryData reward = new InventoryData();
			reward.itemType = eITEM.RUBY;
			reward.subType = ZCV.MAIN_INDEX;
			reward.count = ZCV.m.xmlManager.GetPlayInfoParser().GetMarketReward();

			ZCV.m.rewardManager.Reward( reward, Localization.Get( "REVIEW_REWARD" ), null, RewardCallback );
			StartCoroutine( CheckCallBack() );
		}
		else
		{
			ZCV.m.gameData.SetMarketReward( 1 );
			ZCV.m.gameData.SaveData();
		}
	}

	void SendURL()
	{
		string url = string.Empty;
		url = ZCV.m.xmlManager.GetPlayInfoParser().GetMarketUrl();
		Debug.LogWarning( url );
		Application.OpenURL( url );

		// The reward popup is scheduled by method name three seconds after the link opens.
		Invoke( "OpenRewardPopup", 3.0f );
	}

	void OpenRewardPopup()
	{	
		MSing.m.popupManager.AddPopupButton( PopupManager.BUTTON.OK, Localization.Get("REVIEW_REWARD_POPUP"), null );
	}
	void RewardCallback(eNETCODE netCode)
	{
		// Only success sets the flag; any other code leaves CheckCallBack waiting.
		if ( netCode == eNETCODE.SUCCESS )
		{
			rewardCallback = true;
		}
	}

	IEnumerator CheckCallBack()
	{
		// Polls every frame. Only after a successful reward is the flag recorded and saved, the
		// loading removed and the link opened.
		while ( !rewardCallback )
		{
			yield return new WaitForEndOfFrame();
		}
		ZCV.m.gameData.SetMarketReward( 1 );
		ZCV.m.gameData.SaveData();
		MSing.m.popupManager.RemoveLoading();
		SendURL();
	}

	void UpdateUIButtonFinal()
	{
		// 타워 버튼 (Mode, Difficulty)
        if (ZCV.m.gameData.GetStage(eWORLD.NORMAL) >= UNLOCK_TOWER_STAGE)
        {
            towerSprite.isEnabled = true;
            towerSprite.normalSprite = STR_TOWER_SPRITE[(int)ZCV.m.gameData.GetSelectWorld()];
            towerSprite.GetComponent<UISprite>().spriteName = STR_TOWER_SPRITE[(int)ZCV.m.gameData.GetSelectWorld()];
        }
        else
        {
            towerSprite.isEnabled = false;
            towerSprite.normalSprite = "TowerMission_Disable";
            towerSprite.GetComponent<UISprite>().spriteName = "TowerMission_Disable";
        }
		// Every UpdateUIButton call ends here, so each call also repositions the camera and
		// restarts the move.
		SetWorldmap();
	}
}

/*
 * Keeps one persistent ZCV object that owns the game's data components and managers, and brings
 * them up through a staged startup machine driven by Update. Each frame, Update runs one step of
 * the current stage's Initialize method, which advances the static subState and finally sets that
 * stage's stateReady slot. Update then moves state on and resets subState, going through INIT,
 * FIXED_DATA, FIRSTTIME_DATA, MYDATA, MANAGER and READY. Later stages read zNetwork, which INIT
 * sets up, so the order matters. The class also routes the Escape key per scene, reports the first
 * exception, and restarts from the title scene on network errors.
 */
using UnityEngine;
using System.Text;
using SimpleJson;

public class ZCV : ZBase
{
	public const int INVALID = -1;
	public const int Z_ODER_PRECISE = -100;	// 0.0001 * 100 = 0.01
	public const int DESIGN_WIDTH = 1280;
	public const int DESIGN_HEIGHT = 720;
	public const int MAX_MATRIX_X = 57;
	public const int MAX_MATRIX_Y = 15;
	public const int MAX_AVAILABLE_AREA_X = 10;
	public const int MAX_AVAILABLE_AREA_Y = 15;
	public const int MAX_ADDON_COUNT = 4;
	public const float ONE_SECOND = 1f;
	public const int ONE_MINUTE = 60;
	public const float NORMAL_TIME_SCALE = 1.2f;
	public const float FAST_TIME_SCALE = 1.6f;

	public const int MAGE_UNLOCK_STAGE = 50;
	public const int ROGUE_UNLOCK_STAGE = 70;

	public enum eSCENE
	{
		TITLE = 0,
		MAIN,
		GAME,
		LOADING,
		HERO_OLYMPIC,
		BATTLEREADY,
		MAX,
	}
	/// <summary>
	/// Set only when the machine passes READY and cleared by Reset; as a static, it stays with the
	/// static startup state across scene loads.
	/// </summary>
	static public bool isReady = false;

	public static eLAYER startMenuLayer = eLAYER.MAX;	// 인박스 레이어에서 메뉴 연다고 설정해주면 그 레이어로 다이렉트로 연다.
	public bool showPausePopup = true; // 타이틀을 나가고 들어와도 팝업창이 나타나지 않게함. 앱을 껐다 들어오면 팝업창이 나타나도록 함.
	public eWORLD worldType = eWORLD.MAX;
	public eWORLD newWorld = eWORLD.MAX;
	public static bool isTryLoginGoogle = true;
	public int lastLoadingTip = -1;
	public eREALMGAUGE finalRealmGauge = eREALMGAUGE.MAX;
	public bool disableBackbutton = false;
	private bool debugEnable = false;

	public ZNetwork		zNetwork = null;
	public ZNetLogger	logger = null;

	public GCMManager			pushManager = null;
	public IAPManager			iapManager = null;
	public AdminDataManager		adminDataManager = null;
	public FriendListController	flc = null;
	public QuestManager			questManager = null;
	public RecordManager		recordManager = null;
	public PvpDataManager		pvpDataManager = null;
	public ShopItemManager		shopItemManager = null;
	public InboxManager			inboxManager = null;
	public BattleReadyManager	battleReadyManager = null;

	public FBHandler	fbHandler = null;
	
	public XmlManager	xmlManager = null;

	public FirsttimeParser	firsttimeParser = null;

	public MyUserInfo					myUserInfo = null;
	public MyAdminInboxData				myAdminInboxData = null;
	public GameData						gameData = null;
	public MySquadData					squadData = null;
	public MyHeroData					heroData = null;
	public MyInventoryData				myInventoryData = null;
	private RewardManager				_rewardManager = null;
	/// <summary>
	/// Created on first read as a child of thisTransform and then cached; chapterParserManager
	/// below follows the same pattern.
	/// </summary>
	public RewardManager rewardManager
	{
		get {
			if(_rewardManager == null)
			{
				GameObject go = new GameObject("RewardManager");
				go.transform.parent = thisTransform;
				_rewardManager = go.AddComponent<RewardManager>();
			}

			return _rewardManager;
		}
	}
	public MyPrisonerDataController		myPrisonerDataController = null;
	public TimeController				timeController = null;

	public StageClearDataManager		myStageClearDataManager = null;

	private ChapterParserManager		_chapterParserManager = null;
	public ChapterParserManager chapterParserManager
	{
		get {
			if( _chapterParserManager == null )
			{
				GameObject go = new GameObject("ChapterParserManager");
				go.transform.parent = thisTransform;
				_chapterParserManager = go.AddComponent<ChapterParserManager>();
			}
			
			return _chapterParserManager;
		}
	}	

	public eSTAGETYPE					stageType				= eSTAGETYPE.MAX;
	public int							stageIndex				= 0;
	public int							stageRandIndex			= 0;
	public StageObstacle				playStageInfo			= null;	// 현재 스테이지 정보
	
	public int							lastCameraPos		= 0;
	
	public bool							isTowerStage				= false;
	public bool							isPVPStage				= false;
	public bool							isFirstLoot				= false;
	public bool							isFirsttimeWorldmap		= false;
	public eHEROPREFAB					encounterHero			= eHEROPREFAB.MAX;
	public bool							isTransStage			= false;
	public int							pvpWinCount				= 0;
	public bool 						forceNextStageEnter		= false;
	public bool							isHeroEncounter			= false;
	public bool							isSquadUpgradeTutorial	= false;
	public bool							enemyGod				= false;		// 적도 체력을 표시 안함.
	public bool							isPVPAble				= false;
	public bool							isTowerAble				= false;
	public bool							buySquad				= false;
	public bool							marketScore				= false;		// 스테이지 보상 마켓 점수
	public bool							forceWorldmapStage		= false;
	public int							heroOlympic_Level		= 0;
	public int							heroOlympic_Index		= 0;				// 마왕, 수호신 전
	public eHEROPREFAB					heroOlympic_Unit		= eHEROPREFAB.MAX;
	public bool							heroOlympic_Dummy		= false;
	public bool							isTutorial				= false;

	public ZCV.eSCENE nextLevel = ZCV.eSCENE.MAIN;

	public bool isMageUnlock = false;
	public bool isRogueUnlock = false;

	/// <summary>
	/// Counts server errors during INIT; step 0 of Initialize zeroes it and step 3 compares it
	/// against 3.
	/// </summary>
	int tryCount = 0;

	private static ZCV _m;

	// 모닝타임 체크용..
	public float sinceTimeGap = 0f;

	/// <summary>
	/// Scene names in eSCENE order, sized by MAX. GetSceneStr indexes this array directly, so a new
	/// scene needs its name at the same position, and passing MAX throws IndexOutOfRangeException.
	/// </summary>
	static string[] STR_SCENE = new string[(int)ZCV.eSCENE.MAX]
	{
		"title",
		"menu",
		"game",
		"loading",
		"heroOlympics",
		"BattleReady",
	};

	static public readonly int MAIN_INDEX = 0;
	static public readonly int ACTIVEDATA_INDEX = 1;

	static public readonly string STR_BASE_LOCATION_DATA			= "data/";
	static public readonly string STR_BASE_LOCATION_ACTIVE			= "data/active/";
	static public readonly string STR_BASE_LOCATION_PASSIVE			= "data/passive/";
	static public readonly string STR_BASE_LOCATION_HERO_ACTIVE		= "data/heroactive/";
	static public readonly string STR_BASE_LOCATION_PREFAB			= "prefab/";
	static public readonly string STR_BASE_LOCATION_PREFAB_MENU		= "prefab_menu/";
	static public readonly string STR_BASE_LOCATION_SOUND			= "sound/";
	static public readonly string STR_BASE_LOCATION_DIALOG_SPRITE	= "dialog_Sprite/";

	static public readonly string STR_NUMBER_FORMAT	= "{0:#,##0.#}";

	private static string STR_FIRSTDATA_FILE = "firstdata";

	public enum eZCV_STATE
	{
		INIT = 0,
		FIXED_DATA,
		FIRSTTIME_DATA,
		MYDATA,
		MANAGER,
		READY,
		MAX,
	};

	/// <summary>
	/// Startup progress is static and shared. Start and Reset both rewind it to INIT with every
	/// stateReady slot false, and Update advances it.
	/// </summary>
	private static eZCV_STATE state = eZCV_STATE.INIT;
	private static int subState = 0;
	private static bool[] stateReady = new bool[(int)eZCV_STATE.MAX];

	static public string GetSceneStr(ZCV.eSCENE scene)
	{
		return STR_SCENE[(int)scene];
	}

	/// <summary>
	/// Returns the singleton, creating a bare ZCV GameObject if none exists. AddComponent runs
	/// Awake at once, and Awake already stores the new component in _m. The warning only appears
	/// when Debug.useLogWarning is on.
	/// </summary>
	static public ZCV m
	{
		get
		{
			if (_m == null)
			{
				string typeStr = "ZCV";
				
				Debug.LogWarning(typeStr + ": No singleton exists! Creating new one.");
				
				GameObject go = new GameObject(typeStr);
				_m = go.AddComponent<ZCV>() as ZCV;
			}
			return _m;
		}
	}

	/// <summary>
	/// The first instance claims _m and survives scene loads. A later duplicate removes only its
	/// ZCV component and leaves its GameObject in place.
	/// </summary>
	public override void Awake()
	{
		if (_m == null)
		{
			_m = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (_m != this)
		{
			Debug.LogWarning("A singleton already exists! Destroying new one.");
			Destroy(this);
		}
	}

	/// <summary>
	/// Blocks the Escape handler, leaves the destination in nextLevel and loads the loading scene
	/// by build index 3 ((int)LOADING), so the build order must match eSCENE.
	/// </summary>
	public void LoadScene(ZCV.eSCENE scene)
	{
		disableBackbutton = true;

		m.nextLevel = scene;
		Application.LoadLevelAsync((int)ZCV.eSCENE.LOADING);
	}

	/// <summary>
	/// Registers HandleLog for every Unity log message, targets 60 frames per second (ONE_MINUTE is
	/// 60) and keeps the screen from sleeping.
	/// </summary>
	public void Start()
	{
		for( int i = 0; i < stateReady.Length; ++i)
			stateReady[i] = false;

		state = eZCV_STATE.INIT;

		Application.RegisterLogCallback(HandleLog);	

		Application.targetFrameRate = ONE_MINUTE;

		Application.backgroundLoadingPriority = ThreadPriority.Low;

		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// HandleLog fills these with the first exception's message and stack trace.
	/// </summary>
	public string output = string.Empty;
	public string stack = string.Empty;
	private bool firstHandleLog = false;

	/// <summary>
	/// Acts only on exceptions, and only on the first one. Debug builds print the message and stack
	/// to the NGUI debug overlay. Other builds put a loading overlay over the menu or game scene,
	/// end the session on the logger, append the tutorial state and send a crash report. Without a
	/// logger, nothing is sent.
	/// </summary>
	public void HandleLog(string logString, string stackTrace, LogType type)
	{
		if( type == LogType.Exception )
		{
			if( firstHandleLog == false )
			{
				// Set before reporting, so later exceptions never start a second report.
				firstHandleLog = true;
				output = "Oh My God T_T : " + logString + " *[TYPE]* " + type.ToString() + " 개발자를 살려주세요 ㅠㅠ.." ;
				stack  = stackTrace;

				if(Debug.isDebugBuild)
				{
					NGUIDebug.Log(output);
					NGUIDebug.Log(stack);
				}
				else
				{
					if(Application.loadedLevelName.Contains(GetSceneStr(eSCENE.MAIN)))
						MSing.m.popupManager.AddLoading();
					else if(Application.loadedLevelName.Contains(GetSceneStr(eSCENE.GAME)))
						GS.m.popupManager.AddLoading();
					if(logger != null)
					{
						logger.EndGame(null);

						if(m.gameData != null)
							logString = logString + " GetTutorialState() : " + m.gameData.GetTutorialState().ToString();
						logger.LogCrash(logString, stackTrace,	
							(result) =>
							{
								eNETCODE code	= (eNETCODE)ZUtil.TryGetInt("code", result, -1);
								// The process is killed as soon as the crash report call answers,
								// whatever code it returns.
								System.Diagnostics.Process.GetCurrentProcess().Kill();
							}
						);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs at most one initialization step per frame, so a stage with n steps takes at least n+1
	/// frames. For example, FIXED_DATA creates XmlManager on one frame, waits on
	/// xmlManager.isReady, then creates TimeController and sets its slot, and moves state on only
	/// on the following frame. After READY, state reaches MAX, the switch matches nothing, and only
	/// Escape handling remains.
	/// </summary>
	private void Update()
	{
		if(debugEnable)
			NGUIDebug.Log("ZCV: " + state.ToString());

		switch(state)
		{
		case eZCV_STATE.INIT:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize();
			}
			break;
		case eZCV_STATE.FIXED_DATA:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_fixedData();
			}
			break;
		case eZCV_STATE.FIRSTTIME_DATA:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_firsttime();
			}
			break;
		case eZCV_STATE.MYDATA:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_myData();
			}
			break;
		case eZCV_STATE.MANAGER:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_Manager();
			}
			break;
		case eZCV_STATE.READY:
			// When isStandAlone is false, the STANDALONE pref is stored as 1, the flag is set and
			// every data component is saved with no callback. All of these components were created
			// in FIRSTTIME_DATA or MYDATA.
			if (this.zNetwork.isStandAlone == false) 
			{
				PlayerPrefs.SetInt( "STANDALONE", 1);
				PlayerPrefs.Save();
				this.zNetwork.isStandAlone = true;
				this.myUserInfo.SaveData(null);
				this.gameData.SaveData(null);
				this.squadData.SaveData(null); 
				this.myInventoryData.SaveData(null); 
				this.myPrisonerDataController.SaveData(null); 
				this.myStageClearDataManager.SaveData(null);
				this.questManager.SaveData();
				this.inboxManager.SaveData(null);
				this.heroData.SaveData(null);
				this.myAdminInboxData.SaveData(null);
			}

			isReady = true;
			++state;

			if(debugEnable)
				NGUIDebug.Clear();
			break;
		}

		// Escape is ignored while disableBackbutton is set, and LoadScene sets it. Scene checks
		// use Contains on names from GetSceneStr, so menu and game match any loaded scene name
		// that contains them.
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			if(disableBackbutton)
				return;

			if(Application.loadedLevelName.Contains(GetSceneStr(eSCENE.MAIN)))
			{
				PopupBase popup = MSing.m.popupManager.GetTopPopup();
				ZLayer layer = MSing.m.layerController.GetTopLayer();
				// In the menu scene, the back key first closes the top popup, unless it has the
				// default type or is the small loading popup. Otherwise it backs out of any
				// non-main layer, and on the main layer it asks to quit.
				if(popup != null && popup.popupType != default(ePOPUP) && popup.popupType != ePOPUP.LOADING_SMALL)
				{
					popup.PopupClose(0);
				}
				else if( layer != null && layer.layerType != eLAYER.MAIN )
				{
					// Backing out hands the layer a throwaway GameObject named Button_back, as if
					// its back button were clicked. The object is then destroyed at once and any
					// loading overlay is cleared.
					GameObject go = new GameObject();
					go.name = "Button_back";
					layer.OnButtonClick(go);
					DestroyImmediate(go);
					
					MSing.m.popupManager.SetLoadingEnable(false, -1);
					MSing.m.popupManager.RemoveLoading();
				}
				else 
				{
					MSing.m.popupManager.AddPopupExit(Localization.Get("APPLICATION_QUIT"), Popup_QuitDelegate );
				}
			}
			else if(Application.loadedLevelName.Contains(GetSceneStr(eSCENE.GAME)))
			{
				GS gs = GS.m;


				// In the game scene, an open shop inside the rebirth popup is closed first.
				// Otherwise, the key calls ReturnGame when the settings popup is showing and calls
				// its Initialize when it is not.
				if( gs.popup_Rebirth != null && gs.popup_Rebirth.gameObject.activeSelf == true &&
					gs.popup_Rebirth.shopLayer.gameObject.activeSelf == true)
				{
					gs.popup_Rebirth.shopLayer.gameObject.SetActive(false);
				}
				else
				{
					if( gs.gameLayer != null)
					{
						if(gs.gameLayer.popup_setting.gameObject.activeSelf)
							gs.gameLayer.popup_setting.ReturnGame();
						else
							gs.gameLayer.popup_setting.Initialize();
					}
				}
			}
		}
	}


	/// <summary>
	/// Quits only when the exit popup reports a close value above 0.
	/// </summary>
	void Popup_QuitDelegate(GameObject go, int close)
	{
		if(close > 0)
		{
			Debug.LogError("WARBAND EXIT");
			Application.Quit();
		}
	}

	/// <summary>
	/// Reuses NetSing's network client and creates the logger and a Google IAP manager only once,
	/// but reinitializes both on every call. A server error in INIT sends the machine back to step
	/// 1, so each retry runs this again.
	/// </summary>
	void InitNetworkClient()
	{
		if(zNetwork == null)
			zNetwork = NetSing.m.zNetwork;

		if(logger == null)
		{
			GameObject go		= new GameObject("ZNetLogger");
			go.transform.parent	= thisTransform;
			logger				= go.AddComponent<ZNetLogger>();
		}

		logger.Initialize(zNetwork);


		if(iapManager == null)
		{
			{
				GameObject go		= new GameObject("IAPManager");
				go.transform.parent	= thisTransform;
				iapManager			= go.AddComponent<IAPManager_Google>();
			}
		}
		
		iapManager.Initialize();
	}

	/// <summary>
	/// INIT stage: waits for NetSing, sets up the network client, then waits until both network and
	/// IAP report ready. On success it requests server time and marks INIT done without waiting for
	/// the reply. Server errors one to three loop back to step 1. The fourth error makes tryCount
	/// 4, which exceeds 3, so subState moves to 4, which has no case, and the restart popup is
	/// shown.
	/// </summary>
	void Initialize()
	{
		switch(subState)
		{
		case 0:
			{
				tryCount = 0;
				++subState;
			}
			break;
		case 1:
			{
				if( NetSing.m.isReady == true )
				{
					++subState;
				}
			}
			break;
		case 2:
			{
				InitNetworkClient();

				++subState;
			}
			break;

		case 3:
			{
				if( zNetwork.isReady && iapManager.isReady ) 
				{	
					m.logger.StartGame(null);
					m.zNetwork.zNetData.GetTime(
						(result) =>
						{
							eNETCODE code = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
							if(code == eNETCODE.SUCCESS)
							{
								// A missing time field falls back to STR_DEFAULT_DATE. On any code
								// other than SUCCESS, serverTime and sinceTimeGap keep their old
								// values.
								string strTime = ZUtil.TryGetString("time", result, StaticString.STR_DEFAULT_DATE);
								m.zNetwork.zNetData.serverTime 
									= System.DateTime.ParseExact(strTime, StaticString.STR_DATE_FORMAT, null);

								this.sinceTimeGap = Time.realtimeSinceStartup;
							}
						}
					);
					// Slot 0 is the INIT stage.
					stateReady[0] = true;
					++subState;
				}
				else if( zNetwork.isServerError )
				{
					++tryCount;
					if(tryCount > 3)
					{
						++subState;
						NetDataError();
					}
					else
					{
						subState = 1;
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Builds the path data/firstdata, names the parser's GameObject after it and creates and
	/// initializes the parser only when none exists, so later calls do nothing.
	/// </summary>
	public void Initialize_firsttimeParser()
	{
		StringBuilder filepath = new StringBuilder();
		filepath.Length = 0;
		filepath.Append(STR_BASE_LOCATION_DATA);
		filepath.Append(STR_FIRSTDATA_FILE);
		
		if( firsttimeParser == null )
		{
			GameObject go		= new GameObject(filepath.ToString());
			go.transform.parent	= this.transform;
			firsttimeParser		= go.AddComponent<FirsttimeParser>();
			firsttimeParser.Initialize(filepath.ToString());
		}
	}

	/// <summary>
	/// FIRSTTIME_DATA stage, which runs after FIXED_DATA. Once the parser is ready, subState jumps
	/// from 1 to 10, and values 2 to 9 have no case. The stage then takes the admin data manager
	/// from NetSing, waits for it, initializes GameData with INIT's zNetwork, starts FBHandler, and
	/// finishes when gameData is ready.
	/// </summary>
	public void Initialize_firsttime()
	{
		switch(subState)
		{
		case 0:
			Initialize_firsttimeParser();
			++subState;
			break;
		case 1:
			if( firsttimeParser.IsReady() == true)
				subState = 10;
			break;

		case 10:
			{
				if( adminDataManager == null)
					adminDataManager = NetSing.m.adminDataManager;
				++subState;
			}
			break;

		case 11:
			{
				if( adminDataManager.isReady == true)
					++subState;
			}
			break;
		case 12:
			{
				if(gameData == null)
				{
					GameObject go = new GameObject("GameData");
					go.transform.parent = thisTransform;
					gameData			= go.AddComponent<GameData>();
				}
				gameData.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 13:
			{
				if( fbHandler == null )
				{
					GameObject go = new GameObject("Facebook Handler");
					go.transform.parent = thisTransform;
					fbHandler = go.AddComponent<FBHandler>();
				}

				fbHandler.CallFBInit();

				++subState;
			}
			break;

		case 14:
			{
				if( gameData.isReady == true )
				{
					stateReady[(int)eZCV_STATE.FIRSTTIME_DATA] = true;
					++subState;
				}
			}
			break;
		}
	}

	/// <summary>
	/// FIXED_DATA stage: creates XmlManager, waits for it to load, then creates TimeController and
	/// marks the stage done in that same step.
	/// </summary>
	public void Initialize_fixedData()
	{
		switch(subState)
		{
		case 0:
			{
				//==================
				// XML
				//==================
				if( xmlManager == null )
				{
					GameObject go = new GameObject("XmlManager");
					go.transform.parent = thisTransform;
					xmlManager = go.AddComponent<XmlManager>();
				}
				++subState;
			}
			break;
		case 1:
			if(debugEnable)
				NGUIDebug.Log("xml " + xmlManager.isReady);
			if( xmlManager.isReady == true )
				++subState;
			break;
		case 2:
			{
				if(timeController == null)
				{
					GameObject go = new GameObject("TimeController");
					go.transform.parent = thisTransform;
					timeController		= go.AddComponent<TimeController>();
				}

				stateReady[(int)eZCV_STATE.FIXED_DATA] = true;
				++subState;
			}
			break;
		}
	}

	/// <summary>
	/// MYDATA stage: steps 0 to 11 each create one missing component under this object and
	/// initialize it from zNetData, one per frame. Step 12 waits for most of them, then hero data
	/// is initialized and awaited, and the admin inbox data closes the stage.
	/// </summary>
	public void Initialize_myData()
	{
		switch(subState)
		{
		case 0:
			{
				if( myUserInfo == null )
				{
					GameObject go = new GameObject("MyUserInfo");
					go.transform.parent = thisTransform;
					myUserInfo = go.AddComponent<MyUserInfo>();
				}

				myUserInfo.Initialize(zNetwork.zNetData);
				++subState;
			}
			break;
		case 1:
			{
				if( squadData == null )
				{
					GameObject go	= new GameObject("MySquadData");
					go.transform.parent = thisTransform;
					squadData		= go.AddComponent<MySquadData>();
				}

				squadData.Initialize(zNetwork.zNetData);
				++subState;
			}
			break;
		case 2:
			{
				if( myInventoryData == null )
				{
					GameObject go = new GameObject("MyInventoryData");
					go.transform.parent = thisTransform;
					myInventoryData = go.AddComponent<MyInventoryData>();
				}

				myInventoryData.Initialize(zNetwork.zNetData);
				++subState;
			}
			break;
		case 3:
			{
				if( myPrisonerDataController == null )
				{
					GameObject go = new GameObject("MyPrisonerDataController");
					go.transform.parent = thisTransform;
					myPrisonerDataController = go.AddComponent<MyPrisonerDataController>();
				}

				myPrisonerDataController.Initialize(zNetwork.zNetData);
				++subState;
			}
			break;
		case 4:
			{
				if( myStageClearDataManager == null )
				{
					GameObject go = new GameObject("StageClearDataManager");
					go.transform.parent = thisTransform;
					myStageClearDataManager = go.AddComponent<StageClearDataManager>();
				}

				myStageClearDataManager.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 5:
			{
				if( flc == null )
				{
					GameObject go = new GameObject("FriendListController");
					go.transform.parent = thisTransform;
					flc = go.AddComponent<FriendListController>();
				}

				flc.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 6:
			{
				if( questManager == null )
				{
					GameObject go = new GameObject("QuestManager");
					go.transform.parent = thisTransform;
					questManager = go.AddComponent<QuestManager>();
				}

				questManager.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 7:
			{
				if( recordManager == null )
				{
					GameObject go = new GameObject("RecordManager");
					go.transform.parent = thisTransform;
					recordManager = go.AddComponent<RecordManager>();
				}

				recordManager.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 8:
			{
				if( pvpDataManager == null )
				{
					GameObject go = new GameObject("PvpDataManager");
					go.transform.parent = thisTransform;
					pvpDataManager = go.AddComponent<PvpDataManager>();
				}

				pvpDataManager.Initialize(zNetwork.zNetData);

				++subState;
			}
			break;
		case 9:
			{
				if( inboxManager == null )
				{
					GameObject go	= new GameObject("InboxManager");
					go.transform.parent = thisTransform;
					inboxManager	= go.AddComponent<InboxManager>();
					// Unlike the neighbouring steps, InboxManager is initialized only when it is
					// newly created, so after Reset an existing one is kept as it was.
					inboxManager.Initialize(m.zNetwork.zNetData);
				}
				++subState;
			}
			break;
		case 10:
			{
				if( shopItemManager == null )
				{
					GameObject go = new GameObject("ShopItemManager");
					go.transform.parent = thisTransform;
					shopItemManager			= go.AddComponent<ShopItemManager>();
				}
				shopItemManager.Initialize();
				++subState;
			}
			break;
		case 11:
			{
				if( pushManager == null )
				{
					GameObject go	= new GameObject("PushManager");
					go.transform.parent = thisTransform;
					pushManager		= go.AddComponent<GCMManager>();
					// Like InboxManager, the push manager is initialized only when it is created.
					pushManager.Initialize(zNetwork.zNetData);
				}
				++subState;
			}
			break;
		case 12:
			if(debugEnable)
			{
				NGUIDebug.Log("squad: " + squadData.isReady + " prsion: " + myPrisonerDataController.isReady + " stage: " + myStageClearDataManager.IsReady()
					    + " flc: " + flc.isReady +" quest: " + questManager.isReady);
				NGUIDebug.Log(" pushManager: " + pushManager.isReady + " inboxManager: " + inboxManager.isReady + " myUserInfo: " + myUserInfo.isReady + " pushManager: " + pushManager.isReady);
			}

			// Progress waits on these eight components, and heroData is initialized only after all
			// of them are ready.
			if( squadData.isReady == true && myPrisonerDataController.isReady == true && myStageClearDataManager.IsReady() == true
				&& flc.isReady == true && questManager.isReady == true
				&& recordManager.isReady == true && inboxManager.isReady == true && myUserInfo.isReady == true 
			    )
				++subState;
			break;
		case 13:
			{
				if( heroData == null )
				{
					GameObject go = new GameObject("MyHeroData");
					go.transform.parent = thisTransform;
					heroData = go.AddComponent<MyHeroData>();
				}
				
				heroData.Initialize(zNetwork.zNetData);
				
				++subState;
			}
			break;
		case 14:
			if(debugEnable)
				NGUIDebug.Log("heroData: " + heroData.isReady);

			if( heroData.isReady )
				++subState;
			break;

		case 15:
			{
				if( myAdminInboxData == null )
				{
					GameObject go			= new GameObject("MyAdminInboxData");
					go.transform.parent		= thisTransform;
					myAdminInboxData		= go.AddComponent<MyAdminInboxData>();
				}
				myAdminInboxData.Initialize(zNetwork.zNetData);
				++subState;
				// The stage is marked done right after myAdminInboxData.Initialize, without
				// waiting for it to become ready.
				stateReady[(int)eZCV_STATE.MYDATA] = true;
			}
			break;
		}
	}

	/// <summary>
	/// MANAGER stage: step 0 only advances, and step 1 waits until squad and hero data are both
	/// ready.
	/// </summary>
	public void Initialize_Manager()
	{
		switch(subState)
		{
		case 0:
			++subState;
			break;

		case 1:
			{
				if( squadData.isReady == true && heroData.isReady == true )
				{
					++subState;
					stateReady[(int)eZCV_STATE.MANAGER] = true;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Destroys the menu and game singletons and rewinds all static startup progress, so the
	/// surviving ZCV repeats startup from INIT on its next Update. Initialize's step 0 resets
	/// tryCount, and components that already exist are reused.
	/// </summary>
	public static void Reset()
	{
		MSing.DestroySingleton();
		GS.DestroySingleton();

		ZCV.isReady		= false;
		subState		= 0;
		state			= eZCV_STATE.INIT;
		startMenuLayer	= eLAYER.MAX;
		for(int i = 0; i < stateReady.Length; ++i)
			stateReady[i] = false;
		isTryLoginGoogle = true;
	}

	public static void NetDataError()
	{
		NetErrorAndRestart(Localization.Get("NETWORK_ERROR_AND_RESTART"));
	}

	/// <summary>
	/// Scene names are compared exactly here, unlike the Contains checks in Update. In the game and
	/// menu scenes, the error goes through that scene's popup manager. Elsewhere, a GameObject
	/// named PopupManager is looked up, and without one the restart happens at once. On the title
	/// scene, the title loading indicator is also hidden.
	/// </summary>
	public static void NetErrorAndRestart(string strDesc)
	{
		if(Application.loadedLevelName.CompareTo("game") == 0)
		{
			GS.m.popupManager.RemoveLoading();
			GS.m.popupManager.AddPopupOK(strDesc, PopupCloseDelegate_RestartGame);
		}
		else if(Application.loadedLevelName.CompareTo("menu") == 0)
		{
			MSing.m.popupManager.RemoveLoading();
			MSing.m.popupManager.AddPopupOK(strDesc, PopupCloseDelegate_RestartGame);
		}
		else
		{
			GameObject go = GameObject.Find("PopupManager");
			if(go != null)
			{
				PopupManager popupManager = go.GetComponent<PopupManager>();
				popupManager.AddPopupOK(strDesc, PopupCloseDelegate_RestartGame);
			}
			else
			{
				PopupCloseDelegate_RestartGame(null, 0);
			}
			if(Application.loadedLevelName.CompareTo("title") == 0)
			{
				go = GameObject.Find("TitleLayer");
				if(go != null)
				{
					TitleLayer layer = go.GetComponent<TitleLayer>();
					layer.loading.gameObject.SetActive(false);
				}
			}
		}
	}	

	/// <summary>
	/// Runs when the error popup closes, or directly when no popup manager is found. It destroys
	/// the menu and game singletons and loads the title scene by name.
	/// </summary>
	public static void PopupCloseDelegate_RestartGame(GameObject go, int closeData)
	{
		Debug.Log("PopupCloseDelegate_RestartGame");
		MSing.DestroySingleton();
		GS.DestroySingleton();

		Application.LoadLevel(GetSceneStr(eSCENE.TITLE));	
	}
}

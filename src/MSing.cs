/*
 * Holds one persistent MSing instance that scenes use to reach the menu, popup and layer
 * controllers, the list layers and shared flags. Reading MSing.m creates a GameObject with the
 * component if none exists yet. Awake keeps the first instance across scene loads and removes
 * extra components. Start resets the time scale and finds the MenuController. Update runs a
 * three-step state machine that waits for ZCV.isReady and an assigned layerController, initializes
 * the layers and managers once, and then idles.
 */
using UnityEngine;

public class MSing : ZBase {
	static MSing _m;

	public bool		isReady = false;
	
	public MenuController			menuController = null;
	public PopupManager				popupManager = null;
	public LayerController			layerController = null;

	public BattleReadyLayer			battleReadyLayer = null;
	public MySquadController		mySquadContoller = null;
	public MyHeroController			myHeroController = null;
	public MyTowerPrisonerController	myTowerPrisonerController = null;
	public MyTowerHeroController		myTowerHeroController = null;
	public MyManageSquadController	myManageSquadController = null;
	public ShopLayer				shopLayer = null;
	public StageMapLayer			stageMapLayer = null;
	public SquadStoreLayer			squadStoreLayer = null;
	public InventoryLayer			inventoryLayer = null;
	public HeroZoneLayer			herozoneLayer = null;
	public FriendsLayer				friendsLayer = null;
	public PVPLayer					pvpLayer = null;
	public Popup_Toast				popup_Toast = null;
	public PatrolUnit				patrolUnit = null;
	public Material					unitMaterial = null;
	
	public int						worldmapStage = 0;
	public MySquadInfo				clickSquadInfo = null;
	public MyManageSquadItem		clickSquadItem = null;
	/// <summary>
	/// One flag per eM_STATE value, so the array holds three entries because MAX comes last.
	/// </summary>
	bool[]							stateReady = new bool[(int)eM_STATE.MAX];
	public GameObject				squadObjects = null;
	
	EnemyXmlManager					_enemyXmlManager = null;
	/// <summary>
	/// Lazy getter: the first read creates a child GameObject under thisTransform and adds the
	/// EnemyXmlManager component to it. Later reads return the cached component.
	/// </summary>
	public EnemyXmlManager			enemyXmlManager {
		get {
			if(_enemyXmlManager==null) {
				GameObject go = new GameObject("EnemyXmlManager");
				go.transform.parent = thisTransform;
				_enemyXmlManager = go.AddComponent<EnemyXmlManager>();
			}
			return _enemyXmlManager;
		}
	}
	public bool				isActiveHero = false;
	
	/// <summary>
	/// Update advances the state with state++, so these values must stay in this order with MAX
	/// last.
	/// </summary>
	public enum eM_STATE {
		INIT,
		WAIT_ZCV,
		READY,
		MAX
	}
	
	public bool						dialogForceIgnore = false;

	public GameObject				battleCampObject	= null;
	public GameObject				worldMapObject	= null;
	public GameObject				worldMapTransform	= null;
	public GameObject				worldMapStagePosition = null;

	public bool						refreshMatchData = false;

	public eWORLD					tempWorld = eWORLD.MAX;

	public bool						isPVPMode = false;
	public bool						isPVPStart = false;
	public bool						isViewMode = false;
	public int						viewModeSet = 0;
	public FriendData				friendData = null;
	public bool						isHiddenOpen = false;

	eM_STATE						state = eM_STATE.INIT;
	int								subState = 0;
	
	void Update() {
		switch(state) {
		case eM_STATE.INIT:
			subState = 0;
			state++;
			break;
		// Stays in this state every frame until ZCV is ready and layerController has been assigned
		// from outside. The setup then runs once and the state moves to READY, where Update does
		// nothing.
		case eM_STATE.WAIT_ZCV:
			if(ZCV.isReady==true && layerController!=null) {
				layerController.tutorialManager.Initialize();
				layerController.Initialize(ZCV.startMenuLayer);
				// Reset to eLAYER.MAX after it has been passed to layerController.Initialize, so
				// the start layer is used only once.
				ZCV.startMenuLayer = eLAYER.MAX;
				layerController.goldRubyRunLayer.UpdateValue();
				layerController.goldRubyRunLayer.UpdateCommanderValue();
				// InitRun can also be called from Initialize in Start when ZCV is already ready,
				// so both paths may run it.
				ZCV.m.shopItemManager.InitRun();
				layerController.goldRubyRunLayer.CheckRunTimer();
				layerController.dialogManager.Initialize();
				subState = 0;
				state++;
			}
			break;
		}
	}
	
	// 초기화.
	void Initialize() {
		menuController = FindObjectOfType(typeof(MenuController)) as MenuController;

		isHiddenOpen = false;

		if (ZCV.isReady == true) {
			Debug.Log("ZCV is Ready");
			ZCV.m.shopItemManager.InitRun();
		}	
		
		Time.timeScale	= 1.0f;
	}
	
	public static MSing m {
		get {
			if (_m == null) {
				
				string tString = "MSing";

				Debug.LogWarning(tString + ": No singleton exists! Creating new one.");

				GameObject Obj = new GameObject(tString);
				// The new component's Awake assigns _m itself. The assignment here makes sure the
				// getter returns it either way.
				_m = Obj.AddComponent<MSing>();				
			}

			return _m;
		}
	}
	
	public static void DestroySingleton () {
		if (_m != null) {
			// Destroys the whole GameObject, not just the component, and then clears the static
			// reference so the next read of m creates a new one.
			DestroyImmediate(_m.gameObject);
		}		
		_m = null;
	}
	
	public override void Awake () {
		if (_m == null) {			
			_m = this;				
			DontDestroyOnLoad(gameObject);
		}
		else if (_m != this) {			
			Debug.LogWarning("A singleton already exists! Destroying new one.");			
			// Only this component is removed. The GameObject it sat on stays in the scene.
			Destroy(this);			
		}
	}
	
	public void Start () {
		Debug.Log (UISoundSing.m);
		Initialize();
	}	
}

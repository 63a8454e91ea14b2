/*
 * Runs one battle scene from a state machine in Update: it waits for global data, loads the stage
 * parser and then the enemy parsers, whose callback moves to INIT, where Initialize creates squad
 * manager objects for allies, heroes, enemies, bosses, prisoners or PVP opponents and spawns their
 * squads. While spawning, AddFireCount tallies projectile needs, and MakeFireInit must run
 * afterwards to build pools from those totals. StartGame switches to PLAYING, where every manager
 * is updated each frame until one side has no squads left. The end path waits for the result popup
 * and an optional dialog, then applies rewards, quests and unlocks and saves.
 */
#define DEBUG
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;



public class GameManager : ZObjectManagerBase
{
    /// <summary>
    /// Prefab names for the projectile pools; MakeFireInit pairs entry i with the eLONGSHOTMANGER
    /// value whose int is i, so the order here must track the enum order, and there must be an
    /// entry for every index that ever gets a count.
    /// </summary>
    private static string[] STR_LONGRANGE_PREFAB = {
        "HealerFireball",
        "ArrowArcher",
        "BulletFire",
        "BulletHero",
        "BombBoss",
        "MageFireball",
        "MageFireballHero",
        "MageFireballBoss",
        "ChainRecoveryFx"

    };

    /// <summary>
    /// These tag strings are also passed to LayerMask.NameToLayer in Initialize, so they must match
    /// layer names in the project as well.
    /// </summary>
    public static string STR_TAG_ALLY = "Ally";
    public static string STR_TAG_ENEMY = "Enemy";
    public static string STR_TAG_OBSTACLES = "Obstacles";

    /// <summary>
    /// Tag that RefreshLiveUnit uses to keep hero squads out of the live list and remember them in
    /// heroLiveSquad instead; RefreshLiveEnemyPVPUnit checks the same tag on the opposing side.
    /// </summary>
    public const string STR_ALLY_HERO_TAG = "AllyHero";

    /// <summary>
    /// Length in real seconds of the slow-motion pause that EnableActionCamera starts through
    /// PauseWaitResume.
    /// </summary>
    public static float SKILLFX_PAUSE_TIME = 0.5f;
    /// <summary>
    /// Time scale used during that pause; at 0.07, a 0.5 second real pause advances game time by
    /// only 0.035 seconds.
    /// </summary>
    private static float SKILLFX_TIMESCALE_SLOW = 0.07f;
    
    public GameObject debugObject;
    public GameObject minimapCamera;

    private EnemyXmlManager enemyXmlManager;

    /// <summary>
    /// Camera position that RestartGame puts the main camera back to before rebuilding the battle.
    /// </summary>
    public readonly Vector3 MAINCAM_ORIGINAL_POSITION = new Vector3(-7.64f, 0f, -10f);
    /// <summary>
    /// Cleared at the start of Initialize and set once every squad, pool and UI helper for the
    /// battle is built.
    /// </summary>
    public bool isReady;
    /// <summary>
    /// Cached from Time.deltaTime at the start of each Update, so the state handlers of that frame
    /// all read the same step.
    /// </summary>
    public float deltaTime;

    /// <summary>
    /// Per-frame movement steps recomputed by State_WAIT_FOR_START and State_PLAYING: base is 0.5 ×
    /// deltaTime, fast is five times base and slow is half of it; at a 0.02 s frame these are 0.01,
    /// 0.05 and 0.005.
    /// </summary>
    public float amtToMove;
    public float amtToMove_fast;
    public float amtToMove_slow;
    public float amtToMove_abs;

    /// <summary>
    /// Current phase of the battle; Update switches on it, and GAMEOVER or any value not listed
    /// there makes Update do nothing.
    /// </summary>
    public eGAMESTATE state;
    private int substate;

    /// <summary>
    /// Size of one grid cell in world units for GetPositionFromMatrix, so moving three cells moves
    /// a squad 1.5 units.
    /// </summary>
    private const float MOVE_FACTOR = 0.5f;
    /// <summary>
    /// Half height of the view that CheckYposition keeps the camera inside while zooming.
    /// </summary>
    private const float DEFAULT_CAMSIZE = 3.6f;
    /// <summary>
    /// Horizontal offset added to every grid position after scaling.
    /// </summary>
    private const float ADJUST_POSITION_X = 0.25f;
    private const float MIN_MATRIX_GAP = 0.5f;

    /// <summary>
    /// Managers for the player's side, regular squads and heroes alike, so the defeat check, state
    /// changes, rage and experience reach both.
    /// </summary>
    private List<SquadManager> allyManagerList = new List<SquadManager>();
    /// <summary>
    /// Filled only by SetAlly, one entry per spawned squad in spawn order.
    /// </summary>
    private List<MySquadInfo> allyMySquadInfoList = new List<MySquadInfo>();

	
	/// <summary>
	/// Managers for the opponent's squads and hero in PVP; they take the enemy role in StartGame,
	/// State_PLAYING, WinGame and SetAllSquadState.
	/// </summary>
	private List<SquadManager> enemyPVPManagerList = new List<SquadManager>();
	
    /// <summary>
    /// Stage enemies and bosses; SetBoss adds BossSquadManager objects to this same list, so a
    /// battle is only won once bosses are gone too.
    /// </summary>
    private List<EnemySquadManager> enemyManagerList = new List<EnemySquadManager>();
    /// <summary>
    /// Squad data of stage enemies, then bosses, in the order SetEnemy and SetBoss spawned them;
    /// the capture reward in DoGameoverProcess relies on that order to map a chosen index back to
    /// an enemy or the first boss.
    /// </summary>
    private List<MySquadInfo> enemyMySquadInfoList = new List<MySquadInfo>();

	
    /// <summary>
    /// Holds each prisoner manager once; State_PLAYING counts these on the player's side when
    /// deciding defeat.
    /// </summary>
    private List<EnemySquadManager> prisonerManagerList = new List<EnemySquadManager>();
    private List<MySquadInfo> prisonerSquadInfoList = new List<MySquadInfo>();
    /// <summary>
    /// Parallel to prisonerSquadInfoList: entry i is the manager that SpawnPrisoner uses to spawn
    /// squad data i, so one manager can repeat here.
    /// </summary>
    private List<EnemySquadManager> prisonerSpawnManagerList = new List<EnemySquadManager>();
    /// <summary>
    /// Projectile totals per eLONGSHOTMANGER index, accumulated by AddFireCount and reset to zero
    /// by DestroyManagers.
    /// </summary>
    private int[] longRangeCount = new int[ (int)eLONGSHOTMANGER.MAX ];
    /// <summary>
    /// One pool per projectile kind; an entry stays null for kinds whose count was zero when
    /// MakeFireInit ran.
    /// </summary>
    private LongShotManager[] longRangeMgrList = new LongShotManager[ (int)eLONGSHOTMANGER.MAX ];
    /// <summary>
    /// Stage layout and enemy lists, set by InitStageInfo and again by its completion callback, and
    /// kept across RestartGame.
    /// </summary>
    public ChapterObstacleParser stageInfoParser;
    /// <summary>
    /// These start at 1 and are replaced by bit masks built from layer names during Initialize.
    /// </summary>
    public int allyLayerMask = 1;
    public int enemyLayerMask = 1;
    public int obstacleLayer = 1;

    /// <summary>
    /// Grid positions of tutorial squads and heroes in the order they were spawned.
    /// </summary>
    public List<Vector3> tutorialPos = new List<Vector3>();

    public List<Transform> tutorialObject = new List<Transform>();

    /// <summary>
    /// Gate for StartGame: prisoner managers are started with the rest only once their squads
    /// exist, which is right away in tower stages and after SpawnPrisoner otherwise.
    /// </summary>
    private bool isSpawndPrisoner;

    /// <summary>
    /// Hero squad found by the latest RefreshLiveUnit; SaveLastPosition stores its leader position.
    /// </summary>
    private Squad heroLiveSquad;

    //최종 스테이지
    public int stageIndexFinal;
    /// <summary>
    /// Number of squads and heroes on the player's side, counted by the spawn methods and used by
    /// AddExp to split experience.
    /// </summary>
    private int fightingSquadCount;
    /// <summary>
    /// Count of cleric squads among non-hero units; MakeFireInit creates the heal FX pool only when
    /// it is above zero.
    /// </summary>
    private int healFXCount;
    /// <summary>
    /// Outcome stored by BeforePreGameover so the dialog callback, which takes no parameters, can
    /// pass it on.
    /// </summary>
    private bool isWinner;
    /// <summary>
    /// Results set by DoGameoverProcess on a won normal stage: either a captured prisoner or reward
    /// gold.
    /// </summary>
    public bool isCapturedSquad;
    public int rewardGold;
    public PrisonerInfo capturedPrisonInfo;

    #region Phantasm
    /// <summary>
    /// Decoy copies of the rogue hero for the player's side and for the PVP opponent, filled by
    /// SetPhantasmUnit_Final and summoned one at a time.
    /// </summary>
    List<Squad> phantasmUnit = new List<Squad> { };
	List<Squad> phantasmUnit_PVP = new List<Squad> { };
    /// <summary>
    /// Number of decoys taken from a rogue hero manager, read from its squad objects 1 and 2.
    /// </summary>
    readonly int PHANTASM_HERO_COUNT = 2;
    #endregion Phantasm

    /// <summary>
    /// Normal stages with an index above this get the tower power buff in StartGame.
    /// </summary>
    private readonly int STAGE_10_START = 89;
    /// <summary>
    /// Normal-world stage count at which clearing a new stage enables the tower.
    /// </summary>
    private readonly int TOWER_MISSION_UNLOCK_STAGE = 20;

    #region TryActiveAbility
    /// <summary>
    /// Managers created during rebirth, and every Squad found under them, which the rebirth popup
    /// lets the player toggle.
    /// </summary>
    private List<SquadManager> rebirthAllyManager = new List<SquadManager>();
    private List<Squad> rebirthSquad = new List<Squad>();
    #endregion

    #region OpenTowerMission
    /// <summary>
    /// Stages whose index ends in this digit count as pirate stages for the first-clear unlock,
    /// e.g. 7, 17 or 27.
    /// </summary>
    private readonly int PIRATE_STAGE = 7;
    #endregion
    #region ActiveSkill_Action
    /// <summary>
    /// Guards EnableActionCamera against starting a second pause while one is running;
    /// DisableActionCamera_Final clears it.
    /// </summary>
    private bool isUsingActionCamera;
    private Squad actionAlly;
    /// <summary>
    /// The list passed to EnableActionCamera, kept by reference, so AddActionTargets and the later
    /// Clear act on the caller's own list.
    /// </summary>
    private List<Squad> targetList;
    #endregion
    
	
	
#region LiveList
    

    /// <summary>
    /// Rebuilt by RefreshLiveUnit and RefreshLiveEnemyPVPUnit; the getters return these same
    /// objects, so callers see later refreshes.
    /// </summary>
    private List<Squad> allyLiveList = new List<Squad>();
    private List<Squad> enemyPVPLiveList = new List<Squad>();
#endregion LiveList
    
    /// <summary>
    /// Returns the pool for one projectile kind; kinds with no count give null, and after
    /// DestroyManagers an entry refers to a destroyed object, which Unity's == also treats as null.
    /// </summary>
    public LongShotManager GetLongShotManager(eLONGSHOTMANGER longRangeShotManager)
    {
        return longRangeMgrList[ (int)longRangeShotManager ];
    }

    /// <summary>
    /// Removes the projectile, heal FX, label and level label helpers and zeroes the counts so a
    /// restart recounts projectiles from scratch.
    /// </summary>
    private void DestroyManagers()
    {
        healFXCount = 0;
        //FX , Label 
        for (int i = 0; i < longRangeMgrList.Length; i++)
        {
            if (longRangeMgrList[i] != null)
            {
                // DestroyImmediate removes the object in the same frame, so nothing from the old
                // battle remains when the next Initialize creates new helpers.
                DestroyImmediate(longRangeMgrList[i].gameObject);
            }
            // Reset even where no pool was built, so totals from the previous battle do not carry
            // over into AddFireCount.
            longRangeCount[i] = 0;
        }
        if (GS.m.healFXManager != null)
        {
            DestroyImmediate(GS.m.healFXManager.gameObject);
        }

        if (GS.m.labelManager != null)
        {
            DestroyImmediate(GS.m.labelManager.gameObject);
        }

        if (GS.m.levelLabelManger != null)
        {
            DestroyImmediate(GS.m.levelLabelManger.gameObject);
        }        
    }

    /// <summary>
    /// Tears down every unit manager and list, then reloads enemy data and returns to INIT so Initialize rebuilds the
    /// battle. The stage parser and stageIndexFinal are not reloaded, so the existing ones are
    /// reused. enemyPVPManagerList and the phantasm lists are not cleared here.
    /// </summary>
    public void RestartGame(eSTAGETYPE stageType, int newStage)
    {
        //Background Set
        GS.m.background.SetStage(stageType, newStage);

        GS.m.gameLayer.touchControl.Reset();
        // Puts the camera back before rebuilding, so the new battle starts from the same view as
        // the first one.
        GS.m.zCamera.gameObject.transform.position = MAINCAM_ORIGINAL_POSITION;
        // DestroyManagers runs before the rebuild so projectile counts start at zero before the
        // new squads add theirs.
        DestroyManagers();

        // Squads are children of their manager objects, so destroying the managers removes the
        // spawned squads with them.
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            DestroyImmediate(allyManagerList[i].gameObject);
        }
        allyManagerList.Clear();
        allyMySquadInfoList.Clear();
        enemyMySquadInfoList.Clear();
        for (int i = 0; i < enemyManagerList.Count; i++)
        {
            DestroyImmediate(enemyManagerList[i].gameObject);
        }
        enemyManagerList.Clear();

        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            DestroyImmediate(prisonerManagerList[i].gameObject);
        }
        prisonerManagerList.Clear();
        prisonerSquadInfoList.Clear();
        prisonerSpawnManagerList.Clear();
        isSpawndPrisoner = false;
        allyLiveList.Clear();
        // Live lists are cleared so nothing refers to the squads destroyed above until StartGame
        // refreshes them.
        enemyPVPLiveList.Clear();
        //Popup Battle Result OFF

        GS.m.popup_battleResult.gameObject.SetActive(false);
        GS.m.gameLayer.StartGame();


        minimapCamera.gameObject.SetActive(true);

        //Start Game
        state  = eGAMESTATE.WAIT_FOR_ENEMY_DATA;
        // Reloads enemy parsers for the stored stageIndexFinal; its callback sets INIT, and Update
        // then calls Initialize.
        InitializeEnemyXmlData();
    }

    /// <summary>
    /// Builds the battle once enemy parsers are loaded: helpers, background, squads for the current
    /// mode, projectile pools, timers and skill UI, then leaves the state at WAIT_FOR_START.
    /// </summary>
    private void Initialize()
    {
        isReady = false;

        MSing.DestroySingleton();
        // Masks with one bit per layer; e.g. a layer number of 8 gives 1 << 8 = 256.
        allyLayerMask = 1 << LayerMask.NameToLayer(STR_TAG_ALLY);
        enemyLayerMask = 1 << LayerMask.NameToLayer(STR_TAG_ENEMY);
        obstacleLayer = 1 << LayerMask.NameToLayer(STR_TAG_OBSTACLES);

        //Level Label Manager
        GameObject tempGameObject = new GameObject("LevelLabelManger");
        // Parented under the GUI root and reset to zero position and unit scale so it sits in the
        // root's space.
        tempGameObject.transform.parent = GS.m.guiRoot.transform;
        tempGameObject.transform.localPosition = Vector3.zero;
        tempGameObject.transform.localScale = Vector3.one;
        tempGameObject.AddComponent<LevelLabelManger>();

        GS.m.levelLabelManger = tempGameObject.GetComponent<LevelLabelManger>();
        GS.m.levelLabelManger.Initialize();

        //BackgroundChange
        if(ZCV.m.stageType == eSTAGETYPE.pirate || ZCV.m.stageType == eSTAGETYPE.trans)
        {
            // Pirate and trans stages pass the stage index divided by ten plus the chosen layout
            // index; e.g. stage 37 gives 3.
            int realStageIndex = ZCV.m.stageIndex / 10;
            GS.m.background.SetStageFinal(ZCV.m.stageType, realStageIndex, stageIndexFinal);            
        }
        else
        {
            GS.m.background.SetStage(ZCV.m.stageType, stageIndexFinal);
        }

        //SquadMake
        fightingSquadCount = 0;
        // Counts player units only; it sizes the EXP and LEVELUP FX pools, and enemy or tower
        // prisoner squads do not add to it.
        int unitCount = 0;
        if (!ZCV.m.isPVPStage)
        {
            // Tower stages field only the selected tower prisoners on the player's side, with no
            // regular squads or heroes.
            if (ZCV.m.stageType != eSTAGETYPE.tower)
            {
                if (!ZCV.m.isTutorial)
                {
                    unitCount += SetAlly();
                    unitCount += SetHero();
                }
                else
                {
                    unitCount += SetAlly_Tutorial();
                    unitCount += SetHero_Tutorial();
                }
               
            }
            else
            {
                SetTowerPrisoner();
            }

            // One random layout index is shared by every enemy and boss, so all their positions
            // come from the same layout.
            int randPositionIndex = 0;
            if (ZCV.m.stageType == eSTAGETYPE.stage)
            {
                List<StageEnemyInfo> stageEnemy = stageInfoParser.GetEnemyList(ZCV.m.stageIndex);
                // Integer Random.Range excludes the upper bound, so with 3 layouts the index is 0,
                // 1 or 2; the enemy list for the stage must not be empty, and ZCV.m.stageIndex
                // equals stageIndexFinal for normal stages.
                randPositionIndex = UnityEngine.Random.Range(0, stageEnemy[0].GetRandPositionCount());
            } 

            // Enemies are spawned before bosses, which fixes the order of enemyMySquadInfoList.
            SetEnemy(stageIndexFinal, randPositionIndex);
            SetBoss(stageIndexFinal, randPositionIndex);
        }else
        {
            // PVP mode spawns the player's selected squads and at most one hero against the
            // opponent's defense set.
            unitCount += SetAlly_PVP();
            unitCount += SetHero_PVP();
            SetEnemy_PVP();
            SetEnemyHero_PVP();
        }

        // Normal-set prisoners only get managers here; their squads appear when SpawnPrisoner is
        // called.
        if (ZCV.m.stageType != eSTAGETYPE.tower)
        {
            SetPrisoner();
        }

        //EnemyParser release
        DestroyImmediate(enemyXmlManager.gameObject);

        //FX Setting
        GS.m.fxManager.SetMakeCount(FX.EXP, unitCount);
        // Both FX pools get one slot per player unit; the enemy parser object is released just
        // above, after every spawn method has run, since SetEnemy and SetBoss read parsers from
        // it.
        GS.m.fxManager.SetMakeCount(FX.LEVELUP, unitCount);
        GS.m.fxManager.Initialize();

        // Must follow every spawn method, because pools are sized from the totals AddFireCount
        // gathered while spawning.
        MakeFireInit();
        MakeLabelInit();

        //////PlayTime
        GS.m.gameLayer.playTime.SetTime((int)ZCV.m.xmlManager.GetPlayInfoParser().GetPlayTime());

        // The player's hero skill controller is always initialized; the opponent's only in PVP.
        GS.m.gameLayer.heroActiveSkillController.Initialize();
        if(ZCV.m.isPVPStage)
        {
            GS.m.gameLayer.heroActiveSkillController_PVP.Initialize();
        }


        // Recomputes the masks set at the top of the method. This later value is the one that
        // stays.
        allyLayerMask = 1 << LayerMask.NameToLayer(STR_TAG_ALLY);
        enemyLayerMask = 1 << LayerMask.NameToLayer(STR_TAG_ENEMY);
        obstacleLayer = 1 << LayerMask.NameToLayer(STR_TAG_OBSTACLES);

        // WAIT_FOR_START keeps updating squads and touch input, but no win or loss check runs
        // until StartGame sets PLAYING.
        state = eGAMESTATE.WAIT_FOR_START;

        GS.m.gameLayer.activeSkillManager.Initialize();


        //Dialog Start
        GS.m.dialogManager.Initialize();

        // Start dialogs are skipped in PVP; when one starts, touch input stays blocked until
        // DialogEndProcess runs at its end.
        if (!ZCV.m.isPVPStage)
        {
            if (ZCV.m.stageType == eSTAGETYPE.pirate)
            {
                // Pirate dialogs are keyed by the stage index divided by ten, e.g. 27 gives 2,
                // matching the background choice above.
                if (GS.m.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType, 
                    ZCV.m.stageIndex / 10, ScriptParser.eSCRIPTLAYER.START, DialogEndProcess, true))
                {
                    GS.m.gameLayer.touchControl.ForceTouchIgnore(true);
                }
            }
            else
            {
                // Tutorials show no start dialog on non-pirate stages.
                if (!ZCV.m.isTutorial && GS.m.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(),
                    ZCV.m.stageType, ZCV.m.stageIndex, ScriptParser.eSCRIPTLAYER.START, DialogEndProcess,
                    true))
                {
                    GS.m.gameLayer.touchControl.ForceTouchIgnore(true);
                }
            }
        }

        GS.m.popupManager.popupLoading.SetEnable(false);

        // Frees assets no longer referenced after the old battle objects and the enemy parser
        // object were destroyed.
        Resources.UnloadUnusedAssets();

        minimapCamera.gameObject.SetActive(true);

        //타워스테이지는 한번만 입장되게끔
        ZCV.m.isTowerStage = false;


        // isReady is true while isGameOver is still true: the battle is built but not running
        // until StartGame clears isGameOver.
        isReady = true;
        GS.m.isGameOver = true;
        if(ZCV.m.isTutorial && ZCV.m.stageType == eSTAGETYPE.stage)
        {
            GS.m.tutorialManager.CheckTutorialState(TutorialManager.eTUTORIAL_STATE.INGAME_INIT);
        }
        GS.m.gameLayer.heroActiveSkillController.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Callback for start dialogs; releases the touch block set when the dialog began.
    /// </summary>
    private void DialogEndProcess()
    {
        GS.m.gameLayer.touchControl.ForceTouchIgnore(false);
    }

    /// <summary>
    /// Creates the floating-label helper under the GUI root with 20 labels unless another count is
    /// given.
    /// </summary>
    private void MakeLabelInit(int labelCount = 20)
    {
        GameObject obj = new GameObject("LabelManager");
        obj.transform.parent = GS.m.guiRoot.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        obj.AddComponent<LabelManager>();
        GS.m.labelManager = obj.GetComponent<LabelManager>();
        GS.m.labelManager.Initialize(labelCount);
    }

    /// <summary>
    /// Creates a LongShotManager for each projectile kind with a positive count, named after the
    /// enum value plus "_Manager", loading entry i of STR_LONGRANGE_PREFAB with that many items.
    /// </summary>
    private void MakeFireInit()
    {
        for (int i = 0; i < (int)eLONGSHOTMANGER.MAX; i++)
        {
            if (longRangeCount[i] > 0)
            {
                GameObject tempObj = new GameObject(((eLONGSHOTMANGER)i).ToString() + "_Manager");
                tempObj.transform.parent = thisTransform;
                longRangeMgrList[i] = tempObj.AddComponent<LongShotManager>();
                longRangeMgrList[i].Initialize(STR_LONGRANGE_PREFAB[i], longRangeCount[i]);
            }
        }
        ///Heal FX
        if (healFXCount != 0)
        {
            // The heal FX helper is parented to this manager, unlike the label helpers, which go
            // under the GUI root.
            GameObject obj = new GameObject("HealFXManager");
            obj.AddComponent<HealFXManager>();
            obj.transform.parent = thisTransform;
            GS.m.healFXManager = obj.GetComponent<HealFXManager>();
            GS.m.healFXManager.Initialize(healFXCount);
        }
    }

    /// <summary>
    /// Spawns the player's selected squads: one SquadManager per squad kind, shared by every
    /// selected squad of that kind, each placed at its saved position for the current battle set or
    /// on the default grid.
    /// </summary>
    private int SetAlly(bool isRebirth = false)
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        // Keyed by squad kind and local to one call, so a second call, as during rebirth, creates
        // fresh managers.
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        for (int p = 0; p < ZCV.m.squadData.Count; p++)
        {
            if (ZCV.m.squadData.GetSelect(p))
            {
                // Counted before any spawn work, and only for selected squads.
                fightingSquadCount++;

                MySquadInfo tempMySquadInfo = ZCV.m.squadData.GetMySquadInfo(p);

                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);

                // SetXmlData takes the info by ref, so the value spawned below includes what it
                // filled in.
                MySquadData.SetXmlData(ref tempMySquadInfo);

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                Debug.Log("eSQUAD : " + tempSquad);

                SquadManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName.Append("Unit_");
                    prefabName.Append(tempSquad);

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    // e.g. a squad kind named K gives the object name "Manager_Unit_K" and the
                    // prefab path GS.STR_PREFAB_UNIT_BASE + "Unit_K".
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadManager>();
                    tempManager = obj.GetComponent<SquadManager>();
                    allyPrefabName.Length = 0;
                    allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    allyPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, false);
                    tempManager.Initialize(allyPrefabName.ToString());

                    hash.Add(tempSquad, tempManager);
                    allyManagerList.Add(tempManager);

                    // Only managers created in this call are recorded; a squad reusing the manager
                    // of its kind adds nothing new.
                    if (isRebirth)
                    {
                        rebirthAllyManager.Add(tempManager);
                    }
                }
                else
                {
                    tempManager = (SquadManager)hash[tempSquad];
                }

                // Default grid: resultCount 0, 1 and 2 give (5,4), (5,7) and (5,10); 3 gives
                // (8,4). The first value is passed as the horizontal grid index, so every three
                // squads stack in one column and the next column lies 1.5 units to the right.
                int y = 5 + (resultCount / 3) * 3;
                int x = 4 + (resultCount % 3) * 3;


                // Vector3.zero means no position was saved for this squad in the current battle
                // set.
                if (ZCV.m.squadData.GetPosition(p, ZCV.m.squadData.GetBattleSet()) == Vector3.zero)
                {

                    tempManager.Spawn((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                }
                else
                {
                    tempManager.Spawn( ZCV.m.squadData.GetPosition(p, ZCV.m.squadData.GetBattleSet()), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                }

                // Only SetAlly fills this list.
                allyMySquadInfoList.Add(tempMySquadInfo);
                mySquadCount[(int)tempType]++;

                // unitType comes from the squad info, so an ally cleric counts toward the heal FX
                // pool and an ally bishop sets the chain recovery pool.
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType);
                Debug.LogWarning(y + ", " + x + ": " + (eACTIVESKILL) tempMySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].skillIndex);
                resultCount++;
            }
        }
        return resultCount;
    }

    /// <summary>
    /// PVP version of SetAlly: uses the PVP selection and positions from the current PVP set, with
    /// no grid fallback and no rebirth tracking.
    /// </summary>
    private int SetAlly_PVP()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        

        for (int p = 0; p < ZCV.m.squadData.Count; p++)
        {
            // Only squads chosen for PVP take part.
            if (ZCV.m.squadData.GetPvPSelect(p))
            {
                fightingSquadCount++;

                MySquadInfo tempMySquadInfo = ZCV.m.squadData.GetMySquadInfo(p);

                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                MySquadData.SetXmlData(ref tempMySquadInfo);

                Debug.Log("eSQUAD : " + tempSquad);

                SquadManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName.Append("Unit_");
                    prefabName.Append(tempSquad);

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadManager>();
                    tempManager = obj.GetComponent<SquadManager>();
                    allyPrefabName.Length = 0;
                    allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    allyPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, false);
                    tempManager.Initialize(allyPrefabName.ToString());

                    hash.Add(tempSquad, tempManager);
                    allyManagerList.Add(tempManager);


                }
                else
                {
                    tempManager = (SquadManager)hash[tempSquad];
                }

                // Positions come straight from the saved PVP set; a zero vector is used as it is.
                tempManager.Spawn(ZCV.m.squadData.GetPVPPosition(p, ZCV.m.squadData.GetPvPSet()), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType);

                resultCount++;
            }
        }

        return resultCount;
    }
    /// <summary>
    /// Spawns every tutorial squad without a selection check, on the default ally grid indexed by
    /// its place in the tutorial list, and records each grid position in tutorialPos.
    /// </summary>
    private int SetAlly_Tutorial()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        for (int p = 0; p < ZCV.m.squadData.TutorialCount; p++)
        {
            fightingSquadCount++;

            MySquadInfo tempMySquadInfo = ZCV.m.squadData.GetTutorialMySquadInfo(p);

            eSQUAD tempSquad = tempMySquadInfo.squad.squad;
            eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);

            ZDebug.Assert(tempType != eSQUADTYPE.MAX);

            Debug.Log("eSQUAD : " + tempSquad);

            SquadManager tempManager = null;
            if (!hash.ContainsKey(tempSquad))
            {
                prefabName.Length = 0;
                prefabName.Append("Unit_");
                prefabName.Append(tempSquad);

                fileName.Length = 0;
                fileName.Append("Manager_");
                fileName.Append(prefabName);
                obj = new GameObject(fileName.ToString());
                obj.transform.parent = thisTransform;

                obj.AddComponent<SquadManager>();
                tempManager = obj.GetComponent<SquadManager>();
                allyPrefabName.Length = 0;
                allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                allyPrefabName.Append(prefabName);
                tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, false);
                tempManager.Initialize(allyPrefabName.ToString());

                hash.Add(tempSquad, tempManager);
                allyManagerList.Add(tempManager);
            }
            else
            {
                tempManager = (SquadManager)hash[tempSquad];
            }


            // Same grid as SetAlly but indexed by p, since every tutorial squad is spawned.
            int y = 5 + (p / 3) * 3;
            int x = 4 + (p % 3) * 3;
            

            tempManager.Spawn((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
            

            mySquadCount[(int)tempType]++;
            AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType);
            // tutorialPos gets the ally entries first; SetHero_Tutorial then appends the hero
            // entries.
            tutorialPos.Add((Vector3)GetPositionFromMatrix(y, x));
            Debug.LogWarning(y + ", " + x + ": " + (eACTIVESKILL)tempMySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].skillIndex);
            resultCount++;
        }
        return resultCount;
    }
    /// <summary>
    /// Spawns every tutorial hero on the hero grid, with a rogue's decoys and each hero's active
    /// skill registered as in SetHero.
    /// </summary>
    private int SetHero_Tutorial()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        for (int p = 0; p < ZCV.m.heroData.TutorialCount; p++)
        {
            fightingSquadCount++;
            MySquadInfo tempMySquadInfo = ZCV.m.heroData.GetTutorialMySquadInfo(p);

            eSQUAD tempSquad = tempMySquadInfo.squad.squad;
            eSQUADTYPE tempType = tempMySquadInfo.squad.squadType;

            ZDebug.Assert(tempType != eSQUADTYPE.MAX);
            tempMySquadInfo.squad.squad = tempSquad;

            Debug.Log("eSQUAD : " + tempSquad);

            SquadHeroManager tempManager = null;
            if (!hash.ContainsKey(tempSquad))
            {
                prefabName.Length = 0;
                // Hero managers use the prefab name looked up from the hero prefab index instead
                // of "Unit_" plus the squad kind.
                prefabName = new StringBuilder(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)tempMySquadInfo.squad.prefabIndex));

                fileName.Length = 0;
                fileName.Append("Manager_");
                fileName.Append(prefabName);
                obj = new GameObject(fileName.ToString());
                obj.transform.parent = thisTransform;

                obj.AddComponent<SquadHeroManager>();
                tempManager = obj.GetComponent<SquadHeroManager>();
                allyPrefabName.Length = 0;
                allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                allyPrefabName.Append(prefabName);

                //Tutorial 
                tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, true);
                tempManager.Initialize(allyPrefabName.ToString());

                hash.Add(tempSquad, tempManager);
                allyManagerList.Add(tempManager);
            }
            else
            {
                tempManager = (SquadHeroManager)hash[tempSquad];
            }


            // The hero grid starts further right: p 0 gives (10,5), which GetPositionFromMatrix
            // turns into (-8.75, 1).
            int y = 10 + (p / 3) * 3;
            int x = 5 + (p % 3) * 3;

            tempManager.Spawn((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
            // Rogue heroes also spawn their decoys one layer above the squad layer, then
            // SetPhantasmUnit collects and hides them.
            if (tempManager.GetSquadType() == eSQUADTYPE.ROGUE)
            {
                tempManager.Spawn_EX((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD + 1, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                SetPhantasmUnit(tempManager, false);
            }

            // The active skill comes from the hero parser for the hero's type and star.
            HeroParser tempPaser = ZCV.m.xmlManager.GetHeroParser(tempType, tempMySquadInfo.squad.star);
            GS.m.gameLayer.heroActiveSkillController.SetSkill(tempPaser.GetHeroActiveSkill(), tempManager);
            
            tutorialPos.Add((Vector3)GetPositionFromMatrix(y, x));
            AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType, tempMySquadInfo.squad.star);            
            resultCount++;
        }
        return resultCount;
    }
    /// <summary>
    /// Spawns the hero chosen for PVP at its saved PVP position.
    /// </summary>
    private int SetHero_PVP()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        for (int p = 0; p < ZCV.m.heroData.Count; p++)
        {
            if (ZCV.m.heroData.GetPvPSelect(p))
            {
                fightingSquadCount++;
                MySquadInfo tempMySquadInfo = ZCV.m.heroData.GetMySquadInfo(p);

                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = tempMySquadInfo.squad.squadType;

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);
                tempMySquadInfo.squad.squad = tempSquad;

                MyHeroData.SetXmlData(ref tempMySquadInfo);

                Debug.Log("eSQUAD : " + tempSquad);

                SquadHeroManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName = new StringBuilder(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)tempMySquadInfo.squad.prefabIndex));

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadHeroManager>();
                    tempManager = obj.GetComponent<SquadHeroManager>();
                    allyPrefabName.Length = 0;
                    allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    allyPrefabName.Append(prefabName);

                    tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, true);
                    tempManager.Initialize(allyPrefabName.ToString());

                    hash.Add(tempSquad, tempManager);
                    allyManagerList.Add(tempManager);


                }
                else
                {
                    tempManager = (SquadHeroManager)hash[tempSquad];
                }

                // No grid fallback: the saved PVP position is used as it is.
                tempManager.Spawn(ZCV.m.heroData.GetPVPPosition(p, ZCV.m.heroData.GetPvPSet()), 
                    (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);

                if (tempManager.GetSquadType() == eSQUADTYPE.ROGUE)
                {
                    tempManager.Spawn_EX(ZCV.m.heroData.GetPVPPosition(p, ZCV.m.heroData.GetPvPSet()), 
                        (int)DataInfo.ePLAYER_LAYER.SQUAD +1, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                    SetPhantasmUnit(tempManager, false);
                }

                HeroParser tempPaser = ZCV.m.xmlManager.GetHeroParser(tempType, tempMySquadInfo.squad.star);
                GS.m.gameLayer.heroActiveSkillController.SetSkill(tempPaser.GetHeroActiveSkill(), tempManager);

                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType, tempMySquadInfo.squad.star);
                resultCount++;

                // Stops after the first selected hero, so at most one hero joins a PVP battle and
                // resultCount is 0 or 1.
                break;
            }
        }


        return resultCount;
    }
   
    /// <summary>
    /// Spawns the PVP opponent's defense-set squads on the enemy side, mirrored horizontally, each
    /// as an ENEMY unit with its active list taken from the hero parser.
    /// </summary>
    private int SetEnemy_PVP()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder enemyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        FriendData friendData = ZCV.m.pvpDataManager.GetMatchData();

        for (int p = 0; p < friendData.squadList.Count; p++)
        {
            // At most 10 squads are spawned; later selected entries are skipped once resultCount
            // reaches 10.
            if (resultCount < 10 && friendData.squadList[p].isPVPBattleSetSelected[friendData.defenseSet])
            {
                //SET PVP
                MySquadInfo tempMySquadInfo = ZCV.m.pvpDataManager.GetMatchData().squadList[p];
                
                // Looks up squad stats for the squad's type, star and level; only the active list
                // is copied from them.
                SquadInfo tempSquadInfo = ZCV.m.xmlManager.GetHeroParser(tempMySquadInfo.squad.squadType, 
                    tempMySquadInfo.squad.star).GetSquadInfo(tempMySquadInfo.squad.level);

                tempMySquadInfo.squad.activeList = tempSquadInfo.activeList;
                // The ENEMY type makes AddFireCount count a PVP opponent's bishop toward chain
                // recovery.
                tempMySquadInfo.squad.unitType = eUNIT.ENEMY;

                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                Debug.Log("eSQUAD : " + tempSquad);

                SquadManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName.Append("Unit_");
                    prefabName.Append(tempSquad);

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadManager>();
                    tempManager = obj.GetComponent<SquadManager>();
                    enemyPrefabName.Length = 0;
                    enemyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    enemyPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(enemyPrefabName.ToString(), tempType, tempSquad, false);
                    tempManager.Initialize(enemyPrefabName.ToString());

                    //Enemy PVP
                    hash.Add(tempSquad, tempManager);
                    // These managers go into enemyPVPManagerList, not enemyManagerList, so they
                    // are driven and checked through the PVP path.
                    enemyPVPManagerList.Add(tempManager);
                }
                else
                {
                    tempManager = (SquadManager)hash[tempSquad];
                }

                // Negating x puts the opponent's saved layout on the other side; e.g. (-3, 1, 0)
                // becomes (3, 1, 0).
                Vector3 tempVec = friendData.squadList[p].pvpSetVector[friendData.defenseSet];
                tempVec.x = tempVec.x * -1;

                tempManager.Spawn(tempVec, (int)DataInfo.ePLAYER_LAYER.ENEMY, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType);
                resultCount++;
            }
        }

        return resultCount;
    }

    /// <summary>
    /// Spawns the opponent's first selected hero on the enemy side, mirrored as in SetEnemy_PVP,
    /// and registers its skill with the PVP skill controller.
    /// </summary>
    private int SetEnemyHero_PVP()
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder enemyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }
        FriendData friendData = ZCV.m.pvpDataManager.GetMatchData();

        for (int p = 0; p < friendData.heroList.Count; p++)
        {
            if (friendData.heroList[p].isPVPBattleSetSelected[friendData.defenseSet])
            {
                MySquadInfo tempMySquadInfo = friendData.heroList[p];
                // The BOSS type in PVP makes AddFireCount use the hero projectile pools.
                tempMySquadInfo.squad.unitType = eUNIT.BOSS;
                
                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = tempMySquadInfo.squad.squadType;

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);
                tempMySquadInfo.squad.squad = tempSquad;

                Debug.Log("eSQUAD : " + tempSquad);

                SquadHeroManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName = new StringBuilder(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)tempMySquadInfo.squad.prefabIndex));

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadHeroManager>();
                    tempManager = obj.GetComponent<SquadHeroManager>();
                    enemyPrefabName.Length = 0;
                    enemyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    enemyPrefabName.Append(prefabName);

                    //Enemy PVP
                    tempManager.SetSquadInfo(enemyPrefabName.ToString(), tempType, tempSquad, true);
                    tempManager.Initialize(enemyPrefabName.ToString());

                    hash.Add(tempSquad, tempManager);
                    enemyPVPManagerList.Add(tempManager);
                    
                }
                else
                {
                    tempManager = (SquadHeroManager)hash[tempSquad];
                }
                
                Vector3 tempVec = friendData.heroList[p].pvpSetVector[friendData.defenseSet];
                tempVec.x = tempVec.x * -1;
                
                tempManager.Spawn(tempVec,(int)DataInfo.ePLAYER_LAYER.ENEMY, eSPAWNTYPE.DEFAULT, tempMySquadInfo);

                if (tempManager.GetSquadType() == eSQUADTYPE.ROGUE)
                {
                    // Opponent decoys go into phantasmUnit_PVP through the true flag.
                    tempManager.Spawn_EX(tempVec, (int)DataInfo.ePLAYER_LAYER.ENEMY + 1, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                    SetPhantasmUnit(tempManager, true);
                }



                HeroParser tempPaser = ZCV.m.xmlManager.GetHeroParser(tempType, tempMySquadInfo.squad.star);
                // Uses heroActiveSkillController_PVP, which Initialize sets up only in PVP.
                GS.m.gameLayer.heroActiveSkillController_PVP.SetSkill(tempPaser.GetHeroActiveSkill(), tempManager, true);
                

                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType, tempMySquadInfo.squad.star);
                resultCount++;
                // As in SetHero_PVP, only the first selected hero is spawned.
                break;
            }
        }



        return resultCount;
    }


    /// <summary>
    /// Adds the projectile and heal FX needs of one spawned squad; the totals only become pools
    /// when MakeFireInit runs.
    /// </summary>
    public void AddFireCount(eSQUADTYPE squadType, eSQUAD squad, eUNIT unitType, eHEROSTAR heroStar = eHEROSTAR.ONE)
    {
        // Regular squads add 10 projectiles each; the other branch, taken when DataInfo.IsHeroBoss
        // is true, adds 2.
        if (!DataInfo.IsHeroBoss(unitType))
        {
            if (squadType == eSQUADTYPE.HUNTER)
            {
                if (squad == eSQUAD.H4_MUSKETEER || squad == eSQUAD.H5_SNIPER)
                {
                    // e.g. two musketeer squads and one other hunter squad give 20 bullets and 10
                    // arrows.
                    longRangeCount[(int)eLONGSHOTMANGER.BULLET] += 10;
                }else
                {
                    longRangeCount[(int)eLONGSHOTMANGER.ARROW] += 10;
                }
            }
            else if (squadType == eSQUADTYPE.MAGE)
            {
                longRangeCount[(int)eLONGSHOTMANGER.FIREBALL] += 10;
            }
            else if (squadType == eSQUADTYPE.CLERIC)
            {
                // healFXCount rises by one per regular cleric squad, e.g. three cleric squads give
                // 3 heal FX and 30 healer projectiles.
                healFXCount++;
                longRangeCount[(int)eLONGSHOTMANGER.HEALERFIREBALL] += 10;
                if ((unitType == eUNIT.ALLY && squad == eSQUAD.C4_BISHOP) 
                    || (unitType == eUNIT.ENEMY && ZCV.m.isPVPStage && squad == eSQUAD.C4_BISHOP))
                {
                    // Assigned rather than added, so any number of qualifying bishops gives a
                    // chain recovery pool of 3.
                    longRangeCount[(int)eLONGSHOTMANGER.CHAINRECOVERY] = 3;
                }
            }
        }
        else
        {
            if (squadType == eSQUADTYPE.MAGE)
            {
                Debug.LogWarning("Add Hero Fireball Manager");
                // The player's heroes and a PVP opponent's hero use hero projectiles; other units
                // in this branch use the boss pools.
                if (unitType == eUNIT.HERO || (unitType == eUNIT.BOSS && ZCV.m.isPVPStage))
                {
                    longRangeCount[(int)eLONGSHOTMANGER.FIREBALL_HERO] +=2;
                }else
                {
                    longRangeCount[(int)eLONGSHOTMANGER.FIREBALL_BOSS] +=2;
                }
            }
            else if (squadType == eSQUADTYPE.HUNTER)
            {
                if (unitType == eUNIT.HERO || (unitType == eUNIT.BOSS && ZCV.m.isPVPStage))
                {
                        // Hunter heroes above two stars use hero bullets; one- or two-star hunter
                        // heroes add 2 ordinary arrows.
                        if (heroStar > eHEROSTAR.TWO)
                        {                            
                            longRangeCount[(int)eLONGSHOTMANGER.BULLET_HERO] +=2;
                        }else
                        {
                            longRangeCount[(int)eLONGSHOTMANGER.ARROW] += 2;
                        }
                }else
                {
                    // Other hunters in this branch, such as stage bosses, use bomb projectiles.
                    longRangeCount[(int)eLONGSHOTMANGER.BOMB_BOSS] += 2;
                }
            }
            else if (squadType == eSQUADTYPE.CLERIC)
            {
                longRangeCount[(int)eLONGSHOTMANGER.HEALERFIREBALL] += 2;
            }
        }
    }

    /// <summary>
    /// Spawns the player's selected heroes, rebuilding each hero's squad info from the hero parser
    /// for its type, star and level while keeping the hero's own star, range, speed, tech, prefab,
    /// experience, passive level and cooldown.
    /// </summary>
    private int SetHero(bool isRebirth = false)
    {
        int resultCount = 0;

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder allyPrefabName = new StringBuilder();
        Dictionary<eSQUAD, ZObjectManager> hash = new Dictionary<eSQUAD, ZObjectManager>();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }

        for (int p = 0; p < ZCV.m.heroData.Count; p++)
        {
            if (ZCV.m.heroData.GetSelect(p))
            {
                fightingSquadCount++;
                MySquadInfo tempMySquadInfo = ZCV.m.heroData.GetMySquadInfo(p);
                
                // The new SquadInfo is replaced at once by the parser result; the lines below then
                // overwrite parser values with the hero's saved ones.
                SquadInfo tempSquadInfo = new SquadInfo();
                tempSquadInfo = ZCV.m.xmlManager.GetHeroParser(tempMySquadInfo.squad.squadType,
                    tempMySquadInfo.squad.star).GetSquadInfo(tempMySquadInfo.squad.level);
                tempSquadInfo.star = tempMySquadInfo.squad.star;
                tempSquadInfo.range = tempMySquadInfo.squad.range;
                tempSquadInfo.speed = tempMySquadInfo.squad.speed;
                tempSquadInfo.tech = tempMySquadInfo.squad.tech;
                tempSquadInfo.prefabIndex = tempMySquadInfo.squad.prefabIndex;
                tempSquadInfo.exp = tempMySquadInfo.squad.exp;
                tempSquadInfo.passiveLevel = tempMySquadInfo.squad.passiveLevel;
                tempSquadInfo.heroCooltime = tempMySquadInfo.squad.heroCooltime;
                // Marked HERO so AddFireCount takes the hero branch for it.
                tempSquadInfo.unitType = eUNIT.HERO;

                // The rebuilt data replaces the squad data in the info that is spawned and
                // registered below.
                tempMySquadInfo.squad = tempSquadInfo;
                eSQUAD tempSquad = tempMySquadInfo.squad.squad;
                eSQUADTYPE tempType = tempMySquadInfo.squad.squadType;

                ZDebug.Assert(tempType != eSQUADTYPE.MAX);
                tempMySquadInfo.squad.squad = tempSquad;

                MyHeroData.SetXmlData(ref tempMySquadInfo);


                Debug.Log("eSQUAD : " + tempSquad);

                SquadHeroManager tempManager = null;
                if (!hash.ContainsKey(tempSquad))
                {
                    prefabName.Length = 0;
                    prefabName = new StringBuilder(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)tempMySquadInfo.squad.prefabIndex));

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<SquadHeroManager>();
                    tempManager = obj.GetComponent<SquadHeroManager>();
                    allyPrefabName.Length = 0;
                    allyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    allyPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(allyPrefabName.ToString(), tempType, tempSquad, true);
                    tempManager.Initialize(allyPrefabName.ToString());

                    hash.Add(tempSquad, tempManager);
                    allyManagerList.Add(tempManager);

                    if (isRebirth)
                    {
                        rebirthAllyManager.Add(tempManager);
                    }
                }
                else
                {
                    tempManager = (SquadHeroManager)hash[tempSquad];
                }


                
                // Heroes use the hero grid, e.g. resultCount 1 gives (10,8), which maps to (-8.75,
                // -0.5).
                int y = 10 + (resultCount / 3) * 3;
                int x = 5 + (resultCount % 3) * 3;

                // In both branches the rogue decoys are spawned at the same spot as the hero.
                if (ZCV.m.heroData.GetPosition(p, ZCV.m.heroData.GetBattleSet()) == Vector3.zero)
                {
                    tempManager.Spawn((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);

                    if (tempManager.GetSquadType() == eSQUADTYPE.ROGUE)
                    {                        

                        tempManager.Spawn_EX((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD + 1, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                        SetPhantasmUnit(tempManager, false);
                    }
                }
                else
                {                    
                    tempManager.Spawn(ZCV.m.heroData.GetPosition(p, ZCV.m.heroData.GetBattleSet()), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                    if (tempManager.GetSquadType() == eSQUADTYPE.ROGUE)
                    {
                        tempManager.Spawn_EX(ZCV.m.heroData.GetPosition(p, ZCV.m.heroData.GetBattleSet()), (int)DataInfo.ePLAYER_LAYER.SQUAD + 1, eSPAWNTYPE.DEFAULT, tempMySquadInfo);
                        SetPhantasmUnit(tempManager, false);
                    }
                }


                // Skill registration happens for every spawned hero, after its spawn.
                HeroParser tempPaser = ZCV.m.xmlManager.GetHeroParser(tempType, tempMySquadInfo.squad.star);
                GS.m.gameLayer.heroActiveSkillController.SetSkill(tempPaser.GetHeroActiveSkill(), tempManager);

                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), tempMySquadInfo.squad.unitType, tempMySquadInfo.squad.star);
                resultCount++;
            }
        }

        return resultCount;
    }

    #region Phantasm
    // 팬텀 처리
    IEnumerator SetPhantasmUnit_Final(SquadHeroManager _heroRogue, bool iamPVPEnemy)
    {
        // Waits one frame at a time until the rogue manager has at least two children; if it never
        // gets two, this coroutine keeps waiting.
        while (_heroRogue.transform.childCount < PHANTASM_HERO_COUNT)
        {
            yield return new WaitForEndOfFrame();
        }

        // Takes squad objects 1 and 2 from the manager; a missing one is only logged and not
        // added, so the list can end up shorter than two.
        for (int i = 0; i < PHANTASM_HERO_COUNT; i++)
        {
            if ( _heroRogue.GetSquadObject(i + 1) != null)
            {
                if (!iamPVPEnemy)
                {
                    phantasmUnit.Add(_heroRogue.GetSquadObject(i +1));
                }
                else
                {
                    phantasmUnit_PVP.Add(_heroRogue.GetSquadObject(i + 1));
                }
            }
            else
            {
                Debug.LogError("phantasmUnit ERROR");
            }
        }

        if (!iamPVPEnemy)
        {            
            for (int i = 0; i < phantasmUnit.Count; i++)
            {
                phantasmUnit[i].name = "PHANTASM : " + i.ToString();
                phantasmUnit[i].isPhantasm = true;

                // Decoys are killed right after they are collected, so none is on the field until
                // SpawnPhantasmUnit brings one back.
                phantasmUnit[i].KillObject();
            }

        }
        else
        {
            for (int i = 0; i < phantasmUnit_PVP.Count; i++)
            {
                phantasmUnit_PVP[i].name = "PHANTASM : " + i.ToString();
                phantasmUnit_PVP[i].isPhantasm = true;

                phantasmUnit_PVP[i].KillObject();
            }
        }
    }

    /// <summary>
    /// Empties the decoy list for the given side and collects the new decoys over the following
    /// frames, so the list stays empty until that coroutine finishes.
    /// </summary>
    void SetPhantasmUnit(SquadHeroManager _heroRogue , bool iamPVPEnemy)
    {

        if (!iamPVPEnemy)
        {
            phantasmUnit.Clear();
        }
        else
        {
            phantasmUnit_PVP.Clear();
        }

        StartCoroutine(SetPhantasmUnit_Final(_heroRogue, iamPVPEnemy));

    }

    /// <summary>
    /// Summons one decoy for the given side at heroPos with setHP health for lifeTime seconds,
    /// after killing any decoy of that side still alive.
    /// </summary>
    public void SpawnPhantasmUnit(Vector3 heroPos, float setHP, float lifeTime , bool iamPVPEnemy)
    {  
        KillSpawnPhantasm(iamPVPEnemy);

        int spawnUnitIdx = 0;

        if (!iamPVPEnemy)
        {
            // Slot 1 is used when slot 0 still reports alive after the kill pass above; otherwise
            // slot 0 is used.
            if (phantasmUnit.Count > 0 && phantasmUnit[0].IsAlive())
            {
                spawnUnitIdx = 1;
            }
        }
        else
        {
            if (phantasmUnit_PVP.Count > 0 && phantasmUnit_PVP[0].IsAlive())
            {
                spawnUnitIdx = 1;
            }
        }

        // Replaced only when a decoy exists in the chosen slot.
        Unit spawnLeader = new Unit();
        // 팬텀소환
        if (!iamPVPEnemy)
        {
            if (spawnUnitIdx < phantasmUnit.Count)
            {
                phantasmUnit[spawnUnitIdx].SetHP(setHP);
                phantasmUnit[spawnUnitIdx].Spawn(heroPos, eSPAWNTYPE.DEFAULT, null);
                spawnLeader = phantasmUnit[spawnUnitIdx].GetComponentInChildren<Unit>();
            }
        }
        else
        {
            if (spawnUnitIdx < phantasmUnit_PVP.Count)
            {
                phantasmUnit_PVP[spawnUnitIdx].SetHP(setHP);
                phantasmUnit_PVP[spawnUnitIdx].Spawn(heroPos, eSPAWNTYPE.DEFAULT, null);
                spawnLeader = phantasmUnit_PVP[spawnUnitIdx].GetComponentInChildren<Unit>();
            }
        }

        // 리더처리
        if (spawnLeader != null)
        {
            // The first Unit under the decoy is marked as leader before StartPhantasm and the
            // animation call.
            spawnLeader.isLeader = true;

            if (!iamPVPEnemy)
            {
                if (spawnUnitIdx < phantasmUnit.Count)
                {
                    phantasmUnit[spawnUnitIdx].StartPhantasm();
                    phantasmUnit[spawnUnitIdx].AnimationPlay(phantasmUnit[spawnUnitIdx].state);
                }
            }
            else
            {
                if (spawnUnitIdx < phantasmUnit_PVP.Count)
                {
                    phantasmUnit_PVP[spawnUnitIdx].StartPhantasm();
                    phantasmUnit_PVP[spawnUnitIdx].AnimationPlay(phantasmUnit_PVP[spawnUnitIdx].state);
                }
            }

            Debug.Log("SPAWN PHANTASM");
            // Each summon schedules its own timed removal for the slot it used.
            StartCoroutine(DestroySpawnPhantasm(spawnUnitIdx, lifeTime, iamPVPEnemy));

        }
    }

    /// <summary>
    /// Kills every decoy of the given side that still reports alive.
    /// </summary>
    public void KillSpawnPhantasm(bool iamPVPEnemy)
    {
        if (!iamPVPEnemy)
        {
            for (int i = 0; i < phantasmUnit.Count; i++)
            {
                if (phantasmUnit[i].IsAlive())
                {
                    phantasmUnit[i].KillObject();
                }
            }
        }
        else
        {
            for (int i = 0; i < phantasmUnit_PVP.Count; i++)
            {
                if (phantasmUnit_PVP[i].IsAlive())
                {
                    phantasmUnit_PVP[i].KillObject();
                }
            }
        }
    }

    /// <summary>
    /// Removes the decoy in the given slot after lifeTime, unless it is gone already or the slot no
    /// longer exists.
    /// </summary>
    IEnumerator DestroySpawnPhantasm(int spawnUnitIdx, float lifeTime , bool iamPVPEnemy)
    {
        // WaitForSeconds uses scaled time, so at a time scale of 1.2 a 6 second life lasts 5 real
        // seconds, and slow-motion pauses stretch it further.
        yield return new WaitForSeconds(lifeTime);

        if (!iamPVPEnemy)
        {
            // The bounds check is needed because SetPhantasmUnit may have cleared the list during
            // the wait.
            if (spawnUnitIdx < phantasmUnit.Count && phantasmUnit[spawnUnitIdx].IsAlive())
            {
                phantasmUnit[spawnUnitIdx].KillObject();
            }
        }
        else
        {
            if (spawnUnitIdx < phantasmUnit_PVP.Count && phantasmUnit_PVP[spawnUnitIdx].IsAlive())
            {
                phantasmUnit_PVP[spawnUnitIdx].KillObject();
            }
        }

    }

    #endregion Phantasm

    #region Enemy Set Logic
    /// <summary>
    /// Gathers the enemy squad types and the boss type and star pairs this battle needs, from the
    /// stage enemy and boss lists and from selected prisoners, and asks a new EnemyXmlManager to
    /// load parsers for them; its callback sets INIT.
    /// </summary>
    private void InitializeEnemyXmlData()
    {
        //XmlManager Create
        GameObject obj = new GameObject("EnemyXmlManager");
        obj.transform.parent = thisTransform;

        enemyXmlManager = obj.AddComponent<EnemyXmlManager>();

        //스테이지 몬스터
        List<eSQUADTYPE> normalSquadTypes = new List<eSQUADTYPE>();
        //스테이지 보스
        Dictionary<eSQUADTYPE, List<eHEROSTAR>> bossSquadTypes = new Dictionary<eSQUADTYPE, List<eHEROSTAR>>();
        int stage = ZCV.m.stageIndex;

        // Each squad type is listed once, however many enemies share it.
        List<StageEnemyInfo> n_squads = stageInfoParser.GetEnemyList(stageIndexFinal);
        for (int i = 0; i < n_squads.Count; i++)
        {
            eSQUAD squad = n_squads[i].squad;

            eSQUADTYPE squadType = DataInfo.GetSquadType(squad);

            if (!normalSquadTypes.Contains(squadType))
            {
                normalSquadTypes.Add(squadType);
            }
        }

        // Bosses are grouped by squad type, each with its distinct stars; e.g. two mage bosses of
        // star ONE and one of star TWO give {MAGE: [ONE, TWO]}.
        List<StageEnemyInfo> b_squads = stageInfoParser.GetBossList(stageIndexFinal);
        for (int i = 0; i < b_squads.Count; i++)
        {
            eSQUAD squad = b_squads[i].squad;

            eSQUADTYPE squadType = DataInfo.GetSquadType(b_squads[i].squad);

            eHEROSTAR star = b_squads[i].star;


            if (!bossSquadTypes.ContainsKey(squadType))
            {
                List<eHEROSTAR> starList = new List<eHEROSTAR>();
                bossSquadTypes.Add(squadType, starList);
            }

            List<eHEROSTAR> selectStarList = bossSquadTypes[squadType];
            if (!selectStarList.Contains(star))
            {
                selectStarList.Add(star);
            }
        }



        //포로처리
        for (int i = 0; i < ZCV.m.myPrisonerDataController.GetCount(); i++)
        {
            // Prisoners selected in either the normal set or the tower set add their types as
            // well.
            if (ZCV.m.myPrisonerDataController.GetSelect(i) || ZCV.m.myPrisonerDataController.GetSelect(i, true))
            {
                PrisonerInfo prisonerInfo = ZCV.m.myPrisonerDataController.GetData(i);

                eSQUAD squad = EnemyInfo.GetSquad(prisonerInfo.enemyType);
                eSQUADTYPE squadType = DataInfo.GetSquadType(squad);

                if (EnemyInfo.IsBoss(prisonerInfo.enemyType))
                {
                    eHEROSTAR star = EnemyInfo.BOSS_DATA_INFO[(int)prisonerInfo.enemyType].star;

                    if (!bossSquadTypes.ContainsKey(squadType))
                    {
                        List<eHEROSTAR> starList = new List<eHEROSTAR>();
                        bossSquadTypes.Add(squadType, starList);
                    }

                    List<eHEROSTAR> selectStarList = bossSquadTypes[squadType];
                    if (!selectStarList.Contains(star))
                    {
                        selectStarList.Add(star);
                    }
                }
                else
                {
                    if (!normalSquadTypes.Contains(squadType))
                    {
                        normalSquadTypes.Add(squadType);
                    }
                }
            }
        }

        // Loading finishes through InitializeEnemyXmlDataDone, which may run in a later frame;
        // until then Update stays in WAIT_FOR_ENEMY_DATA.
        enemyXmlManager.InitEnemyParser(ZCV.m.gameData.GetSelectWorld(), normalSquadTypes, bossSquadTypes, InitializeEnemyXmlDataDone);
    }

    /// <summary>
    /// 적스쿼드타입과 보스의 Initialize가 완료 되었을때.
    /// </summary>
    private void InitializeEnemyXmlDataDone()
    {
        // Moving to INIT makes the next Update call Initialize.
        state = eGAMESTATE.INIT;
    }

    /// <summary>
    /// Spawns the stage's normal enemies with stats from the enemy parser at each entry's level and
    /// positions from the chosen layout, one EnemySquadManager per enemy type.
    /// </summary>
    private void SetEnemy(int stageIndex, int randPositionIndex)
    {
        List<StageEnemyInfo> enemyInfoList = stageInfoParser.GetEnemyList(stageIndex);
        if ( enemyInfoList.Count > 0 )
        {
            GameObject obj;
            StringBuilder fileName = new StringBuilder();
            StringBuilder prefabName = new StringBuilder();
            StringBuilder enemyPrefabName = new StringBuilder();
            // Keyed by enemy type, not squad kind, so two enemy types sharing a squad kind get
            // separate managers and prefabs.
            Dictionary<eENEMY, ZObjectManager> hash = new Dictionary<eENEMY, ZObjectManager>();

            for (int i = 0; i < enemyInfoList.Count; i++)
            {
                eSQUAD tempSquad = enemyInfoList[i].squad;
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);

                eENEMY tempEnemy = enemyInfoList[i].enemyType;

                Debug.Log("eSQUAD : " + tempSquad);

                EnemySquadManager tempManager = null;
                if (!hash.ContainsKey(tempEnemy))
                {
                    ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                    prefabName.Length = 0;
                    // In the HELLKEEPER world enemy prefabs get a "Hell_" prefix, except on pirate
                    // stages; SetBoss never adds it.
                    if (ZCV.m.gameData.GetSelectWorld() == eWORLD.HELLKEEPER && ZCV.m.stageType != eSTAGETYPE.pirate)
                    {
                        prefabName.Append("Hell_");
                    }
                    prefabName.Append("Enemy");
                    prefabName.Append(tempEnemy.ToString());

                    fileName.Length = 0;
                    fileName.Append("Manager_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;

                    obj.AddComponent<EnemySquadManager>();
                    tempManager = obj.GetComponent<EnemySquadManager>();
                    enemyPrefabName.Length = 0;
                    enemyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    enemyPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(enemyPrefabName.ToString(), tempType, tempSquad);
                    tempManager.Initialize(enemyPrefabName.ToString());

                    hash.Add(tempEnemy, tempManager);
                    enemyManagerList.Add(tempManager);
                }
                else
                {
                    tempManager = (EnemySquadManager)hash[tempEnemy];
                }

                //Enemy Squad Set
                SquadParser tempPaser = enemyXmlManager.GetEnemyParser(ZCV.m.gameData.GetSelectWorld(), tempType);

                // info.index is the entry's position in the stage list.
                MySquadInfo info = new MySquadInfo();

                info.index = i;
                info.squad = tempPaser.GetSquadInfo(enemyInfoList[i].level);
                info.squad.squad = tempSquad;
                // Experience value from the parser at the entry's level.
                info.squad.exp = tempPaser.GetExp(enemyInfoList[i].level, true);
                info.squad.unitType = eUNIT.ENEMY;

                MySquadData.SetXmlData(ref info);

                // Adds random tech, speed and range from the parser into the squad data before
                // spawning.
                tempPaser.GetRandTechSpeedRange(ref info.squad);

                // All enemies share one randPositionIndex.
                Vector3 position = (Vector3)enemyInfoList[i].GetInitPosition(randPositionIndex);
                tempManager.Spawn(position, (int)DataInfo.ePLAYER_LAYER.ENEMY, eSPAWNTYPE.DEFAULT, info);
                // Entry order here matches enemyInfoList, which the capture reward relies on.
                enemyMySquadInfoList.Add(info);
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), info.squad.unitType);
            }
        }
    }

    /// <summary>
    /// Spawns each stage boss with its own BossSquadManager, with no sharing, using the boss parser
    /// for its type and star; bosses are appended to enemyManagerList and enemyMySquadInfoList
    /// after the normal enemies.
    /// </summary>
    private void SetBoss(int stageIndex, int randPositionIndex)
    {
        List<StageEnemyInfo> enemyInfoList = stageInfoParser.GetBossList(stageIndex);
        if (enemyInfoList.Count > 0)
        {
            GameObject obj;
            StringBuilder fileName = new StringBuilder();
            StringBuilder prefabName = new StringBuilder();
            StringBuilder enemyPrefabName = new StringBuilder();
            for (int i = 0; i < enemyInfoList.Count; i++)
            {
                eSQUAD tempSquad = enemyInfoList[i].squad;
                eSQUADTYPE tempType = DataInfo.GetSquadType(enemyInfoList[i].squad);
                ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                Debug.Log("SetBoss eSQUAD : " + tempSquad);

                prefabName.Length = 0;
                prefabName.Append("Boss");
                prefabName.Append(enemyInfoList[i].enemyType.ToString());

                fileName.Length = 0;
                fileName.Append("Manager_");
                fileName.Append(prefabName);
                obj = new GameObject(fileName.ToString());
                obj.transform.parent = thisTransform;

                obj.AddComponent<BossSquadManager>();
                BossSquadManager tempManager = obj.GetComponent<BossSquadManager>();
                enemyPrefabName.Length = 0;
                enemyPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                enemyPrefabName.Append(prefabName);
                tempManager.SetSquadInfo(enemyPrefabName.ToString(), tempType, enemyInfoList[i].squad);
                tempManager.Initialize(enemyPrefabName.ToString());

                // Being in enemyManagerList, bosses are updated, killed and counted for victory
                // like normal enemies.
                enemyManagerList.Add(tempManager);

                // Needs the parser for this type and star, which InitializeEnemyXmlData requests
                // for every boss in the list.
                HeroParser tempPaser = enemyXmlManager.GetBossParser(ZCV.m.gameData.GetSelectWorld(), tempType, enemyInfoList[i].star);
                SquadInfo squadInfo = tempPaser.GetSquadInfo(enemyInfoList[i].level);
                squadInfo.unitType = eUNIT.BOSS;

                MySquadInfo info = new MySquadInfo();

                info.index = i;
                info.squad = squadInfo;
                tempPaser.GetRandTechSpeedRange(ref squadInfo);

                Vector3 position = (Vector3)enemyInfoList[i].GetInitPosition(randPositionIndex);
                tempManager.Spawn(position, (int)DataInfo.ePLAYER_LAYER.ENEMY, eSPAWNTYPE.DEFAULT, info);

                enemyMySquadInfoList.Add(info);
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), info.squad.unitType);
            }
        }
    }

    #endregion

    /// <summary>
    /// Prepares the managers for prisoners selected in the normal battle set, but spawns nothing.
    /// SpawnPrisoner places them later. One entry is added per prisoner, so prisonerSpawnManagerList
    /// and prisonerSquadInfoList line up index by index, and a shared manager can appear more than
    /// once there. prisonerManagerList holds each manager once.
    /// </summary>
    private void SetPrisoner()
    {
        Dictionary<eENEMY, ZObjectManager> hash = new Dictionary<eENEMY, ZObjectManager>();

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder prisonerPrefabName = new StringBuilder();

        for (int p = 0; p < ZCV.m.myPrisonerDataController.GetCount(); p++)
        {
            if (ZCV.m.myPrisonerDataController.GetSelect(p))
            {
                PrisonerInfo tempMySquadInfo = ZCV.m.myPrisonerDataController.GetData(p);

                bool isBoss = EnemyInfo.IsBoss(tempMySquadInfo.enemyType);
                //잡혀있는 놈들의 LEVEL은 world와 상관없음 Normal에서 잡은놈으로 사용합니다.
                eSQUAD tempSquad = EnemyInfo.GetSquad(tempMySquadInfo.enemyType);
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);


                eENEMY tempEnemy = tempMySquadInfo.enemyType;

                // Prisoners fight on the player's side, so their unit type is set to ALLY.
                tempMySquadInfo.squad.unitType = eUNIT.ALLY;
                
                Debug.Log("eSQUAD : " + tempSquad);

                EnemySquadManager tempManager = null;
                if (!hash.ContainsKey(tempEnemy))
                {
                    ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                    prefabName.Length = 0;
                    if (isBoss)
                    {
                        prefabName.Append("Boss");
                    }else
                    {
                        prefabName.Append("Enemy");
                    }
                    prefabName.Append(tempEnemy.ToString());

                    fileName.Length = 0;
                    fileName.Append("ManagerPrison_");
                    fileName.Append(prefabName);

                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;
                    // A BossSquadManager is assignable to the EnemySquadManager variable, so both
                    // kinds go through the same code below.
                    if (isBoss)
                    {
                        obj.AddComponent<BossSquadManager>();
                        tempManager = obj.GetComponent<BossSquadManager>();
                    }
                    else
                    {
                        obj.AddComponent<EnemySquadManager>();
                        tempManager = obj.GetComponent<EnemySquadManager>();
                    }

                    prisonerPrefabName.Length = 0;
                    prisonerPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    prisonerPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(prisonerPrefabName.ToString(), tempType, tempSquad);
                    tempManager.Initialize(prisonerPrefabName.ToString());

                    hash.Add(tempEnemy, tempManager);
                    prisonerManagerList.Add(tempManager);
                }
                else
                {
                    if (isBoss)
                    {
                        tempManager = (BossSquadManager)hash[tempEnemy];
                    }else
                    {
                        tempManager = (EnemySquadManager)hash[tempEnemy];
                    }                    
                }

                MySquadInfo info = new MySquadInfo();

                //Enemy squad Init
                info.squad = tempMySquadInfo.squad;
                info.isPrisoner = true;

                // Added once per prisoner even when the manager is shared.
                prisonerSpawnManagerList.Add(tempManager);

                prisonerSquadInfoList.Add(info);

                // unitType is ALLY here, so prisoners count as regular squads for projectile
                // totals.
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), info.squad.unitType);

            }
        }
    }

    /// <summary>
    /// Spawns the prisoners selected for the tower right away on the ally grid, since in tower
    /// stages they are the player's only squads.
    /// </summary>
    private void SetTowerPrisoner()
    {
        Dictionary<eENEMY, ZObjectManager> hash = new Dictionary<eENEMY, ZObjectManager>();

        GameObject obj;
        StringBuilder fileName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder prisonerPrefabName = new StringBuilder();
        int[] mySquadCount = new int[(int)eSQUADTYPE.MAX];
        for (int i = 0; i < mySquadCount.Length; i++)
        {
            mySquadCount[i] = 0;
        }

        int prisonerCount = 0;
        for (int p = 0; p < ZCV.m.myPrisonerDataController.GetCount(); p++)
        {
            // The second argument picks the tower selection instead of the normal one.
            if (ZCV.m.myPrisonerDataController.GetSelect(p, true))
            {
                PrisonerInfo tempMySquadInfo = ZCV.m.myPrisonerDataController.GetData(p);

                //잡혀있는 놈들의 LEVEL은 world와 상관없음 Normal에서 잡은놈으로 사용합니다.
                bool isBoss = EnemyInfo.IsBoss(tempMySquadInfo.enemyType);

                eSQUAD tempSquad = EnemyInfo.GetSquad(tempMySquadInfo.enemyType);
                eSQUADTYPE tempType = DataInfo.GetSquadType(tempSquad);


                eENEMY tempEnemy = tempMySquadInfo.enemyType;

                Debug.Log("eSQUAD : " + tempSquad);

                EnemySquadManager tempManager = null;
                SquadInfo squadInfo = tempMySquadInfo.squad;

                squadInfo.unitType = eUNIT.ALLY;
                squadInfo.squad = tempSquad;

                if (!hash.ContainsKey(tempEnemy))
                {
                    ZDebug.Assert(tempType != eSQUADTYPE.MAX);

                    prefabName.Length = 0;
                    if (isBoss)
                    {
                        prefabName.Append("Boss");
                    }
                    else
                    {
                        prefabName.Append("Enemy");
                    }
                    prefabName.Append(tempEnemy.ToString());

                    fileName.Length = 0;
                    fileName.Append("ManagerTowerPrison_");
                    fileName.Append(prefabName);
                    obj = new GameObject(fileName.ToString());
                    obj.transform.parent = thisTransform;
                    if (isBoss)
                    {
                        obj.AddComponent<BossSquadManager>();
                        tempManager = obj.GetComponent<BossSquadManager>();
                    }
                    else{
                        obj.AddComponent<EnemySquadManager>();
                        tempManager = obj.GetComponent<EnemySquadManager>();
                    }

                    prisonerPrefabName.Length = 0;
                    prisonerPrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
                    prisonerPrefabName.Append(prefabName);
                    tempManager.SetSquadInfo(prisonerPrefabName.ToString(), tempType, tempSquad);
                    tempManager.Initialize(prisonerPrefabName.ToString());


                    hash.Add(tempEnemy, tempManager);
                    prisonerManagerList.Add(tempManager);
                }
                else
                {
                    if (isBoss)
                    {
                        tempManager = (BossSquadManager)hash[tempEnemy];
                    }else
                    {
                        tempManager = (EnemySquadManager)hash[tempEnemy];
                    }
                }

                MySquadInfo info = new MySquadInfo();

                //Enemy squad Init
                info.squad = squadInfo;
                info.isPrisoner = true;

                // Same grid as SetAlly, indexed by the number of prisoners spawned so far: the
                // fourth prisoner goes to (8,4).
                int y = 5 + (prisonerCount / 3) * 3;
                int x = 4 + (prisonerCount % 3) * 3;

                tempManager.Spawn((Vector3)GetPositionFromMatrix(y, x), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, info);

                mySquadCount[(int)tempType]++;
                prisonerSquadInfoList.Add(info);
                // Stores the prisoner's data on the squad just spawned, so RemovePrisoner can
                // later drop the ones that died.
                tempManager.SetPrisonInfo(p);
                AddFireCount(tempManager.GetSquadType(), tempManager.GetSquad(), info.squad.unitType);

                prisonerCount++;
            }
        }
        // Tower battles hide the hero skill controller, as no heroes take part.
        GS.m.gameLayer.heroActiveSkillController.gameObject.SetActive(false);
        // Set here so StartGame starts these managers with the rest.
        isSpawndPrisoner = true;
    }

    /// <summary>
    /// Brings normal-set prisoners into the running battle: spawns each prepared squad, starts
    /// every prisoner manager, and shows a prisoner effect for each selected prisoner.
    /// </summary>
    public void SpawnPrisoner()
    {
        for (int i = 0; i < prisonerSpawnManagerList.Count; i++)
        {
            // Every prisoner spawns at grid cell (10,10), which GetPositionFromMatrix maps to
            // (-8.75, -1.5).
            sPoint matrix = new sPoint(10, 10);
            prisonerSpawnManagerList[i].Spawn((Vector3)GetPositionFromMatrix(matrix.x, matrix.y), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, prisonerSquadInfoList[i]);
        }
        // Started here directly, because StartGame has already run without them.
        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            prisonerManagerList[i].StartGame(false);
        }

        // Effect names use the enemy type, with "Boss_" put in front for bosses.
        for (int p = 0; p < ZCV.m.myPrisonerDataController.GetCount(); p++)
        {
            if (ZCV.m.myPrisonerDataController.GetSelect(p))
            {
                PrisonerInfo tempMySquadInfo = ZCV.m.myPrisonerDataController.GetData(p);

                string enemyName = tempMySquadInfo.enemyType.ToString();
                if (EnemyInfo.IsBoss(tempMySquadInfo.enemyType))
                {
                    enemyName = "Boss_" + tempMySquadInfo.enemyType.ToString();
                }


                GS.m.gameLayer.SetPrisonerFX(enemyName);
            }
        }

        isSpawndPrisoner = true;
    }

    public bool GetSpawndPrisoner()
    {
        return isSpawndPrisoner;
    }

    /// <summary>
    /// Saves where each selected squad and the hero stood when the battle began, so SetAlly and
    /// SetHero place them there next time.
    /// </summary>
    private void SaveLastPosition()
    {


        for (int i = 0; i < ZCV.m.squadData.Count; i++)
        {
            if (ZCV.m.squadData.GetSelect(i))
            {
                for (int aCount = 0; aCount < allyLiveList.Count; aCount++)
                {
                    // The stored info is compared with each live squad's mySquadInfo using ==; a
                    // squad with no match keeps its old saved position.
                    if (ZCV.m.squadData.GetMySquadInfo(i) == allyLiveList[aCount].mySquadInfo)
                    {
                        ZCV.m.squadData.SetPosition(i, ZCV.m.squadData.GetBattleSet(), allyLiveList[aCount].GetLeaderPosition());
                    }
                }
                
            }
        }

        ZCV.m.squadData.SaveData();

        for (int i = 0; i < ZCV.m.heroData.Count; i++)
        {
            if (ZCV.m.heroData.GetSelect(i))
            {
                // Only the one hero found by RefreshLiveUnit can be saved.
                if(heroLiveSquad != null)
                if (ZCV.m.heroData.GetMySquadInfo(i) == heroLiveSquad.mySquadInfo)
                {
                    ZCV.m.heroData.SetPosition(i, ZCV.m.heroData.GetBattleSet(), heroLiveSquad.GetLeaderPosition());
                }
            }
        }

        ZCV.m.heroData.SaveData();


    }

    #region StageStageMode

    /// <summary>
    /// Starts the battle: refreshes live lists, starts every side's managers, shows the start
    /// popup, sets auto skills by mode and applies the tower buff.
    /// </summary>
    public override void StartGame(bool inActiveUnit)
    {
        // Runs first so the live list is current when SaveLastPosition reads it below.
        RefreshLiveUnit();
        GS.m.isGameOver = false;
        state = eGAMESTATE.PLAYING;
        

        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].StartGame(inActiveUnit);
        }

        // Normal-set prisoners are started later by SpawnPrisoner.
        if (isSpawndPrisoner)
        {
            for (int i = 0; i < prisonerManagerList.Count; i++)
            {
                prisonerManagerList[i].StartGame(inActiveUnit);
            }
        }

		if (!ZCV.m.isPVPStage)
		{
			for (int i = 0; i < enemyManagerList.Count; i++)
			{
				enemyManagerList[i].StartGame(inActiveUnit);
			}
		}else
		{
			for (int i = 0; i < enemyPVPManagerList.Count; i++)
			{
				enemyPVPManagerList[i].StartGame(inActiveUnit);
			}
		}

        GS.m.background.StartGame();
        GS.m.background.SetEnableWalkableCollider(true);
        GS.m.gameLayer.Popup_GameStart(ZCV.m.stageType == eSTAGETYPE.stage);//Popup Start

        // 액티브 스킬 실제게임 시작전에 호출해주어야된다.(상자보상을 위해)
        GS.m.gameLayer.heroActiveSkillController.StartGame();

        //ActiveSkill AutoCheck
        if (ZCV.m.stageType != eSTAGETYPE.tower && !ZCV.m.isTutorial && !ZCV.m.isPVPStage)
        {
            // On normal stages auto skill follows the player's saved setting; PVP always turns it
            // on.
            GS.m.gameLayer.activeSkillManager.AutoSkillUse(ZCV.m.gameData.GetAutoSkill());
            GS.m.gameLayer.heroActiveSkillController.AutoSkillUse(ZCV.m.gameData.GetAutoSkill());

            // Saved at the start of play so the opening placement is what gets kept.
            SaveLastPosition();
        }else if (ZCV.m.isPVPStage)
        {
            GS.m.gameLayer.activeSkillManager.PVPAutoSkillUse(true);
            GS.m.gameLayer.heroActiveSkillController_PVP.AutoSkillUse(true); 
        }

        #region Tower Stage Buff
        // The power added to every ally manager is the tower stage count times the tower buff,
        // e.g. tower stage 4 with a buff of 0.05 gives 0.2.
        if (ZCV.m.stageType == eSTAGETYPE.stage && ZCV.m.stageIndex > STAGE_10_START)
        {
            for (int i = 0; i < allyManagerList.Count; i++)
            {
                allyManagerList[i].AddPower(ZCV.m.gameData.GetTowerStage(ZCV.m.worldType,true) * ZCV.m.xmlManager.GetPlayInfoParser().GetTowerBuff());
            }
        }
        #endregion
        #region Active off
        // Tower battles hide both skill controllers after they have been started.
        if (ZCV.m.stageType == eSTAGETYPE.tower)
        {
            GS.m.gameLayer.activeSkillManager.gameObject.SetActive(false);
            GS.m.gameLayer.heroActiveSkillController.gameObject.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// True when every non-cleric ally and prisoner manager has no squads left; clerics are ignored
    /// and empty lists give true.
    /// </summary>
    public bool IsAllAllyDeadExceptCleric()
    {
        bool result = true;
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            if (allyManagerList[i].GetSquadType() != eSQUADTYPE.CLERIC)
            {
                // && stops calling NoObjectLeft_Ex once result is false.
                result = result && allyManagerList[i].NoObjectLeft_Ex();
            }
        }
        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            if (prisonerManagerList[i].GetSquadType() != eSQUADTYPE.CLERIC)
            {
                result = result && prisonerManagerList[i].NoObjectLeft_Ex();
            }
        }
        return result;
    }

    /// <summary>
    /// Same check as IsAllAllyDeadExceptCleric for stage enemies only; PVP opponents are not
    /// checked.
    /// </summary>
    public bool IsAllEnemyDeadExceptCleric()
    {
        bool result = true;
        for (int i = 0; i < enemyManagerList.Count; i++)
        {
            if (enemyManagerList[i].GetSquadType() != eSQUADTYPE.CLERIC)
            {
                result = result && enemyManagerList[i].NoObjectLeft_Ex();
            }
        }
        return result;
    }

    #endregion

    #region GameState

    /// <summary>
    /// Lets squads move and take touch input before play starts, with no projectile updates, FX
    /// updates or win checks.
    /// </summary>
    private void State_WAIT_FOR_START()
    {
        this.amtToMove = 0.5f * this.deltaTime;
        this.amtToMove_fast = this.amtToMove * (float)5;
        this.amtToMove_slow = this.amtToMove / 2f;

        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].FrameUpdate();
        }

        for (int i = 0; i < enemyManagerList.Count; i++)
        {
            enemyManagerList[i].FrameUpdate();
        }

        GS.m.gameLayer.touchControl.FrameUpdate();
    }

    /// <summary>
    /// One frame of battle: updates every side, the pools and FX, and ends the battle when either
    /// side is empty.
    /// </summary>
    private void State_PLAYING()
    {
        bool isPlayerDead = true;
        bool isEnemyDead = true;


        this.amtToMove = 0.5f * this.deltaTime;
        this.amtToMove_fast = this.amtToMove * (float)5;
        this.amtToMove_slow = this.amtToMove / 2f;

        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].FrameUpdate();
            // Starts true and stays true only if every ally manager reports no squads left; with
            // no managers at all it stays true.
            isPlayerDead &= allyManagerList[i].NoObjectLeft_Ex();
        }

        for (int i = 0; i < enemyManagerList.Count; i++)
        {
            enemyManagerList[i].FrameUpdate();
            isEnemyDead &= enemyManagerList[i].NoObjectLeft_Ex();
        }

        for (int i = 0; i < enemyPVPManagerList.Count; i++)
        {
            enemyPVPManagerList[i].FrameUpdate();
            isEnemyDead &= enemyPVPManagerList[i].NoObjectLeft_Ex();
        }

        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            prisonerManagerList[i].FrameUpdate();
            isPlayerDead &= prisonerManagerList[i].NoObjectLeft_Ex();
        }

        // Pools exist only for kinds with a positive count, hence the null check.
        for (int i = 0; i < longRangeMgrList.Length; i++)
        {
            if (longRangeMgrList[i] != null)
            {
                longRangeMgrList[i].FrameUpdate();
            }
        }
        // Checked after all updates; if both sides empty in the same frame, isEnemyDead is passed
        // as true, so it counts as a win.
        if (isPlayerDead || isEnemyDead)
        {
            state = eGAMESTATE.GAMEOVER;
            BeforePreGameover(isEnemyDead);
        }

        GS.m.gameLayer.touchControl.FrameUpdate();
        GS.m.fxManager.FrameUpdate();
    }

    /// <summary>
    /// Freezes the battle and runs the end sequence: all squads idle, auto skills off, game-over
    /// popup, touches blocked, normal time scale, timer stopped, then a wait for the popup.
    /// </summary>
    private void BeforePreGameover(bool isWinGame)
    {
        GS.m.isGameOver = true;
        // Sets every squad idle so nothing keeps fighting during the result sequence.
        SetAllSquadState(ZObjectBase.eSTATE.IDLE);

        isWinner = isWinGame;
        if ((int)ZCV.m.stageType == (int)global::eSTAGETYPE.stage && !ZCV.m.isTutorial && !ZCV.m.isPVPStage)
        {
            GS.m.gameLayer.heroActiveSkillController.AutoSkillUse(false);
            GS.m.gameLayer.activeSkillManager.AutoSkillUse(false);
        }

        if (ZCV.m.isPVPStage)
        {
            GS.m.gameLayer.activeSkillManager.PVPAutoSkillUse(false);
            GS.m.gameLayer.heroActiveSkillController_PVP.AutoSkillUse(false); 
        }

        GS.m.gameLayer.Popup_GameOver();
        GS.m.gameLayer.touchControl.ForceTouchIgnore(true);
        // Resets any slow motion or speed-up from skills or rebirth.
        Time.timeScale = 1.0f;
        GS.m.gameLayer.playTime.StopTime();

        // The rest waits until the popup reports it is ready.
        StartCoroutine(StartPreGameover(isWinGame));
    }


    /// <summary>
    /// Polls once per frame until the game-over popup is ready.
    /// </summary>
    private IEnumerator StartPreGameover(bool isWinGame)
    {
        while (!GS.m.gameLayer.popupIsReady)
        {
            yield return null;
        }

        PreGameover(isWinGame);
    }

    /// <summary>
    /// On a non-PVP win, shows the end dialog when one exists and continues from its callback;
    /// otherwise goes straight to the reward step.
    /// </summary>
    void PreGameover(bool isWinGame)
    {
        if (isWinner && !ZCV.m.isPVPStage)
        {
            if (ZCV.m.stageType == eSTAGETYPE.pirate)
            {
                if (GS.m.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(),
                    ZCV.m.stageType, ZCV.m.stageIndex / 10, ScriptParser.eSCRIPTLAYER.END, DoGameoverDelegate, true))
                {
                    // Returning here leaves DoGameoverDelegate to the dialog's end.
                    return;
                }
            }
            else
            {
                if (!ZCV.m.isTutorial && GS.m.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(),
                    ZCV.m.stageType, ZCV.m.stageIndex, ScriptParser.eSCRIPTLAYER.END, DoGameoverDelegate, true))
                {
                    return;
                }
            }
        }

        DoGameoverDelegate();
    }

    /// <summary>
    /// Dialog callbacks take no arguments, so the stored isWinner is used.
    /// </summary>
    void DoGameoverDelegate()
    {
        DoGameoverProcess(isWinner);
    }

    /// <summary>
    /// Applies the outcome for the mode: rewards, captures, unlocks and stars for a won normal
    /// stage, tower progress for a won tower, fight records for PVP, then shows the result popup
    /// and saves.
    /// </summary>
    private void DoGameoverProcess(bool isWinGame)
    {
        minimapCamera.gameObject.SetActive(false);
        // Level before any reward, compared at the end to detect a level-up.
        int beforeCMDLevel = ZCV.m.gameData.GetCommanderLevel();
        bool isCMDLevelUp = false;
        Debug.LogError("STAGE INDEX : " + ZCV.m.stageIndex);

        if ((int)ZCV.m.stageType == (int)eSTAGETYPE.stage && !ZCV.m.isPVPStage && !ZCV.m.isTutorial)
        {
            // Marks the stage dialog as read on normal stages, win or lose.
            GS.m.dialogManager.SetDialogReadNum(ZCV.m.stageIndex);
        }

        // Reset on every result; only a first clear sets it again below.
        ZCV.m.isFirstLoot = false;

        if (isWinGame && (int)ZCV.m.stageType == (int)eSTAGETYPE.stage && !ZCV.m.isPVPStage && !ZCV.m.isTutorial)
        {
            int exp = ZCV.m.playStageInfo.commanderExp;
            eWORLD eWorld = ZCV.m.gameData.GetSelectWorld();

            // When GoNextStage reports true, the full commander experience is granted and
            // first-clear unlocks are checked; otherwise the experience is reduced below.
            if (ZCV.m.gameData.GoNextStage(ZCV.m.stageIndex))
            {
                ZCV.m.isFirstLoot = true;
                ZCV.m.gameData.AddCommanderExp(exp);
                ZCV.m.gameData.SaveData();

                ZCV.m.questManager.AddAchieve(eQUEST.STAGE, 1, 0, 0);
                ZCV.m.questManager.SetAchieve(eQUEST.STAGE_CLEAR, ZCV.m.stageIndex, (int)eWorld);

                //최신 Tower 최초 컨텐츠 개방
                if (ZCV.m.gameData.GetStage(eWORLD.NORMAL) == TOWER_MISSION_UNLOCK_STAGE)
                {
                    // Each unlock fires when the normal-world stage count, read after GoNextStage,
                    // equals 20, 50 or 70.
                    ZCV.m.isTowerAble = true;
                    Debug.Log("ZCV.m.isTowerAble = true;");
                }
                else if(ZCV.m.gameData.GetStage(eWORLD.NORMAL) == 50)
                {
                    ZCV.m.isMageUnlock = true;
                    Debug.Log("ZCV.m.isTowerAble = true;");
                }
                else if (ZCV.m.gameData.GetStage(eWORLD.NORMAL) == 70)
                {
                    ZCV.m.isRogueUnlock = true;
                    Debug.Log("ZCV.m.isTowerAble = true;");
                }

                // A stage whose hero encounter is anything but MAX sets up that encounter on first
                // clear.
                if (stageInfoParser.GetStageObstacle(ZCV.m.stageIndex).heroEncounter != eHEROPREFAB.MAX)
                {
                    ZCV.m.isHeroEncounter = true;
                    ZCV.m.encounterHero = stageInfoParser.GetStageObstacle(ZCV.m.stageIndex).heroEncounter;
                }
            }
            else
            {
                // Repeat clears get the experience divided by the clear factor with integer
                // division, e.g. 250 / 3 gives 83.
                exp = exp / (int)ZCV.m.xmlManager.GetPlayInfoParser().GetClearCommanderExp();
                ZCV.m.gameData.AddCommanderExp(exp);
                ZCV.m.worldType = ZCV.m.gameData.GetSelectWorld();
            }

            // Crossing from level 6 to 7 on this win enables PVP; crossing from 2 to 3 enables
            // buying squads.
            if (beforeCMDLevel == 6 && ZCV.m.gameData.GetCommanderLevel() == 7)
            {
                ZCV.m.isPVPAble = true;
            }

            if (beforeCMDLevel == 2 && ZCV.m.gameData.GetCommanderLevel() == 3)
            {
                ZCV.m.buySquad = true;
            }

            // The market review prompt needs level 5 or more, the reward not yet given, and the
            // admin switch on.
            if (ZCV.m.gameData.GetCommanderLevel() >= 5 && ZCV.m.gameData.GetMarketReward() != 1 &&
                ZCV.m.adminDataManager.isMarketReviewEnable)
            {
                ZCV.m.marketScore = true;
            }
            GS.m.expValue = exp;
            Debug.Log("ZCV.m.worldType : " + ZCV.m.worldType);
            Debug.Log("ZCV.m.gameData.GetSelectWorld() : " + ZCV.m.gameData.GetSelectWorld());
            // Either a prisoner is captured or gold is paid, never both.
            isCapturedSquad = ExtRandom<int>.Chance(ZCV.m.xmlManager.GetPlayInfoParser().GetReward_Squad_Rate(), 100);
            Debug.Log("isCapturedSquad : " + isCapturedSquad);


            if (isCapturedSquad)
            {
                //포로가 잡히면 골드는 포기
                List<StageEnemyInfo> enemyInfoList = stageInfoParser.GetEnemyList(ZCV.m.stageIndex);
                // Candidate i is normal enemy i; if the stage has bosses, one more candidate equal
                // to the enemy count stands for the first boss.
                List<StageEnemyInfo> bossInfoList = stageInfoParser.GetBossList(ZCV.m.stageIndex);

                // Weights come from the capture table by each enemy's squad type, plus the boss
                // weight.
                List<int> weightList = new List<int>();
                List<int> resultList = new List<int>();
                for (int i = 0; i < enemyInfoList.Count; i++)
                {
                    resultList.Add(i);
                    weightList.Add(ZCV.m.xmlManager.GetPlayInfo().reward_captured[(int)enemyInfoList[i].squadType]);
                }
                if (bossInfoList.Count > 0)
                {
                    resultList.Add(enemyInfoList.Count);
                    weightList.Add(ZCV.m.xmlManager.GetPlayInfoParser().GetReward_Weight_Boss());
                }

                // e.g. 4 enemies and 2 bosses give candidates 0 to 4; picking 4 selects
                // bossInfoList[0] and enemyMySquadInfoList[4].
                int index = ExtRandom<int>.WeightedChoice(resultList, weightList.ToArray());

                // Works because SetEnemy filled enemyMySquadInfoList before SetBoss, and for
                // normal stages stageIndexFinal equals stageIndex.
                MySquadInfo _dieSquad = enemyMySquadInfoList[index];

                StageEnemyInfo selectInfo;

                // Normal enemies become ALLY prisoners and the boss becomes a HERO prisoner.
                if (index < enemyInfoList.Count)
                {
                    selectInfo = enemyInfoList[index];
                    enemyMySquadInfoList[index].squad.unitType = eUNIT.ALLY;
                    //스테이지 몬스터
                }
                else
                {
                    int newIndex = index - enemyInfoList.Count;
                    //보스스테이지
                    selectInfo = bossInfoList[newIndex];
                    enemyMySquadInfoList[index].squad.unitType = eUNIT.HERO;
                }


                eENEMY tempEnemy = selectInfo.enemyType;

                // The prisoner keeps the squad data the enemy was spawned with.
                capturedPrisonInfo = new PrisonerInfo(ZCV.m.gameData.GetSelectWorld(), tempEnemy, enemyMySquadInfoList[index].squad.level);
                capturedPrisonInfo.squad = enemyMySquadInfoList[index].squad;
                Debug.Log("enemyType : " + tempEnemy + " capturedPrisonInfo.enemyType : " + capturedPrisonInfo.enemyType + " capturedPrisonInfo.level : " + capturedPrisonInfo.level);

                // Saved only when Add reports success.
                if (ZCV.m.myPrisonerDataController.Add(capturedPrisonInfo))
                {
                    ZCV.m.myPrisonerDataController.SaveData();
                }

            }
            else
            {
                rewardGold = ZCV.m.playStageInfo.cardgold;
                // A card gold equal to ZCV.MAIN_INDEX makes the reward come from
                // GetRewardGold(300) instead.
                if (rewardGold == ZCV.MAIN_INDEX)
                {
                    rewardGold = ZCV.m.playStageInfo.GetRewardGold(300);
                }
                Debug.Log("rewardGold : " + rewardGold);

                ZCV.m.gameData.AddGold(rewardGold);
                ZCV.m.gameData.SaveData();

            }

            //Trans Stage에서 플레이하여 클리어하면 확률을 계산하여 Trans Stage에 진입할수있는지를 설정을 한다.
            //ex : 스테이지 10에서 Win이 true 이고 rand%100 이하라면 
            //스테이지 10의 Trasn Stage에 진입할 수 있다.
            if (ZUtil.IsRandSuccess(stageInfoParser.GetStageObstacle(ZCV.m.stageIndex).transProb, 100f))
            {
                // Rolls against the stage's trans probability out of 100.
                ZCV.m.isTransStage = true;
            }

            // Clear time decides the win type and is stored with the star for this world and
            // stage.
            int gameWinTotalSec = GS.m.gameLayer.playTime.GetTotalSec();
            eWINTYPE winType = ZCV.m.playStageInfo.GetWinType(gameWinTotalSec);
            ZCV.m.myStageClearDataManager.SetStageClearTime(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex, gameWinTotalSec);
            ZCV.m.myStageClearDataManager.SetStageStar(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex, (int)winType);


            //해적 단계일 경우 별을 획득하였을시
            //첫 클리어인경우 해적 클리어를 완료하에 TOWER 해금을 세팅해준다.
            if (ZCV.m.stageIndex % 10 == PIRATE_STAGE)
            {
                // e.g. stage 37 ends in 7, so its pirate entry is stage 30; the first-open status
                // is set only when that entry's clear value is 0.
                int pirateStartStage = (ZCV.m.stageIndex / 10) * 10;

                if ((int)ZCV.m.myStageClearDataManager.GetStagePirateClear(ZCV.m.gameData.GetSelectWorld(), pirateStartStage) == 0)
                {
                    ZCV.m.myStageClearDataManager.SetStagePirate(ZCV.m.gameData.GetSelectWorld(), pirateStartStage, ePIRATESTAGE_STATUS.PIRATE_FIRST_OPEN);
                }
            }

            ZCV.m.myStageClearDataManager.SaveData();

            // A win type of 0 counts toward the three-star quest.
            if ((int)ZCV.m.playStageInfo.GetWinType(gameWinTotalSec) == 0)
            {
                ZCV.m.questManager.AddAchieve(eQUEST.STAR3, 1, 0, 0);
            }

            ZCV.m.questManager.AddAchieve(eQUEST.STAGE_WIN, 1, (int)eWorld, ZCV.m.stageIndex);
        }
        else if (isWinGame && (int)ZCV.m.stageType == (int)eSTAGETYPE.tower && !ZCV.m.isPVPStage && !ZCV.m.isTutorial)
        {
            // Tower wins raise the saved tower stage to one past this index and grant full
            // commander experience.
            ZCV.m.isTransStage = false;
            ZCV.m.questManager.SetAchieve(eQUEST.TOWER, ZCV.m.stageIndex, 0);
            ZCV.m.questManager.SetAchieve(eQUEST.TOWER_CLEAR, ZCV.m.stageIndex, (int)ZCV.m.worldType);

            ZCV.m.gameData.SetTowerStage(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex + 1);
            int exp = ZCV.m.playStageInfo.commanderExp;
            GS.m.expValue = exp;
            ZCV.m.gameData.AddCommanderExp(exp);
            ZCV.m.gameData.SaveData();
        }
        else if (ZCV.m.isPVPStage)
        {
            int gameWinTotalSec = GS.m.gameLayer.playTime.GetTotalSec();
            // Stays MAX on a loss.
            eWINTYPE winType = eWINTYPE.MAX;

            if (isWinGame)
            {
                winType = ZCV.m.playStageInfo.GetWinType(gameWinTotalSec);
                if ((int)winType == 0)
                {
                    ZCV.m.questManager.AddAchieve(eQUEST.PVP_3_STAR, 1, 0, 0);
                }
            }
            ZCV.m.questManager.AddAchieve(eQUEST.PVP, 1, 0, 0);
            

            // Every PVP battle is recorded, win or loss.
            ZCV.m.pvpDataManager.AddFightRecord(GS.m.gameLayer.playTime.GetTotalSec(), isWinGame, winType);
        }
        else
        {
            // Losses and tutorial results only clear the trans stage flag.
            ZCV.m.isTransStage = false;
        }


        

        // A level-up is any change in commander level during this method.
        if (beforeCMDLevel != ZCV.m.gameData.GetCommanderLevel())
        {
            isCMDLevelUp = true;
        }

        Debug.Log("beforeCMDLevel : " + beforeCMDLevel);
        Debug.Log("ZCV.m.gameData.GetCommanderLevel() : " + ZCV.m.gameData.GetCommanderLevel());

        GS.m.soundManager.Stop(SOUNDTYPE.CROWD_MALE);
        GS.m.popup_battleResult.gameObject.SetActive(true);
        GS.m.popup_battleResult.SetWinGame(isWinGame, isCMDLevelUp);
        ZCV.m.squadData.SaveData();
        ZCV.m.heroData.SaveData();

        // Tower stages drop prisoners that died from the saved data.
        if (ZCV.m.stageType == eSTAGETYPE.tower)
        {
            RemovePrisoner();
        }

        ZCV.m.questManager.SaveData();

        // Match data is reset whenever it exists, in any mode.
        if(ZCV.m.pvpDataManager.GetMatchData() != null)
        {
            ZCV.m.pvpDataManager.GetMatchData().Reset();
        }
    }

    /// <summary>
    /// Has every prisoner manager drop its dead prisoners, then saves the prisoner data.
    /// </summary>
    private void RemovePrisoner()
    {
        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            prisonerManagerList[i].RemoveDiePrisoner();
        }
        ZCV.m.myPrisonerDataController.SaveData();
    }

    /// <summary>
    /// 파서 연결 한후에 Stage Initialize
    /// </summary>
    public void InitStageInfo(eSTAGETYPE stageType, eWORLD worldType, int stageIndex)
    {
        // The parser may finish later; OnComplete_StageInfo takes the finished one and moves the
        // state on.
        stageInfoParser = ZCV.m.chapterParserManager.GetStageParser(stageType, worldType, stageIndex, OnComplete_StageInfo);
    }

    /// <summary>
    /// Stage Parser Complete
    /// </summary>
    void OnComplete_StageInfo(XmlParserExt parser)
    {
        Debug.Log("OnComplete_StageInfo");
        // The field is overwritten with the callback's parser cast to ChapterObstacleParser; a
        // parser of another type would leave it null.
        stageInfoParser = parser as ChapterObstacleParser;

        // Update checks IsReady on this parser before reading from it.
        state  = eGAMESTATE.WAIT_FOR_STAGE_INFO_DATA;
    }

    #endregion
    
    /// <summary>
    /// Advances the battle state machine once per frame; each state either waits for a callback or
    /// runs its handler.
    /// </summary>
    private void Update()
    {
        // Cached so all handlers this frame use the same step.
        deltaTime = Time.deltaTime;

        switch (state)
        {
            // The state is not changed here, so InitStageInfo is called again each frame while
            // ZCV.isReady holds, until OnComplete_StageInfo moves the state on.
            case eGAMESTATE.WAIT_FOR_DATA:
                if (ZCV.isReady)
                {
                    eWORLD worldType = ZCV.m.gameData.GetSelectWorld();
                    // Tutorials outside the tower always run normal-world stage 78.
                    if (ZCV.m.isTutorial && ZCV.m.stageType != eSTAGETYPE.tower)
                    {
                        ZCV.m.stageType = eSTAGETYPE.stage;
                        worldType = eWORLD.NORMAL;
                        //정상 스테이지 2-8 고정
                        ZCV.m.stageIndex = 78;
                    }
                    Debug.LogWarning("ZCV.m.stageIndex : " + ZCV.m.stageIndex);
                    InitStageInfo(ZCV.m.stageType, worldType, ZCV.m.stageIndex);
                }
                break;

            case eGAMESTATE.WAIT_FOR_STAGE_INFO_DATA:

                if (stageInfoParser.IsReady())
                {
                    // Normal and tower stages use the chosen index; other stage types pick a
                    // random layout in [0, count).
                    if ((int)ZCV.m.stageType == (int)eSTAGETYPE.stage || ZCV.m.stageType == eSTAGETYPE.tower)
                    {
                        stageIndexFinal = ZCV.m.stageIndex;
                        ZCV.m.stageRandIndex = -1;
                    }else
                    {
                        // e.g. with 5 layouts the index is 0 to 4, also stored in stageRandIndex.
                        stageIndexFinal = UnityEngine.Random.Range(0, stageInfoParser.GetCount());
                        ZCV.m.stageRandIndex = stageIndexFinal;
                    }
                    
                    // Filled only when not set already, so a value set beforehand is kept.
                    if (ZCV.m.playStageInfo == null)
                    {
                        ZCV.m.playStageInfo = stageInfoParser.GetStageObstacle(stageIndexFinal);
                    }

                    InitializeEnemyXmlData();
                    state  = eGAMESTATE.WAIT_FOR_ENEMY_DATA;
                }
                break;

            // No work here; InitializeEnemyXmlDataDone moves the state to INIT.
            case eGAMESTATE.WAIT_FOR_ENEMY_DATA:
                break;

            case eGAMESTATE.INIT:
                Initialize();
                break;

            case eGAMESTATE.WAIT_FOR_START:
                State_WAIT_FOR_START();
                break;

            case eGAMESTATE.PLAYING:
                State_PLAYING();
                break;

            default:
                break;
        }
    }

    #region EVENT 
    /// <summary>
    /// Revives the player's side after a loss: repositions enemies, destroys and recreates all ally
    /// and hero managers, and hands the new squads to the rebirth popup.
    /// </summary>
    public void RebirthGame()
    {
        GS.m.gameLayer.RebirthReset();

            //SET ENEMY POSIT
        if (enemyManagerList.Count > 0)
        {
            // Enemies keep their managers and only get rebirth positions.
            for (int i = 0; i < enemyManagerList.Count ; i++)
            {
                enemyManagerList[i].SetRebirthUnitPosition();
            }
        }

            //Ally Manager Destory
        if (allyManagerList.Count > 0)
        {
            // Old ally managers and their squads are destroyed at once; prisoner managers are left
            // as they are.
            for (int i = 0; i < allyManagerList.Count; i++)
            {
                DestroyImmediate(allyManagerList[i].gameObject);
            }
            allyManagerList.Clear();
        }
        // Cleared before SetAlly and SetHero add the newly created managers.
        rebirthAllyManager.Clear();
        rebirthSquad.Clear();
        //New Create
        fightingSquadCount = 0;
        // Called with true so every manager created is recorded for RebirthSetup.
        SetAlly(true);
        SetHero(true);
        RebirthSetup();
    }

    /// <summary>
    /// Shows or hides one rebirth squad by its index in rebirthSquad as the player toggles it; the
    /// index must be below the count.
    /// </summary>
    public void RebirthManagerSet(bool isSelect, int index)
    {
        ZDebug.Assert(index < rebirthSquad.Count);
        rebirthSquad[index].gameObject.SetActive(isSelect);
    }

    /// <summary>
    /// Starts play after rebirth: squads left hidden are killed, the hero skill controller is
    /// enabled only if a chosen hero is alive, and time runs at 1.6 with 10x on or 1.2 otherwise.
    /// </summary>
    public void RebirthGameStart()
    {
        GS.m.gameLayer.heroActiveSkillController.SetEnable(false);

        for (int i = 0; i < rebirthSquad.Count; i++)
        {

           // Hidden squads are the ones the player did not choose.
           if (!rebirthSquad[i].gameObject.activeInHierarchy)
           {
               rebirthSquad[i].RequestToKill(rebirthSquad[i].GetLeader().gameObject);
           }else if (rebirthSquad[i].IsAlive() && rebirthSquad[i].squadInfo.unitType == eUNIT.HERO)
           {
               // Initialize and enable run again for each alive hero found.
               GS.m.gameLayer.heroActiveSkillController.Initialize();
               GS.m.gameLayer.heroActiveSkillController.SetEnable(true);
           }
        }
        GS.m.gameLayer.activeSkillManager.Initialize();
        GS.m.gameLayer.Button_GO();

        if (ZCV.m.gameData.Get10x())
        {
            Time.timeScale = 1.6f;
        }else
        {
            Time.timeScale = 1.2f;
        }
    }

    /// <summary>
    /// Collects every Squad under the new managers, hides them for selection, returns the state to
    /// WAIT_FOR_START and resets the play timer.
    /// </summary>
    void RebirthSetup()
    {
        for (int i = 0; i < rebirthAllyManager.Count; i++)
        {
            // GetComponentsInChildren without an argument skips inactive objects, so only squads
            // active at this point are collected.
            Squad[] tempSquad = rebirthAllyManager[i].GetComponentsInChildren<Squad>();
            for (int s = 0; s < tempSquad.Length; s++)
            {
                rebirthSquad.Add(tempSquad[s]);
            }
        }

        // Hidden until the player picks them in the popup.
        for (int i = 0; i < rebirthSquad.Count; i++)
        {
            rebirthSquad[i].gameObject.SetActive(false);
        }

        GS.m.popup_Rebirth.Init();
        GS.m.popup_Rebirth.SetUnit(rebirthSquad);

        // Back to WAIT_FOR_START with isGameOver false, so squads update but no loss check runs
        // until the game starts again.
        state  = eGAMESTATE.WAIT_FOR_START;
        GS.m.isGameOver = false;
        GS.m.gameLayer.touchControl.isGameOver = false;

        minimapCamera.gameObject.SetActive(true);
        GS.m.gameLayer.StartGame();
        GS.m.background.SetLampStart(true);

        GS.m.gameLayer.playTime.SetTime((int)ZCV.m.xmlManager.GetPlayInfoParser().GetPlayTime());
    }

    /// <summary>
    /// Turns the lamp effect off, the reverse of SetLampStart(true) in RebirthSetup.
    /// </summary>
    void RebirthStart()
    {
        GS.m.background.SetLampStart(false);
    }
    #endregion

    #region Camera_Action

    /// <summary>
    /// Slows time to SKILLFX_TIMESCALE_SLOW for pauseDelay real seconds, then sets the play speed
    /// back.
    /// </summary>
    private IEnumerator PauseWaitResume(float pauseDelay)
    {
        Time.timeScale = SKILLFX_TIMESCALE_SLOW;
        // Real time is used because scaled time barely advances at this scale.
        float pauseEndTime = Time.realtimeSinceStartup + pauseDelay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }

        // Restores 1.6 with 10x on outside PVP and 1.2 otherwise, rather than whatever scale was
        // in effect before the pause.
        if (ZCV.m.gameData.Get10x() && !ZCV.m.isPVPStage)
        {
            Time.timeScale = 1.6f;
        }else
        {
            Time.timeScale = 1.2f;
        }
    }

    /// <summary>
    /// Adds more targets to the running skill highlight; ignored when targets is null or no list is
    /// held from EnableActionCamera.
    /// </summary>
    public void AddActionTargets(List<Squad> targets)
    {
        if( !(targets == null || targetList == null) )
        {
            for (int i = 0; i < targets.Count; i++)
            {
                targetList.Add(targets[i]);
                targets[i].SetSkillFx(true);
            }
        }
    }

    /// <summary>
    /// Starts a skill highlight: a slow-motion pause, skill FX on the ally, targets and background,
    /// and an automatic end after disbleTime seconds when it is positive.
    /// </summary>
    public void EnableActionCamera(Squad ally, List<Squad> targets, float disbleTime = 1f)
    {
        if (isUsingActionCamera)
        {
            return;
        }
        isUsingActionCamera = true;
        // A disable still pending from an earlier highlight is cancelled so it cannot end this one
        // early.
        CancelInvoke("DisableActionCamera_Final");
        // StopCoroutine with a name only stops coroutines started with that name, which is why the
        // pause is started by name below.
        StopCoroutine("PauseWaitResume");

        StartCoroutine("PauseWaitResume", SKILLFX_PAUSE_TIME);
        if (ally != null)
        {
            actionAlly = ally;
            actionAlly.SetSkillFx(true);
        }
        if (targets != null)
        {
            // Stored by reference, not copied.
            targetList = targets;
            for (int i = 0; i < targetList.Count; i++)
            {
                targetList[i].SetSkillFx(true);
            }
        }
        GS.m.background.SetSkillFx(true);

        // With 0 or less nothing is scheduled, and the caller must end the highlight with
        // DisableActionCamera.
        if (disbleTime > 0)
        {
            Invoke("DisableActionCamera_Final", disbleTime);
        }
    }
    /// <summary>
    /// Ends the highlight now, or after disbleAfter seconds when that is positive.
    /// </summary>
    public void DisableActionCamera(float disbleAfter = 0)
    {
        if (disbleAfter > 0 )
        {
            Invoke("DisableActionCamera_Final", disbleAfter);
        }
        else
        {
            DisableActionCamera_Final();
        }
    }

    /// <summary>
    /// Turns skill FX off on the ally, targets and background, clears the target list and allows
    /// the next highlight.
    /// </summary>
    void DisableActionCamera_Final()
    {
        if (actionAlly != null)
        {
            actionAlly.SetSkillFx(false);
        }
        actionAlly = null;
        if (targetList != null)
        {
            for (int i = 0; i < targetList.Count; i++)
            {
                targetList[i].SetSkillFx(false);
            }
            // Clears the list that was passed to EnableActionCamera.
            targetList.Clear();
        }
        GS.m.background.SetSkillFx(false);

        isUsingActionCamera = false;
    }

    #region ActiveSkill Camera Zoom

    /// <summary>
    /// Starts the zoom pulse played when an active skill fires.
    /// </summary>
    public void ActiveSkill_CameraZoom()
    {
        StartCoroutine(CameraZoom_UseSkill());
    }
    
    /// <summary>
    /// Three steps of about 0.1 s of scaled time each: zoom in 0.15, zoom to 0.30 below the start
    /// size, then back to the start size and position, clamping y each frame.
    /// </summary>
    IEnumerator CameraZoom_UseSkill()
    {
        // e.g. from size 3.6 the targets are 3.45 and 3.30.
        float zoomValue = GS.m.mainCamera.orthographicSize - 0.15f;
        float timeToMove = 0.1f;
        float cameraSize = GS.m.mainCamera.orthographicSize;
        Vector3 unitPosition = GS.m.mainCamera.transform.position;
        float time = 0;
        Vector3 originalCameraPos = GS.m.mainCamera.transform.position;
        Vector3 moveToCameraPos = unitPosition;
        float zoomValue2 = zoomValue - 0.15f;

        Vector3 moveToCameraPos2 = unitPosition;


        // Only z is changed, so the first step keeps x and y and sets z to -10.
        moveToCameraPos.z = -10f;
        time = 0;

     
        Vector3 tempCameraPos;

        // time grows by deltaTime / 0.1 per frame, reaching 1 after about 0.1 s; Lerp clamps at 1,
        // so the last frame lands on the target.
        while (time < 1f)
        {
            time += Time.deltaTime / timeToMove;
            GS.m.mainCamera.orthographicSize = Mathf.Lerp(cameraSize, zoomValue, time);
            tempCameraPos = Vector3.Lerp(originalCameraPos, moveToCameraPos, time);
            tempCameraPos.y = CheckYposition(tempCameraPos.y);
            GS.m.mainCamera.transform.position = tempCameraPos;
            
            yield return null;
        }

        //유닛이 중앙에 왔으니 유닛을 향해서 확대
        time = 0;
        while(time <1f)
        {
            time += Time.deltaTime / timeToMove;
            // The second step lerps size from the original size down to 0.30 below it while moving
            // back toward the starting position.
            GS.m.mainCamera.orthographicSize = Mathf.Lerp(cameraSize, zoomValue2, time);
            tempCameraPos = Vector3.Lerp(moveToCameraPos, moveToCameraPos2, time);
            tempCameraPos.y = CheckYposition(tempCameraPos.y);
            GS.m.mainCamera.transform.position = tempCameraPos;
            yield return null;
        }

        //다시 원래 카메라 위치로 돌아옴
        time = 0;
        // The third step returns size and position to where they were before the zoom.
        while (time < 1f)
        {
            time += Time.deltaTime / timeToMove;
            GS.m.mainCamera.orthographicSize = Mathf.Lerp( zoomValue, cameraSize, time);
            tempCameraPos = Vector3.Lerp(moveToCameraPos, originalCameraPos, time);
            tempCameraPos.y = CheckYposition(tempCameraPos.y);
            GS.m.mainCamera.transform.position = tempCameraPos;
            yield return null;
        }
    }

    /// <summary>
    /// Clamps a camera y so the view, whose half height is the current orthographic size, stays
    /// within ±DEFAULT_CAMSIZE.
    /// </summary>
    float CheckYposition(float yValue)
    {
        float result = yValue;
        // e.g. size 3.45 and y 0.3: the top edge 3.75 exceeds 3.6, so y becomes 0.15.
        if (yValue > 0)
        {
            if (GS.m.mainCamera.orthographicSize + yValue > DEFAULT_CAMSIZE)
            {
                result = DEFAULT_CAMSIZE - GS.m.mainCamera.orthographicSize;
            }
        }else if (yValue < 0)
        {
            // e.g. size 3.45 and y -0.3 gives -0.15, keeping the bottom edge at -3.6.
            if (GS.m.mainCamera.orthographicSize + (yValue * -1) > DEFAULT_CAMSIZE)
            {
                result = GS.m.mainCamera.orthographicSize - DEFAULT_CAMSIZE;
            }
        }else
        {
            // At y 0 the result is 0 in every case.
            if (GS.m.mainCamera.orthographicSize == DEFAULT_CAMSIZE)
            {
                result = 0;
            }
        }
        return result;
    }

    #endregion
   
    #endregion Camera_Action


    /// <summary>
    /// Starts the state machine; Update does the rest.
    /// </summary>
    private void Start()
    {
        state  = eGAMESTATE.WAIT_FOR_DATA;
    }

    #region GAME_WIN_LOST

    /// <summary>
    /// Kills all enemies of the current mode and sets PLAYING, so State_PLAYING on a following
    /// frame detects the win.
    /// </summary>
    public void WinGame()
    {
        state  = eGAMESTATE.PLAYING;

		if (!ZCV.m.isPVPStage)
		{
			for (int i = 0; i < enemyManagerList.Count; i++)
			{
				enemyManagerList[i].KillAll();
			}
		}else
		{
			for (int i = 0; i < enemyPVPManagerList.Count; i++)
			{
				enemyPVPManagerList[i].KillAll();
			}
		}
    }

    /// <summary>
    /// With isKillAll the player's squads and prisoners are killed and State_PLAYING detects the
    /// loss; otherwise the battle ends now, through the full sequence or, in the rebirth case,
    /// straight to the reward step.
    /// </summary>
    public void LostGame(bool isKillAll = true , bool isRebirthException = false)
    {
        if (isKillAll)
        {
            state  = eGAMESTATE.PLAYING;
            for (int i = 0; i < allyManagerList.Count; i++)
            {
                allyManagerList[i].KillAll();
            }

            for (int i = 0; i < prisonerManagerList.Count; i++)
            {
                prisonerManagerList[i].KillAll();
            }
        }else
        {
            if(isRebirthException)
            {
                state = eGAMESTATE.GAMEOVER;

                ((Popup_Rebirth)GS.m.popup_Rebirth).gameObject.SetActive(false);


                // Skips the popup wait and end dialog that BeforePreGameover would go through.
                DoGameoverProcess(false);

            } else
            {
                state = eGAMESTATE.GAMEOVER;
                BeforePreGameover(false);
            }            
        }
    }

    #endregion

    #region State
    /// <summary>
    /// Sets one state on every manager of every side.
    /// </summary>
    private void SetAllSquadState(ZObjectBase.eSTATE newState)
    {
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].SetState(newState);
        }

        for (int i = 0; i < prisonerManagerList.Count; i++)
        {
            prisonerManagerList[i].SetState(newState);
        }

        for (int i = 0; i < enemyManagerList.Count; i++)
        {
            enemyManagerList[i].SetState(newState);
        }

		for (int i = 0; i < enemyPVPManagerList.Count; i++)
		{
			enemyPVPManagerList[i].SetState(newState);
		}
    }
    #endregion
   
    /// <summary>
    /// Debug and menu buttons, told apart by the clicked object's name.
    /// </summary>
    public void OnButtonClick(GameObject senderObject)
    {
        Debug.LogWarning("OnButtonClick: " + senderObject.name);
        if (senderObject.name == "Button_spawn1")
        {
            StartCoroutine(this.SpawnTime(1));
        }
        else if (senderObject.name == "Button_spawnEnemy")
        {
            Vector3 position = new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);
            // Requires at least one enemy manager.
            enemyManagerList[0].Spawn(position, (int)DataInfo.ePLAYER_LAYER.ENEMY, eSPAWNTYPE.DEFAULT, null);
        }
        else if (senderObject.name == "Button_matrix")
        {
            StartCoroutine(this.MatrixCheck());
        }
        else if (senderObject.name == "Button_menu")
        {
            // The battle singleton is destroyed before the main scene is loaded.
            GS.DestroySingleton();
            ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
        }
        else if (senderObject.name == "Button_activeSkill")
        {
           
            ActiveSkill();

        }
        else if (senderObject.name == "Button_sound1")
        {
        }
        else if (senderObject.name == "Button_sound2")
        {
        }
        else if (senderObject.name == "Button_win")
        {
            this.WinGame();
        }
        else if (senderObject.name == "Button_lost")
        {
            this.LostGame();
        }
        else if (senderObject.name == "Button_god")
        {
            // The color only marks the toggle; GodMode is called on every ally manager on each
            // click.
            UIButton button = senderObject.GetComponent<UIButton>();
            if (button.defaultColor == Color.white)
            {
                button.defaultColor = Color.red;
            }
            else
            {
                button.defaultColor = Color.white;
            }

            for (int i = 0; i < allyManagerList.Count; i++)
            {
                allyManagerList[i].GodMode();
            }            
        }
        else if (senderObject.name == "Button_SquadLevelUp")
        {
            // AddExp splits the 10000 across fightingSquadCount.
            AddExp(10000);
        }
        else if (senderObject.name == "Button_CmdLevelUp")
        {
            ZCV.m.gameData.AddCommanderExp(300);
        }
    }

    /// <summary>
    /// Triggers the active skill of every ally manager.
    /// </summary>
    private void ActiveSkill()
    {
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].ActiveSkill();
        }
    }

    /// <summary>
    /// Debug sweep that spawns a squad from the fourth ally manager on every cell of the 57 × 15
    /// grid, one per frame; needs at least four ally managers.
    /// </summary>
    IEnumerator MatrixCheck()
    {
        yield return null;

        int maxX = 1;
        int maxY = 1;

        maxX = 57;
        maxY = 15;

        for (int y = 0; y < maxY; y++)
        {
            for (int x = 0; x < maxX; x++)
            {
                // Here x and y are the horizontal and vertical grid indices in the order
                // GetPositionFromMatrix takes them.
                allyManagerList[3].Spawn((Vector3)GetPositionFromMatrix(x, y), (int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, null);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Maps a grid cell to a world position around cell (28,7), the middle of the 57 × 15 grid:
    /// each cell is 0.5 units, x is shifted right by 0.25, and larger y goes down.
    /// </summary>
    public Vector2 GetPositionFromMatrix(int x, int y)
    {
        Vector2 center = new Vector2(28.0f, 7.0f);
        // e.g. cell (5,4) gives ((5 - 28) × 0.5 + 0.25, -((4 - 7) × 0.5)) = (-11.25, 1.5).
        Vector2 result = new Vector3((x - center.x) * MOVE_FACTOR + ADJUST_POSITION_X, (-((y - center.y) * MOVE_FACTOR)));


            return result;
    }

    /// <summary>
    /// Debug spawn of spawnCount squads from the first ally manager near the origin, within ±0.1 on
    /// each axis, one per frame.
    /// </summary>
    IEnumerator SpawnTime(int spawnCount)
    {
        for (int i = 0; i < spawnCount; i++)
        {
            Vector3 position = new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);
            allyManagerList[0].Spawn(position,(int)DataInfo.ePLAYER_LAYER.SQUAD, eSPAWNTYPE.DEFAULT, null);
            yield return new WaitForEndOfFrame();
        }
    }

    #region LiveList

    /// <summary>
    /// UnitManager의 RefreshLiveUnit에서 새로고침된 liveList return
    /// </summary>
    /// <returns>The live unit list.</returns>
    public List<Squad> GetLiveUnitList()
    {
        // The same list object that RefreshLiveUnit clears and refills.
        return allyLiveList;
    }

    /// <summary>
    ///  PVP 적 객체리스트
    /// </summary>
    /// <returns></returns>
    public List<Squad> GetLiveEnemyPVPUnitList()
    {
        return enemyPVPLiveList;
    }

    /// <summary>
    /// 게임중 살아있는 UNIT를 찾아서 Refresh해줌
    /// </summary>
    public void RefreshLiveUnit(bool rebirth = false)
    {
        if (allyLiveList != null)
        {
            allyLiveList.Clear();
        }

        // Only active children of ally managers are looked at, each expected to carry a Squad.
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            for (int s = 0; s < allyManagerList[i].thisTransform.childCount; s++)
            {
                 
                if (allyManagerList[i].thisTransform.GetChild(s).gameObject.activeInHierarchy)
                {
                     ///s 번째 객체가 활성화가 되어있는지 체크
                    if (allyManagerList[i].thisTransform.GetChild(s).gameObject.tag.CompareTo(STR_ALLY_HERO_TAG) != 0 || rebirth )
                    {
                        Squad tempSquad = allyManagerList[i].thisTransform.GetChild(s).GetComponent<Squad>();

                        // Reads as (not yet listed and alive) or rebirth, so in a rebirth refresh
                        // every active child is added, dead or not.
                        if (!allyLiveList.Contains(tempSquad) && tempSquad.IsAlive() || rebirth)
                        {
                            allyLiveList.Add(tempSquad);
                        }
                    }else if (allyManagerList[i].thisTransform.GetChild(s).gameObject.tag.CompareTo(STR_ALLY_HERO_TAG) == 0)
                    {
                        // Hero-tagged children update heroLiveSquad instead of the list, so with
                        // several heroes the last one wins; during rebirth heroes go into the list
                        // and heroLiveSquad is left as it was.
                        Squad temSquad = allyManagerList[i].thisTransform.GetChild(s).GetComponent<Squad>();
                        heroLiveSquad = temSquad;
                    }
                        
                }
            }
        }

    }

    /// <summary>
    /// 게임중 살아있는 PVP_UNIT를 찾아서 Refresh해줌
    /// </summary>
    public void RefreshLiveEnemyPVPUnit(bool rebirth = false)
    {
        if (enemyPVPLiveList != null)
        {
            enemyPVPLiveList.Clear();
        }

        for (int i = 0; i < enemyPVPManagerList.Count; i++)
        {
            for (int s = 0; s < enemyPVPManagerList[i].thisTransform.childCount; s++)
            {
                if (enemyPVPManagerList[i].thisTransform.GetChild(s).gameObject.activeInHierarchy)
                {
                    // The same ally hero tag is checked on the opponent's managers; without
                    // rebirth those children are skipped.
                    if (enemyPVPManagerList[i].thisTransform.GetChild(s).gameObject.tag.CompareTo(STR_ALLY_HERO_TAG) != 0 || rebirth)
                    {
                        Squad tempSquad = enemyPVPManagerList[i].thisTransform.GetChild(s).GetComponent<Squad>();

                        if (!enemyPVPLiveList.Contains(tempSquad) && tempSquad.IsAlive() || rebirth)
                        {
                            enemyPVPLiveList.Add(tempSquad);
                        }
                    }
                }
            }
        }

    }
    #endregion LiveList

    /// <summary>
    /// Passes a squad to every ally manager to drop as a target.
    /// </summary>
    public void DropMeFromTarget(Squad dropTarget)
    {
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].DropMeFromTarget(dropTarget);
        }
    }

    public void AddExp(float exp)
    {
        // e.g. 10000 experience with 4 fighting squads passes 2500 to each ally manager; prisoner
        // managers get none.
        float exp_perUnit = exp/fightingSquadCount;
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].AddExp(exp_perUnit);
        }
    }

    /// <summary>
    /// Rage mode for every ally manager; EndRage reverses it.
    /// </summary>
    public void SetRage()
    {
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].SetRageMode();
        }
    }

    public void EndRage()
    {
        for (int i = 0; i < allyManagerList.Count; i++)
        {
            allyManagerList[i].EndRageMode();
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Caps the frame rate at 60 and keeps the screen from sleeping during battle.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
    }

}

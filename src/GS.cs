/*
 * Scene-wide singleton, reached through GS.m, that holds references to the battle's cameras,
 * managers and prefabs plus a few battle flags. The first GS to run Awake registers itself and
 * fills missing prefab references from Resources; later copies remove themselves. Reading GS.m
 * before any GS has awakened creates a bare GS on a new GameObject, with no inspector references
 * set. The two conversion helpers map a world position into the UI camera's space.
 */
using System;
using UnityEngine;

public class GS : MonoBehaviour
{
    // GameSetting Singletone.
    #region STATIC_DEFINE
    public static readonly string STR_PREFAB_UNIT_BASE = "prefab_unit/";
    #endregion

    #region PREFAB_MANAGE
    const int PIXEL_TO_UNIT = 100;

    public Camera mainCamera;
    Transform _mainCameraTransform;

    public Camera uiCamera;
	public Camera uiFXCamera;
    
    public GameObject guiRoot;

    public GameManager gameManager;

    public GameLayer gameLayer;
    public DialogManager dialogManager;
    public TutorialManager tutorialManager;
    public PopupManager popupManager;
    public HealFXManager healFXManager;

    public LabelManager labelManager;
    public LevelLabelManger levelLabelManger;

    public SoundManager soundManager;

    public ConditionResource conditionResource;
    public InbattleClassIcon inbattleClassIcon;

    public ZInputManager inputManager;

    public ZCamera zCamera;

	public Background background;

    public GameObject rangeCover;

    public FxManager fxManager;

    public Popup_battleResult popup_battleResult;
    public Popup_Rebirth popup_Rebirth;

    public GameObject dashAnimationObject;
    public GameObject ghostAnimationObject;

    // 이팩트용 유닛 붙일때 사용
    public Transform fxUnitTransform;

    public int commanderSkillIndex;

    #endregion

    #region BATTLE_SYSTEM
    public bool isPlaySoundBG;

    public bool isGameOver;

    public int expValue;

    #endregion

	// 마법사 1번 FX 용
	public FxObject fxTempObject;
    public bool tempLabelHide;

	public Animator bossCartRhinoAnim;
	public BossCarriage bossCarriage;
    #region SINGLETON_MANAGE
    /// <summary>
    /// Caches mainCamera.transform on first read, so mainCamera must be assigned by then.
    /// </summary>
    public Transform mainCameraTransform
    {
        get
        {
            if (_mainCameraTransform == null)
            {
                _mainCameraTransform = mainCamera.transform;
            }

            return _mainCameraTransform;
        }
    }

    static GS _m;//Singleton Variable

    public static GS m//get Global GS
    {
        get
        {
            // Creates a fallback instance that gets no inspector references, so fields such as
            // fxManager stay null.
            if (_m == null)
            {
                string stringType = "GS";
                Debug.LogWarning(stringType + ": No singleton exists! Creating new one.");

                GameObject Object = new GameObject(stringType);
                _m = Object.AddComponent<GS>();
            }

            return _m;
        }
    }

    /// <summary>
    /// Destroys the whole GameObject at once and clears the static field. The next GS.m read then
    /// creates a fresh instance, unless another GS awakens first.
    /// </summary>
    public static void DestroySingleton()
    {
        if (_m != null)
            DestroyImmediate(_m.gameObject);

        _m = null;
    }
    #endregion

    #region UNITY_FUNCTION
    void Awake()
    {//Singleton Awake
        if (_m == null)//It is first time
        {
            _m = this;

            if (dashAnimationObject == null)
            {
                // Prefab references left empty in the inspector fall back to these Resources
                // paths.
                dashAnimationObject = Resources.Load("prefab/DashAnim") as GameObject;
            }
            if (ghostAnimationObject == null)
            {
                ghostAnimationObject = Resources.Load("prefab/Ghost_Animation") as GameObject;
            }
            if (rangeCover == null)
            {
                rangeCover = Resources.Load("prefab/RangeCover") as GameObject;
            }
            if (tutorialManager != null)
            {
            	tutorialManager.Initialize();
            }



            // Every registered instance starts with the game flagged as over.
            isGameOver = true;
        }
        else if (_m != this)
        {//Any new Singleton is created
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            // Destroy(this) removes only this component; its GameObject stays in the scene.
            Destroy(this);
        }
    }
    void Start()
    {
        // Background sound is enabled in Start, which runs after Awake.
        isPlaySoundBG = true;
    }

    #endregion

    public Vector3 WorldToNguiPoint(Vector3 position)
    {
        // 현재 World에서 Screen 화면 상단에서의 비율을 구합니다.
        Vector3 screenPosition = m.mainCamera.WorldToViewportPoint(position);

        // 구해진 비율을 NGUI Screen 화면에서 적용해서 비율에 맞는 World 상의 좌표를 얻어옵니다.
        Vector3 nguiPosition = m.uiCamera.ViewportToWorldPoint(screenPosition);

        return nguiPosition;
    }

    /// <summary>
    /// Scales the offset from the main camera by 100, with no projection. Example: a point at (1.5,
    /// 2, 0) with the camera at (0, 0, -10) gives (150, 200, 1000).
    /// </summary>
    public Vector3 WorldToNguiLocalPoint(Vector3 position)
    {
        Vector3 nguiPosition = (position - mainCameraTransform.position) * 100f;

        return nguiPosition;
    }
}

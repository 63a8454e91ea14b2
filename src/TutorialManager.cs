/*
 * Runs a guided tutorial across the menu and battle scenes as one coroutine that steps through the
 * eTUTORIAL_STATE values in numeric order. Progress is the integer stateReady, read from
 * ZCV.m.gameData and saved back to it. Steps whose value is below stateReady are skipped; the
 * first step not yet passed runs its setup once, such as opening a dialog, waiting for a UI
 * element, or sliding a pointer button onto a target. A step ends when StateReady stores state +
 * 1, called from a dialog's finish callback, from AfterClick after the pointer is tapped, or from
 * the step itself. Callers enter through CheckTutorialState, and name entry links OnButtonClick, a
 * network callback and the ENTER_ID step through shared fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// Holds the whole tutorial's progress and at most one running StartTutorial coroutine, because
/// CheckTutorial stops the previous one before starting another. Button clicks arrive through the
/// OnButtonClick override, which calls the ZItem base first and then dispatches on the sender's
/// GameObject name.
/// </summary>
public class TutorialManager : ZItem {
    public delegate void ClickDelegate();
    private const int MIN_USER_NAME_LENGTH = 2;
    private const int MAX_USER_NAME_LENGTH = 12;
    /// <summary>
    /// Chosen lazily in CheckTutorial from whichever scene owns a dialog manager, then reused.
    /// DialogStart and the two timed popups read their scripts through it, so CheckTutorial must
    /// have run before any step that shows text.
    /// </summary>
    private DialogManager dialogManager;
    /// <summary>
    /// Every use in this class turns this backdrop off: at the start of many steps and inside
    /// StartMove and StartMove_Loop.
    /// </summary>
    public GameObject sprite_blackBG;

    /// <summary>
    /// Name-entry panel opened by the ENTER_ID step; it is hidden while the confirmation panel
    /// (checkIDObject) is shown, and reopened whenever a chosen name is rejected.
    /// </summary>
    public GameObject newIDObject;
    public UIInput input_IDInput;

    public GameObject checkIDObject;
    public UILabel lbl_CheckID_DESC;
    public UILabel lbl_CheckID_Title;

    /// <summary>
    /// Turned on by StartMove and StartMove_Loop whenever the pointer is shown, turned off before
    /// most dialogs, and turned off once more when StartTutorial's loop exits.
    /// </summary>
    public GameObject touchLimitObject;
    /// <summary>
    /// The pointer that slides onto each target. Tapping it, as the button named "Button_Click",
    /// reaches AfterClick, which performs the real UI action for the current step.
    /// </summary>
    public GameObject btn_ClickObject;
    /// <summary>
    /// Kept disabled while the pointer is moving and enabled only when a one-shot move arrives or
    /// PointUnit places it, so a tap cannot fire AfterClick mid-slide.
    /// </summary>
    public UIButton btn_Click;
    public UISprite btn_Click_Sprite;
    public UISpriteAnimation btn_Click_Anim;
    public GameObject touchEffect;
    public GameObject touchBackground;
    /// <summary>
    /// Active during one-shot StartMove hints and inactive during looping hints, so looping hints
    /// leave the screen underneath touchable.
    /// </summary>
    public GameObject touchBlockObject;
    /// <summary>
    /// Shows timed text without the dialog manager's flow. The ACTIVESKILL dialog and
    /// TOWER_INGAME_00 steps fill its label with GetScript and hide it again after a cooldown or a
    /// fixed wait.
    /// </summary>
    public UIPanel popup_Dialog;
    public UILabel lbl_Popup_dialog;

    public GameObject sprite_TutorialArrow_L;
    public GameObject sprite_TutorialArrow_R;

    /// <summary>
    /// Length in seconds of the background fade started by StartSkillBGFxTween. The squad steps
    /// also wait exactly this long before pointing at a squad, so the fade finishes first.
    /// </summary>
    private readonly float BG_FX_TWEEN_TIME = 0.5f;
    /// <summary>
    /// Seconds per pass of the squad-to-lamp hint: MoveToPosition is given 1.2 s of unscaled time
    /// for one trip before the pass starts over.
    /// </summary>
    private readonly float SQUAD_SELECT_LOOP_TWEEN_TIME = 1.2f;
    /// <summary>
    /// Seconds of unscaled time StartMove gives the pointer to slide from where it is to its
    /// target.
    /// </summary>
    private readonly float POINT_SELECT_MOVE_TWEEN_TIME = .5f;

    /// <summary>
    /// Filled once by INGAME_INIT with the non-enemy squads, in GetComponentsInChildren order.
    /// PointUnit, SetSquadLoop and SetUnitSpriteLayer index into it, and the squad steps use
    /// indices 0 to 6, so the battle needs at least seven such squads.
    /// </summary>
    private List<Squad> squadsObject = new List<Squad>();

    /// <summary>
    /// Saved progress: one more than the last finished step, compared with the enum by strict
    /// greater-than. It keeps ZCV.MAIN_INDEX only until Initialize replaces it with the saved
    /// value.
    /// </summary>
    private int stateReady = ZCV.MAIN_INDEX;
    private int tutorialIndex = 0;

    public ClickDelegate clickDelegate;
    /// <summary>
    /// Handle of the running pointer move, kept so StartMove, StopMove_Loop and PointUnit can stop
    /// it before starting another, so at most one slide drives btn_ClickObject at a time.
    /// </summary>
    System.Collections.IEnumerator MoveToPosition_Routine = null;
    System.Collections.IEnumerator ArrowTween_Routine = null;
    /// <summary>
    /// Handle of the running StartTutorial coroutine, kept so StopTutorial can end it before
    /// CheckTutorial starts a new one.
    /// </summary>
    System.Collections.IEnumerator StartTutorial_Routine = null;

    /// <summary>
    /// Renderers that SetUnitSpriteLayer has moved to the "SkillFxUnit" sorting layer, kept so the
    /// next call can return them to "Unit" before lifting another squad.
    /// </summary>
    private List<SpriteRenderer> spriteRenderer = new List<SpriteRenderer>();

    private readonly float ARROW_SWIPE_SPEED = 1.0f;
    private readonly float ARROW_ALPHA_SPEED = 1.0f;

    /// <summary>
    /// Resources path of the JSON file read by LoadCencerData. The three names below are matched by
    /// IsCensored against the upper-cased username, so each is written in upper case.
    /// </summary>
    private static readonly string STR_CENSOR_FILE = "data/censoredText";
    private static readonly string CENSOR_00 = "GAMESTUDIO";
    private static readonly string CENSOR_01 = "DEVUSER01";
    private static readonly string CENSOR_02 = "DEVUSER02";

    /// <summary>
    /// The numeric order is the progress order. stateReady stores one of these values as an int in
    /// the save, StartTutorial advances with state++, and IsFinishedTutorial compares with &gt;.
    /// Inserting, removing or reordering members therefore shifts the meaning of every saved value
    /// after that point. Many steps come in pairs: a _BEFORE_DIALOG member that opens a dialog
    /// ending in StateReady, then a member that points at what to tap.
    /// </summary>
    public enum eTUTORIAL_STATE {
        /*
         * Main Scene 튜토리얼 시작
         * 바로 ID입력 창으로 넘어가면 튜토리얼이 시작되기 때문에 이전에 식별
         * **/
        INIT,

        /**
         * Main Scene 튜토리얼 시작하는 버튼 클릭\
         * 첫번째 다이어로그
         * **/
        FIRST_DIALOG,

        /*ID입력*/
        ENTER_ID,
        /**
         * ID입력이후 이후 대화
         * **/
        SECOND_DIALOG,

        /*게임씬 로딩 후 바로 시작지*/
        START_DEMO_INGAME,


        //인게임 튜토리얼 시작
        INGAME_INIT,

        /// <summary>
        /// Ends once the player has moved the main camera's local x past 7.2; INGAME_CHECKALLY ends
        /// below -7.5 and then snaps the camera to x = -7.64.
        /// </summary>
        INGAME_CHECKENEMY,
        INGAME_CHECKALLY,

        //적 병력 화살표 가르키기 및 설명
        INGAME_00_BEFORE_DIALOG,
        /// <summary>
        /// StartTutorial's case for this member never calls StateReady itself, and neither do the
        /// other squad-pointing members up to INGAME_06, so each stays open until some other caller
        /// advances stateReady.
        /// </summary>
        INGAME_00,

        //용사 화살표 가르키기 및 설명
        INGAME_01_BEFORE_DIALOG,
        INGAME_01,

        //승려 화살표 가르키기 및 설명
        INGAME_02_BEFORE_DIALOG,
        INGAME_02,

        //마법사 화살표 가르키기 및 설명
        INGAME_03_BEFORE_DIALOG,
        INGAME_03,

        //사냥꾼 화살표 가르키기 및 설명
        INGAME_04_BEFORE_DIALOG,
        INGAME_04,

        //도적 화살표 가르키기 및 설명
        INGAME_05_BEFORE_DIALOG,
        INGAME_05,

        //왕 화살표 가르키기 및 설명
        INGAME_06_BEFORE_DIALOG,
        INGAME_06,

        //게임 시작 화살표 가르키고 설명
        INGAME_START_BEFORE_DIALOG,
        INGAME_START,

        //오토배틀 활성화 화살표 설명
        INGAME_ACTIVESKILL_BEFORE_DIALOG,
        INGAME_ACTIVESKILL_00,

        INGAME_ACTIVESKILL_01,

        INGAME_ACTIVESKILL_02,

        INGAME_ACTIVESKILL_03,

        //스킬버튼 화살표 설명
        INGAME_HEROSKILL_BEFORE_DIALOG,
        INGAME_HEROSKILL_00,
        INGAME_HEROSKILL_01,
        
        //구원요청 화살표 설명
        INGAME_COMMANDER_SKILL_BEFORE_DIALOG,
        INGAME_COMMANDER_SKILL_00,
        INGAME_COMMANDER_SKILL_01,

        /*튜토리얼 끝 다이어로그*/
        INGAME_TUTORIAL_END_BEFORE_DIALOG,

        //튜토리얼 끝 클릭
        INGAME_TUTORIAL_END,

        //메뉴화면
        //main menu, 첫판 생존 이벤트 less than 3, 게임 시작 클릭
        MENU_STAGE_01_EXCEPTION,

        /// <summary>
        /// CheckTutorialState restarts here, or at MENU_STAGE_01_EXCEPTION when the main layer is
        /// on top, if asked for MENU_STAGE_01_SELECT_MAP while a menu scene is loaded.
        /// </summary>
        MENU_STAGE_01,

        //맵 화면 버튼 찾기
        //원정전 첫번째 맵, 하단 United Loyalist Army First Battle 클릭
        MENU_STAGE_01_SELECT,

        //배틀준비화면
        //배틀준비 화면, 배틀시작 버튼 클릭
        MENU_STAGE_01_GAME_START,

        //배틀결과 첫번째 화면
        //타일바로가기 클릭
        MENU_STAGE_01_SELECT_MAP,

        //원정전 두번째 맵, 하단 Colonial Rebuilding Second Battle 클릭
        MENU_STAGE_02_EXCEPTION,

        MENU_STAGE_02,
        MENU_STAGE_02_SELECT,

        //배틀준비화면
        //배틀준비 화면, 배틀시작 버튼 클릭
        MENU_STAGE_02_GAME_START,

        //배틀결과 첫번째 화면
        //헤쳐모여 클릭
        MENU_STAGE_02_SELECT_MAP,

        GO_BATTLE_CAMP_BEFORE_DIALOG,
        GO_BATTLE_CAMP, //보상받기 설명, 전투준비 클릭

        GIFT_REWARD_BEFORE_DIALOG,
        GIFT_REWARD_CLICK_INBOX,
        GIFT_REWARD_COLLECT_BEFORE_DIALOG,
        GIFT_REWARD_COLLECT,

        GIFT_REWARD_BACK_BATTLE_CAMP_BEFORE_DIALOG, // 보상받기 설명후 전투준비로
        GIFT_REWARD_BACK_BATTLE_CAMP, // 보상받기 설명


        /// <summary>
        /// Reaching this step saves TUTORIAL_02_START as progress and ends the coroutine, so the
        /// second part begins only when CheckTutorialState is called again.
        /// </summary>
        TUTORIAL_01_END,
        TUTORIAL_02_START,

        /*튜토리얼 2 시작 미션
         * 1. 왕국 용병 캠프 버튼
         * 2. 위임전투준비 버튼
         * 3. 부대관리 버튼
         * 4. 부대 선택
         * 5. 세부정보 클릭
         * 6. 자원준비 버튼 클릭
         * 7. 장비/부적 강화  버튼 클릭
         * 8. 위임전투준비 버튼 클릭
         * 9. 패시브업그레이드 버튼 클릭
         * 10. 레벨업 버튼 클릭
         * 11. 부대 버튼 클릭
         * 12. 부대 선택
         * 13. 레벨업 버튼 클릭
         * 14. 위임전투준비 버튼 클릭
         * **/

        GO_BATTLE_CAMP_2_BEFORE_DIALOG,
        GO_BATTLE_CAMP_2, //보상받기 설명, 전투준비 클릭

        SQUADMANAGE_CLICK_BEFORE_DIALOG,
        SQUADMANAGE_CLICK, //위임전투준비 버튼 클릭

        SQUADMANAGE_SQUADSELECT_BEFORE_DIALOG,
        SQUADMANAGE_SQUADSELECT, //부대 선택

        SQUADMANAGE_OPEN_DETAIL, //세부정보 클릭

        SQUADMANAGE_OPEN_INVENTORY_BEFORE_DIALOG,
        SQUADMANAGE_OPEN_INVENTORY, //자원준비 버튼 클릭

        SQUADMANAGE_SQUAD_UPGRADE, //장비/부적 강화  버튼 클릭

        SQUADMANAGE_SQUAD_UPGRADE_FINISHED_BEFORE_DIALOG, //강화성공 팝업
        SQUADMANAGE_SQUAD_UPGRADE_FINISHED, //닫기     버튼 클릭
        SQUADMANAGE_END_DIALOG,
        SQUADMANAGE_END, //이전으로 버튼 클릭, 위임전투준비


        PASSIVEUPGRADE_CLICK_BEFORE_DIALOG,
        PASSIVEUPGRADE_CLICK, //패시브업그레이드 버튼 클릭
        PASSIVEUPGRADE_LEVELUP_BUTTON_BEFORE_DIALOG,
        PASSIVEUPGRADE_LEVELUP_BUTTON, //레벨업 버튼 클릭

        PASSIVEUPGRADE_SELECT_SQUAD_TAB_BEFORE_DIALOG,
        PASSIVEUPGRADE_SELECT_SQUAD_TAB, //부대 버튼 클릭

        PASSIVEUPGRADE_SELECT_SQUAD_BEFORE_DIALOG,
        PASSIVEUPGRADE_SELECT_SQUAD, //부대 선택

        PASSIVEUPGRADE_SQUAD_LEVELUP, //레벨업 버튼 클릭
   
        PASSIVEUPGRADE_END_BEFORE_DIALOG,
        PASSIVEUPGRADE_END,  //위임전투준비

        PVP_OPEN_BEFORE_DIALOG,
        PVP_OPEN, //전쟁 버튼 클릭
        /// <summary>
        /// The three PVP members are stepped over in memory by StartTutorial without running
        /// anything or saving.
        /// </summary>
        PVP_END,

        /*서약탑 튜토리얼 시작 미션
         * 0 메인화면 위임전투 버튼
         * 1 월드맵 전쟁
         * 2 확보 바
         * 3 구원 버튼
         * 4 상대 클릭
         * 5 상대 클릭
         * 6 상대 클릭
         * 7 상대 클릭
         * 8 상대 클릭
         * 9 전투준비
         * **/
        TOWERMISSION_START_CLICK,

        TOWERMISSION_TOWER_CLICK_BEFORE_DIALOG,
        TOWERMISSION_TOWER_CLICK, //월드맵 전쟁

        TOWERMISSION_INVADE_CLICK_BEFORE_DIALOG,
        TOWERMISSION_INVADE_CLICK, //확보 바

        TOWERMISSION_SELECT_ENEMY_00_BEFORE_DIALOG,
        TOWERMISSION_SELECT_ENEMY_00,//상대 클릭

        TOWERMISSION_SELECT_ENEMY_01,//상대 클릭

        TOWERMISSION_SELECT_ENEMY_02,//상대 클릭

        TOWERMISSION_SELECT_ENEMY_03,//상대 클릭

        TOWERMISSION_SELECT_ENEMY_04,//상대 클릭
        TOWERMISSION_BATTLE_START_CLICK,
        /// <summary>
        /// StartTutorial has no case for this member, so reaching it falls to the default branch
        /// and ends the coroutine.
        /// </summary>
        TOWERMISSION_CLOSE,

        TOWER_INGAME_00,
        /// <summary>
        /// TOWER_INGAME_01 to TOWER_INGAME_04 have no case either. TOWER_INGAME_00 ends the
        /// coroutine itself before state can reach them.
        /// </summary>
        TOWER_INGAME_01,
        TOWER_INGAME_02,
        TOWER_INGAME_03,
        TOWER_INGAME_04,

        TOWERMISSION_BUFF,

        TOWERMISSION_END_BEFORE_DIALOG,
        TOWERMISSION_END,

        /// <summary>
        /// Falls to StartTutorial's default branch. Initialize's override value of 555 is greater
        /// than this member and every other, so every step then counts as finished.
        /// </summary>
        MAX,
    }

    /// <summary>
    /// Squad index last set by PointUnit. Btn_OnPress and the end of each squad-to-lamp pass
    /// restart the hint for this index.
    /// </summary>
    private int nowSquadLoopIndex = 0;
    /// <summary>
    /// Step the coroutine is standing on. It runs the step's setup whenever stateReady is not
    /// greater than it, so resetting stateReady lower, as CheckTutorialState does, makes the step
    /// run again.
    /// </summary>
    private eTUTORIAL_STATE state = eTUTORIAL_STATE.INIT;

    /// <summary>
    /// Exit flag for StartTutorial's loop. Set by the final step of a stretch, by the default
    /// branch, by AfterClick for steps that leave the scene, and when a required tutorial item is
    /// missing.
    /// </summary>
    private bool isReady = false;
    /// <summary>
    /// True on entering a step, meaning its setup has not run yet. Each case clears it before doing
    /// its one-time work, so later frames on the same step do nothing but wait.
    /// </summary>
    private bool idleState = true;
    private bool arrow_isLeft = false;
    /// <summary>
    /// Set by the SetUsername callback and read each frame by CheckID_NetData during ENTER_ID.
    /// Together with usernameNetCode, it hands the network result to the coroutine.
    /// </summary>
    private bool isNetUsernameReady = false;

    private SimpleJson.JsonArray censorData;
    private eNETCODE usernameNetCode = eNETCODE.INVAID;
    /// <summary>
    /// Name typed into the input box, captured on "Button_CheckID" and cleared on cancel. After a
    /// successful server answer it becomes the stored username and is substituted into dialog 1002.
    /// </summary>
    private string newUsername = null;

    /// <summary>
    /// Loads the censor list into censorData from the Resources text asset. The file must parse as
    /// a JSON object; the "as" cast leaves censorData null if "censored_text" is not an array, and
    /// IsCensored reads it without a null check, so Initialize must run first.
    /// </summary>
    private void LoadCencerData()
    {
        TextAsset cencorSource = (TextAsset)Resources.Load(STR_CENSOR_FILE, typeof(TextAsset));
        SimpleJson.JsonObject censordDatas = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(cencorSource.text);
        censorData = censordDatas["censored_text"] as SimpleJson.JsonArray;
    }

    /// <summary>
    /// Returns true when the name is an exact entry of the loaded list or equals one of the three
    /// fixed names. The list check uses the JsonArray's Contains, which compares strings
    /// case-sensitively, while the fixed names are compared after ToUpper, so any casing of them is
    /// caught. For example, with a list entry "Abc", the name "abc" passes the list check.
    /// </summary>
    private bool IsCensored(string strUsername)
    {
        if (censorData.Contains(strUsername) || CENSOR_00.CompareTo(strUsername.ToUpper()) == 0 || CENSOR_01.CompareTo(strUsername.ToUpper()) == 0
                    || CENSOR_02.CompareTo(strUsername.ToUpper()) == 0)
        {
            return true;
        }
        else
            return false;
    }

    #region Base

    /// <summary>
    /// Loads the censor list, reads saved progress, hooks the name input, and sends a
    /// first-experience event through ZAdbrix. It must run before CheckTutorialState or IsCensored,
    /// because both depend on state set here.
    /// </summary>
    public void Initialize() {
        Debug.Log("TutorialManager init");
        LoadCencerData();
        stateReady = ZCV.m.gameData.GetTutorialState();
        // A player with at least one cleared normal stage and one cleared tower stage has progress
        // forced to 555 and saved. Every eTUTORIAL_STATE value is below 555, so all stages then
        // count as finished.
        if (ZCV.m.gameData.GetStage(eWORLD.NORMAL) > 0 && ZCV.m.gameData.GetTowerStage(eWORLD.NORMAL) > 0) {
            stateReady = 555;
            ZCV.m.gameData.SetTutorialState(stateReady);
            ZCV.m.gameData.SaveData(null);
        }
        Debug.Log("Init stateReady : " + stateReady);
        Debug.Log("eTUTORIAL_STATE stateReady : " + (eTUTORIAL_STATE)stateReady);
        // Pressing enter in the box is routed to InputSubmit, and the label is kept to a single
        // line so the name shows on one row.
        if (input_IDInput != null) {
            EventDelegate.Add(input_IDInput.onSubmit, InputSubmit);
            input_IDInput.label.multiLine = false;
        }

        ZAdbrix.FirstTimeExperience ("Tutorial Start");
    }

    public void InputSubmit() {
    }

    /// <summary>
    /// True only when progress is strictly past the given step. For example, with stateReady 5,
    /// step 4 counts as finished and step 5 does not, because reaching 5 means step 5 is current.
    /// </summary>
    public bool IsFinishedTutorial(eTUTORIAL_STATE tutorialState) {
        bool isStart = false;
        if (stateReady > (int)tutorialState) {
            isStart = true;
        }
        return isStart;
    }

    /// <summary>
    /// Returns true when the step is already finished. Otherwise it may move the requested step
    /// back to a restart point, lowering stateReady in memory only (it is saved at the next
    /// StateReady), starts the coroutine from there, and returns false. For example, with
    /// stateReady 2, a request for ENTER_ID (2) restarts at INIT (0); the INIT step then saves 1
    /// and the first dialog plays.
    /// </summary>
    public bool CheckTutorialState(eTUTORIAL_STATE tutorialState) {
        bool outTutorialState = false;
        if (stateReady > (int)tutorialState) {
            outTutorialState = true;
        } else {
            if (tutorialState == eTUTORIAL_STATE.ENTER_ID) {
                tutorialState = eTUTORIAL_STATE.INIT;
                stateReady = (int)eTUTORIAL_STATE.INIT;
            } else if (tutorialState == eTUTORIAL_STATE.INGAME_TUTORIAL_END_BEFORE_DIALOG) {
                tutorialState = eTUTORIAL_STATE.START_DEMO_INGAME;
                stateReady = (int)eTUTORIAL_STATE.START_DEMO_INGAME;
            } else if (tutorialState == eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP) {
                // Only a menu scene triggers the remap; elsewhere the requested step and
                // stateReady stay unchanged. The branch depends on whether the main layer is on
                // top: the EXCEPTION step first points at the main start button.
                if (Application.loadedLevelName.Contains("menu")) {
                    if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MAIN) {
                        tutorialState = eTUTORIAL_STATE.MENU_STAGE_01_EXCEPTION;
                        stateReady = (int)eTUTORIAL_STATE.MENU_STAGE_01_EXCEPTION;
                    } else {
                        tutorialState = eTUTORIAL_STATE.MENU_STAGE_01;
                        stateReady = (int)eTUTORIAL_STATE.MENU_STAGE_01;
                    }
                }
            } else if (tutorialState == eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP) {
                if (Application.loadedLevelName.Contains("menu")) {
                    if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MAIN) {
                        tutorialState = eTUTORIAL_STATE.MENU_STAGE_02_EXCEPTION;
                        stateReady = (int)eTUTORIAL_STATE.MENU_STAGE_02_EXCEPTION;
                    } else {
                        tutorialState = eTUTORIAL_STATE.MENU_STAGE_02;
                        stateReady = (int)eTUTORIAL_STATE.MENU_STAGE_02;
                    }
                }
            }
            CheckTutorial(tutorialState);
        }
        Debug.Log(tutorialState + " : " + outTutorialState);
        return outTutorialState;
    }
    /// <summary>
    /// Picks the dialog manager if none is cached: the one from GS.m when loadedLevel is 2,
    /// otherwise the one on MSing.m.layerController. It then restarts the coroutine from the given
    /// step.
    /// </summary>
    private void CheckTutorial(eTUTORIAL_STATE tutorialState) {
        state = tutorialState;

        if (dialogManager == null) {
            if (Application.loadedLevel == 2) {
                dialogManager = GS.m.dialogManager;
            } else {
                dialogManager = MSing.m.layerController.dialogManager;
            }
        }

        // Unity cannot start a coroutine on an inactive GameObject, so the object is switched on
        // before StartCoroutine below.
        gameObject.SetActive(true);
        isReady = false;
        // Stopping the previous routine first keeps a single coroutine writing state, idleState
        // and isReady.
        StopTutorial();
        StartTutorial_Routine = StartTutorial();
        StartCoroutine(StartTutorial_Routine);
    }

    /// <summary>
    /// Stops only the step-walking coroutine; a pointer move started by StartMove keeps running
    /// until stopped on its own.
    /// </summary>
    public void StopTutorial() {
        if (StartTutorial_Routine != null) {
            StopCoroutine(StartTutorial_Routine);
        }
    }

    /// <summary>
    /// Marks the current step as done: stores state + 1 as progress and saves it. Because it uses
    /// state rather than the old stateReady, calling it twice on one step saves the same value. It
    /// also restores Time.timeScale to 1.2 every time, which unfreezes the steps that set it to 0
    /// while the pointer waited for a tap.
    /// </summary>
    public void StateReady() {
        UnityEngine.Debug.Log(state);
        Time.timeScale = 1.2f;
        stateReady = (int)state;
        stateReady++;
        ZCV.m.gameData.SetTutorialState(stateReady);
        ZCV.m.gameData.SaveData(null);
    }

    /// <summary>
    /// Starts a world-map script dialog with saving turned off. The dialogFinished callback,
    /// usually StateReady, is what ends the step when the dialog closes.
    /// </summary>
    private void DialogStart(int index, DialogManager.DialogFinished dialogFinished = null) {
        bool _isSaveData = false;
        // Script numbers are passed one lower than written at each call site: DialogStart(1001)
        // requests 1000. GetScript calls elsewhere in this class pass their number unchanged.
        index -= 1;
        dialogManager.StartDialog(eWORLD.NORMAL, eSTAGETYPE.stage, index, ScriptParser.eSCRIPTLAYER.WORLDMAP, dialogFinished, _isSaveData);
    }

    /// <summary>
    /// One-shot pointer hint: stops any running move, shows the touch limit, pointer and touch
    /// blocker, and disables the button until MoveToPosition finishes the slide and enables it.
    /// </summary>
    private void StartMove(Vector3 to) {
        if (MoveToPosition_Routine != null) {
            StopCoroutine(MoveToPosition_Routine);
        }
        sprite_blackBG.SetActive(false);
        if (!touchLimitObject.activeInHierarchy) {
            touchLimitObject.SetActive(true);
        }

        btn_ClickObject.SetActive(true);
        touchBlockObject.SetActive(true);
        btn_Click.isEnabled = false;

        MoveToPosition_Routine = MoveToPosition(btn_ClickObject.transform.position, to, POINT_SELECT_MOVE_TWEEN_TIME);
        StartCoroutine(MoveToPosition_Routine);
    }

    /// <summary>
    /// Hides the pointer while GS.m.background fades its skill-effect backdrop over
    /// BG_FX_TWEEN_TIME; callers wait that long before pointing at the next squad.
    /// </summary>
    private void StartSkillBGFxTween() {
        btn_ClickObject.SetActive(false);
        GS.m.background.SkillFxBGAlpha(BG_FX_TWEEN_TIME);
    }

    /// <summary>
    /// Returns every previously lifted renderer to the "Unit" layer, then lifts each sprite of the
    /// chosen squad's units to "SkillFxUnit" and records them for the next call. Passing -1 or an
    /// index outside squadsObject only performs the restore.
    /// </summary>
    private void SetUnitSpriteLayer(int index) {
        if (spriteRenderer.Count > 0) {
            for (int i = 0; i < spriteRenderer.Count; ++i) {
                spriteRenderer[i].sortingLayerName = "Unit";
            }
            spriteRenderer.Clear();
        }

        if (index != -1 && squadsObject.Count > 0 && index < squadsObject.Count) {
            Unit[] units = squadsObject[index].GetUnitList();

            for (int i = 0; i < units.Length; ++i) {
                SpriteRenderer[] sprites = units[i].GetSpriteRenderers();
                for (int j = 0; j < sprites.Length; ++j) {
                    sprites[j].sortingLayerName = "SkillFxUnit";
                    spriteRenderer.Add(sprites[j]);
                }
            }
        }
    }

    /// <summary>
    /// Places the pointer directly on a squad without sliding, restarts its click animation, and
    /// enables it right away. It indexes squadsObject without a bounds check, so the index must be
    /// below its count.
    /// </summary>
    public void PointUnit(int index) {
        if (MoveToPosition_Routine != null) {
            StopCoroutine(MoveToPosition_Routine);
        }
        nowSquadLoopIndex = index;
        // Converts the squad's world position to the main camera's viewport, then to the UI
        // camera's world space, so the UI pointer lands over the unit; z is zeroed to keep it on
        // the UI plane.
        Vector3 point = GS.m.mainCamera.WorldToViewportPoint(squadsObject[index].transform.position);
        Vector3 pos = GS.m.uiCamera.ViewportToWorldPoint(point);
        pos.z = 0;
        btn_ClickObject.SetActive(true);
        btn_ClickObject.transform.position = pos;
        btn_Click_Anim.ResetToBeginning();
        btn_Click_Anim.Play();
        btn_Click.isEnabled = true;
    }

    /// <summary>
    /// Stops the current move, snaps the pointer back to its local origin and hides it. Steps that
    /// build hint positions from the pointer's transform call this first, so offsets start from the
    /// origin.
    /// </summary>
    private void StopMove_Loop() {
        if (MoveToPosition_Routine != null) {
            StopCoroutine(MoveToPosition_Routine);
        }
        btn_ClickObject.transform.localPosition = Vector3.zero;
        btn_ClickObject.SetActive(false);
    }

    /// <summary>
    /// Looping or squad hint: unlike StartMove, it leaves the touch blocker off and the button
    /// disabled. With isSquad, the move is a single pass that calls SetSquadLoop again when it
    /// ends; otherwise MoveToPosition repeats on its own until StopMove_Loop.
    /// </summary>
    private void StartMove_Loop(Vector3 from, Vector3 to, float loopTime, bool isSquad = false) {
        StopMove_Loop();

        Debug.LogError("from : " + from + " to : " + to);

        // Both ends are flattened to z = 0, since callers pass converted camera positions whose
        // depth would otherwise be carried into the lerp.
        from.z = 0;
        to.z = 0;
        sprite_blackBG.SetActive(false);
        if (!touchLimitObject.activeInHierarchy) {
            touchLimitObject.SetActive(true);
        }

        btn_ClickObject.SetActive(true);
        touchBlockObject.SetActive(false);
        btn_Click.isEnabled = false;
        bool _isLoop = true;
        if (isSquad) {
            _isLoop = false;
        }
        MoveToPosition_Routine = MoveToPosition(from, to, loopTime, isLoop: _isLoop, isSquad: isSquad);
        StartCoroutine(MoveToPosition_Routine);
    }

    /// <summary>
    /// 뼈다구에 툴팁 출력을 위한 애니메이션 클릭 이펙의 이동
    /// </summary>
    /// <param name="from">시작 위치.</param>
    /// <param name="to">마지막 위치</param>
    /// <param name="timeToMove">이동하는데 소요될 시간</param>
    private IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove, bool isLoop = false, bool isSquad = false) {
        // time is progress from 0 to 1 along the path, not seconds; timeToMove scales how fast it
        // grows.
        float time = 0;

        touchBackground.SetActive(false);

        btn_Click_Anim.ResetToBeginning();
        btn_Click_Anim.Pause();
        // For the three battle-start steps, the destination is lowered by 0.25 world units, so the
        // pointer rests a little below the battle button's position.
        if (state == eTUTORIAL_STATE.TOWERMISSION_BATTLE_START_CLICK
            || state == eTUTORIAL_STATE.MENU_STAGE_01_GAME_START
            || state == eTUTORIAL_STATE.MENU_STAGE_02_GAME_START) {
            to.y -= .25f;
        }

        // A looping hint starts transparent and fades in on each pass, while a one-shot move is
        // fully visible from the start.
        if (isLoop) {
            btn_Click_Sprite.alpha = 0;
        } else {
            btn_Click_Sprite.alpha = 1;
        }

        while (time < 1.0f) {
            // Unscaled time keeps the pointer moving while steps freeze the game with
            // Time.timeScale = 0. For example, with timeToMove 0.5 and 60 frames per second, time
            // grows by about 0.033 per frame and the slide takes about 30 frames.
            time += Time.unscaledDeltaTime / timeToMove;
            if (isLoop) {
                // Alpha is time times 1.2, so it reaches full at time ≈ 0.83. Without isSquad,
                // each pass restarts from the start point once time exceeds 0.95. Any value of 1
                // or more is reset too, so this loop never ends by itself and only StopCoroutine
                // ends it.
                btn_Click_Sprite.alpha = time * 1.2f;
                if (!isSquad && time > .95f) {
                    time = 0;
                    btn_Click_Sprite.alpha = 0;
                }
            }
            btn_ClickObject.transform.position = Vector3.Lerp(from, to, time);
            yield return new WaitForEndOfFrame();
        }

        // A one-shot squad pass chains into the next pass. A one-shot StartMove arrival plays the
        // click animation, shows the touch background and enables the button, which lets a tap
        // reach AfterClick.
        if (!isLoop) {
            if (isSquad) {
                SetSquadLoop(nowSquadLoopIndex);
            } else {
                btn_Click_Anim.Play();
                touchBackground.SetActive(true);
                btn_Click.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Starts the squad-to-lamp hint for a squad: a single pass from the squad to the lamp with the
    /// same index, which MoveToPosition restarts through this method at every arrival. Both
    /// squadsObject and tutorialLamp must have an entry at the index.
    /// </summary>
    public void SetSquadLoop(int index) {
        StopMove_Loop();

        Vector3 pointSquad = GS.m.mainCamera.WorldToViewportPoint(squadsObject[index].transform.position);
        Vector3 squadPos = GS.m.uiCamera.ViewportToWorldPoint(pointSquad);

        Vector3 pointLamp = GS.m.mainCamera.WorldToViewportPoint(GS.m.background.tutorialLamp[index].transform.position);
        Vector3 lampPos = GS.m.uiCamera.ViewportToWorldPoint(pointLamp);

        StartMove_Loop(squadPos, lampPos, SQUAD_SELECT_LOOP_TWEEN_TIME, true);
    }

    /// <summary>
    /// Registered on the pointer's press event during the squad steps, so pressing the pointer
    /// starts the squad-to-lamp hint for the squad last pointed at. It is removed again at
    /// INGAME_START.
    /// </summary>
    private void Btn_OnPress(GameObject go, bool isClick) {
        if (isClick) {
            SetSquadLoop(nowSquadLoopIndex);
        }
    }

    /// <summary>
    /// Shows one of the two arrow sprites and stops any arrow coroutine still held in
    /// ArrowTween_Routine. The mapping is crossed: isLeft true shows the right-hand sprite, false
    /// the left-hand one.
    /// </summary>
    private void TutorialArrowStart(bool isLeft) {
        arrow_isLeft = isLeft;
        if (ArrowTween_Routine != null) {
            StopCoroutine(ArrowTween_Routine);
        }

        sprite_TutorialArrow_L.SetActive(false);
        sprite_TutorialArrow_R.SetActive(false);

        if (isLeft) {
            sprite_TutorialArrow_R.SetActive(true);
        } else {
            sprite_TutorialArrow_L.SetActive(true);
        }
    }

    /// <summary>
    /// Main loop, one iteration per frame. Each case advances state when progress is past it, or
    /// runs its setup once while idleState is true. Reaching saved progress k from INIT takes k
    /// frames, since every skip is followed by the end-of-frame yield. Steps that yield inside
    /// their case hold the loop there until their wait ends.
    /// </summary>
    private IEnumerator StartTutorial() {
        idleState = true;
        isReady = false;
        while (!isReady) {
            switch (state) {
                case eTUTORIAL_STATE.INIT:
                    // Skip branch repeated in nearly every case: the step is already finished, so
                    // move on and mark the next step's setup as not yet run.
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        Debug.Log("Start Tutorial");

                        // INIT has no content of its own; it only saves FIRST_DIALOG as progress,
                        // so a fresh start becomes resumable from the first dialog.
                        StateReady();
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.FIRST_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        DialogStart(1001, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.ENTER_ID:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else {
                        if (idleState) {
                            idleState = false;
                            newIDObject.gameObject.SetActive(true);
                            input_IDInput.value = string.Empty;
                        }
                        // Called on every frame the step stays open. It does nothing until the
                        // SetUsername callback sets isNetUsernameReady, and on success it calls
                        // StateReady, which lets this step finish.
                        CheckID_NetData();
                    }
                    break;

                case eTUTORIAL_STATE.SECOND_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        touchBlockObject.SetActive(false);
                        // The chosen name is handed to the dialog manager's substitute fields
                        // before dialog 1002 starts, so they are already in place when it opens.
                        dialogManager.hasSubstitute = true;
                        dialogManager.subIndex = 1;
                        dialogManager.strSubsText = newUsername;
                        DialogStart(1002, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.START_DEMO_INGAME:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // The tutorial flag is raised before the scene change. Progress is then
                        // saved as INGAME_INIT and the coroutine is ended, because this object's
                        // scene is being left.
                        ZCV.m.isTutorial = true;
                        // 새 게임 시작: 패트롤 터치 중지
                        MSing.m.patrolUnit.StopPatrolTouch ();
                        MSing.DestroySingleton();
                        ZCV.m.LoadScene(ZCV.eSCENE.GAME);
                        StateReady();
                        isReady = true;
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_INIT:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);

                        UnityEngine.Debug.Log("Ingame INIT");
                        // Battle-scene setup: no squad is selectable yet, hero selection and the
                        // Go button are off, and lamps are cleared. Then the allied squads are
                        // gathered and the pointer's press handler is attached before dialog 1004.
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.MAX;
                        GS.m.gameLayer.touchControl.heroSelect = false;
                        GS.m.gameLayer.buttonGo.GetComponent<UIButton>().isEnabled = false;

                        GS.m.background.SetTutorialLamp(-1);
                        // Enemy squads are skipped with IamEnemy, so squadsObject indices count
                        // allied squads only, in child order.
                        Squad[] tempSquads = GS.m.gameManager.GetComponentsInChildren<Squad>();

                        for (var i = 0; i < tempSquads.Length; ++i) {
                            if (!tempSquads[i].IamEnemy()) {
                                squadsObject.Add(tempSquads[i]);
                            }
                        }

                        UIEventListener.Get(btn_Click.gameObject).onPress = Btn_OnPress;

                        DialogStart(1004, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_CHECKENEMY:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool cameraFinished = false;
                        TutorialArrowStart(false);
                        StopMove_Loop();
                        // StopMove_Loop first resets the pointer's local position to zero, so the
                        // two TransformPoint calls read the offsets (250, 0) and (150, 0) from the
                        // pointer's origin. The hint then slides from the first point to the
                        // second and repeats.
                        StartMove_Loop(btn_ClickObject.transform.TransformPoint(new Vector2(250, 0)), btn_ClickObject.transform.TransformPoint(new Vector2(150, 0)), 1.0f);

                        while (!cameraFinished) {
                            // Polls every frame until the main camera's local x exceeds 7.2; only
                            // then is the step saved as done.
                            if (GS.m.mainCamera.transform.localPosition.x > 7.2) {
                                cameraFinished = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_CHECKALLY:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool cameraFinished = false;
                        TutorialArrowStart(true);
                        StopMove_Loop();
                        StartMove_Loop(btn_ClickObject.transform.TransformPoint(new Vector2(-280, 0)), btn_ClickObject.transform.TransformPoint(new Vector2(-180, 0)), 1.0f);

                        while (!cameraFinished) {
                            if (GS.m.mainCamera.transform.localPosition.x < -7.5) {
                                cameraFinished = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        // After the camera passes -7.5 it is snapped to (-7.64, 0, -10), so every
                        // later step starts from the same view.
                        GS.m.mainCamera.transform.localPosition = new Vector3(-7.64f, 0, -10);

                        StopMove_Loop();
                        if (ArrowTween_Routine != null) {
                            StopCoroutine(ArrowTween_Routine);
                        }
                        sprite_TutorialArrow_L.gameObject.SetActive(false);
                        sprite_TutorialArrow_R.gameObject.SetActive(false);

                        // The camera collider object stays off through the squad steps and is
                        // turned back on at INGAME_START. The skill-effect backdrop turned on here
                        // is turned off at that step too.
                        GS.m.gameLayer.touchControl.mainCameraCollider.gameObject.SetActive(false);
                        GS.m.background.skillFxBG.gameObject.SetActive(true);

                        StateReady();
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_00_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1005, StateReady);
                        // The touch control's isDialog flag is raised while a dialog is open and
                        // cleared when the matching squad step starts.
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_00:

                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        // First squad step: guard squad, index 0. Unlike later squads it has no
                        // background fade, because the backdrop was just turned on in
                        // INGAME_CHECKALLY.
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.GUARD;
                        GS.m.gameLayer.touchControl.squadIndex = 0;
                        SetUnitSpriteLayer(0);

                        PointUnit(0);
                        GS.m.background.SetTutorialLamp(0);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_01_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1006, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.WARRIOR;
                        GS.m.gameLayer.touchControl.squadIndex = 1;
                        StartSkillBGFxTween();
                        // The pointer was hidden by StartSkillBGFxTween, so the wait keeps it
                        // hidden until the fade has run its full BG_FX_TWEEN_TIME. Then the squad
                        // is lifted above the backdrop, pointed at, and its lamp lit.
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(1);
                        PointUnit(1);

                        GS.m.background.SetTutorialLamp(1);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_02_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1007, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;

                    }
                    break;
                case eTUTORIAL_STATE.INGAME_02:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.CLERIC;
                        GS.m.gameLayer.touchControl.squadIndex = 2;
                        StartSkillBGFxTween();
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(2);
                        PointUnit(2);
                        GS.m.background.SetTutorialLamp(2);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_03_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1008, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_03:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.MAGE;
                        GS.m.gameLayer.touchControl.squadIndex = 3;
                        StartSkillBGFxTween();
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(3);

                        PointUnit(3);
                        GS.m.background.SetTutorialLamp(3);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_04_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1009, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_04:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.HUNTER;
                        GS.m.gameLayer.touchControl.squadIndex = 4;
                        StartSkillBGFxTween();
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(4);
                        PointUnit(4);
                        GS.m.background.SetTutorialLamp(4);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_05_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1010, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_05:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.ROGUE;
                        GS.m.gameLayer.touchControl.squadIndex = 5;
                        StartSkillBGFxTween();
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(5);
                        PointUnit(5);
                        GS.m.background.SetTutorialLamp(5);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_06_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1050, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_06:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        sprite_blackBG.SetActive(false);
                        GS.m.gameLayer.touchControl.isDialog = false;
                        // The seventh step reuses WARRIOR as the squad type but enables hero
                        // selection and uses index 6, so the touch control treats this squad
                        // through its hero path.
                        GS.m.gameLayer.touchControl.heroSelect = true;
                        GS.m.gameLayer.touchControl.tutorialSquad = eSQUADTYPE.WARRIOR;
                        GS.m.gameLayer.touchControl.squadIndex = 6;

                        StartSkillBGFxTween();
                        yield return new WaitForSeconds(BG_FX_TWEEN_TIME);
                        SetUnitSpriteLayer(6);

                        PointUnit(6);
                        GS.m.background.SetTutorialLamp(6);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_START_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StopMove_Loop();

                        DialogStart(1011, StateReady);
                        GS.m.gameLayer.touchControl.isDialog = true;
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_START:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StopMove_Loop();
                        // Removing the press handler ends the squad-loop hints. Lowering sprites,
                        // clearing lamps and hiding the backdrop undo the squad steps before the
                        // Go button is enabled and pointed at.
                        UIEventListener.Get(btn_Click.gameObject).onPress = null;
                        sprite_blackBG.SetActive(false);
                        GS.m.background.skillFxBG.gameObject.SetActive(false);

                        SetUnitSpriteLayer(-1);
                        GS.m.gameLayer.buttonGo.GetComponent<UIButton>().isEnabled = true;

                        GS.m.background.SetTutorialLamp(-1);

                        GS.m.gameLayer.touchControl.mainCameraCollider.gameObject.SetActive(true);

                        StartMove(GS.m.gameLayer.buttonGo.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_ACTIVESKILL_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        popup_Dialog.gameObject.SetActive(true);
                        // GetScript gets 1011 as written, with no offset, whereas DialogStart
                        // would request one lower.
                        lbl_Popup_dialog.text = dialogManager.GetScript(eWORLD.NORMAL, eSTAGETYPE.stage, 1011, ScriptParser.eSCRIPTLAYER.WORLDMAP);

                        bool _isCooltime = true;
                        while (_isCooltime) {
                            // Polls the first active-skill controller each frame and continues
                            // once it reports no cooldown, so its button is usable when the step
                            // points at it.
                            if (!GS.m.gameLayer.activeSkillManager.controllerObject[0].IsCooltime()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        popup_Dialog.gameObject.SetActive(false);
                        // WaitForSeconds counts scaled time. With Time.timeScale at 1.2, set by
                        // the last StateReady, one second here is about 0.83 s of real time.
                        yield return new WaitForSeconds(1f);

                        DialogStart(1013, StateReady);
                        // enemyGod is raised while the dialog plays and cleared by the next step.
                        // The touch limit is dropped so the dialog can be tapped.
                        ZCV.m.enemyGod = true;
                        touchLimitObject.SetActive(false);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_ACTIVESKILL_00:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.enemyGod = false;
                        // The game is frozen while the pointer slides to the first skill button.
                        // MoveToPosition uses unscaled time, so the hint still moves, and
                        // AfterClick's StateReady restores 1.2.
                        Time.timeScale = 0f;
                        StartMove(GS.m.gameLayer.activeSkillManager.controllerObject[0].transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_ACTIVESKILL_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;

                        bool _isCooltime = true;
                        while (_isCooltime) {
                            // Like the first skill step, but it waits for controller 1's cooldown
                            // before freezing; steps 02 and 03 do the same for controllers 2 and
                            // 3.
                            if (!GS.m.gameLayer.activeSkillManager.controllerObject[1].IsCooltime()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        Time.timeScale = 0f;

                        StartMove(GS.m.gameLayer.activeSkillManager.controllerObject[1].transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_ACTIVESKILL_02:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool _isCooltime = true;
                        while (_isCooltime) {
                            if (!GS.m.gameLayer.activeSkillManager.controllerObject[2].IsCooltime()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        Time.timeScale = 0f;

                        StartMove(GS.m.gameLayer.activeSkillManager.controllerObject[2].transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_ACTIVESKILL_03:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool _isCooltime = true;
                        while (_isCooltime) {
                            if (!GS.m.gameLayer.activeSkillManager.controllerObject[3].IsCooltime()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        Time.timeScale = 0f;

                        StartMove(GS.m.gameLayer.activeSkillManager.controllerObject[3].transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_HEROSKILL_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool _isCooltime = true;
                        while (_isCooltime) {
                            if (!GS.m.gameLayer.heroActiveSkillController.skillButtons[0].IsCoolTiming()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        // Four seconds of scaled time, about 3.3 s real at scale 1.2, pass after
                        // the first hero skill is off cooldown and before its dialog.
                        yield return new WaitForSeconds(4f);

                        DialogStart(1014, StateReady);
                        ZCV.m.enemyGod = true;
                        touchLimitObject.SetActive(false);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_HEROSKILL_00:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;
                        touchLimitObject.SetActive(true);
                        ZCV.m.enemyGod = false;
                        // The scale must be nonzero during the wait, because WaitForSeconds counts
                        // scaled time and would never finish at 0. The game then runs one second
                        // before freezing for the pointer.
                        Time.timeScale = 1.2f;
                        yield return new WaitForSeconds(1f);
                        Time.timeScale = 0;

                        StartMove(GS.m.gameLayer.heroActiveSkillController.skillButtons[0].spriteIcon.transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_HEROSKILL_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;
                        bool _isCooltime = true;
                        while (_isCooltime) {
                            if (!GS.m.gameLayer.heroActiveSkillController.skillButtons[1].IsCoolTiming()) {
                                _isCooltime = false;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        yield return new WaitForSeconds(3f);

                        Time.timeScale = 0;

                        StartMove(GS.m.gameLayer.heroActiveSkillController.skillButtons[1].spriteIcon.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.INGAME_COMMANDER_SKILL_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;
                        yield return new WaitForSeconds(2f);

                        DialogStart(1015, StateReady);
                        ZCV.m.enemyGod = true;
                        touchLimitObject.SetActive(false);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_COMMANDER_SKILL_00:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;
                        touchLimitObject.SetActive(true);
                        ZCV.m.enemyGod = false;
                        Time.timeScale = 1.2f;
                        yield return new WaitForSeconds(1f);
                        Time.timeScale = 0f;
                        // The first commander step points at btnSkillList[1], and AfterClick uses
                        // HEAL for it. The second points at btnSkillList[0] and uses SMITE.
                        StartMove(GS.m.gameLayer.commanderSkill.btnSkillList[1].transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.INGAME_COMMANDER_SKILL_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {

                        idleState = false;
                        // Time.timeScale is 1.2 here, restored by the previous step's AfterClick,
                        // so this one-second wait runs before the game is frozen again.
                        yield return new WaitForSeconds(1f);
                        Time.timeScale = 0;
                        StartMove(GS.m.gameLayer.commanderSkill.btnSkillList[0].transform.position);
                    }
                    break;

                //====================================================
                case eTUTORIAL_STATE.INGAME_TUTORIAL_END_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        DialogStart(1016, StateReady);
                        touchLimitObject.SetActive(false);
                    }
                    break;

                case eTUTORIAL_STATE.INGAME_TUTORIAL_END:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        touchLimitObject.SetActive(true);

                        bool layerReady = false;
                        Time.timeScale = 1.2f;
                        // Waits until the battle result popup's event button is active in the
                        // hierarchy before pointing at it, with the game running at 1.2.
                        while (!layerReady) {
                            if (GS.m.popup_battleResult.btn_Event.activeInHierarchy) {
                                layerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(GS.m.popup_battleResult.btn_Event.transform.position);
                    }
                    break;
                //====================================================
                //메인스토리 버튼 클릭
                case eTUTORIAL_STATE.MENU_STAGE_01_EXCEPTION:

                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        // MENU_STAGE_01_EXCEPTION is chosen by CheckTutorialState when the main
                        // layer is on top. It points at the main start button; AfterClick presses
                        // it and saves MENU_STAGE_01.
                        StartMove(MSing.m.layerController.mainLayer.btn_Start.position);
                    }
                    break;
                case eTUTORIAL_STATE.MENU_STAGE_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // Clears the tutorial and enemyGod flags and frees the screen for dialog
                        // 1017, which ends the step with StateReady.
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1017, StateReady);
                        UnityEngine.Debug.Log("eTUTORIAL_STATE.MENU_STAGE_01 Start");
                    }
                    break;

                case eTUTORIAL_STATE.MENU_STAGE_01_SELECT:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool stageButtonReady = false;
                        while (!stageButtonReady) {
                            // Waits for the stage map layer to exist and report ready, with its
                            // first stage button present, before pointing at that button.
                            if (MSing.m.stageMapLayer != null && MSing.m.stageMapLayer.isReady && MSing.m.stageMapLayer.btnStages[0].gameObject != null) {
                                stageButtonReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(MSing.m.stageMapLayer.btnStages[0].transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.MENU_STAGE_01_GAME_START:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool squadControllerReady = false;
                        while (!squadControllerReady) {
                            // Both the squad controller and the battle-ready layer must exist, and
                            // the controller must report ready, before the pointer goes to the
                            // battle button.
                            if (MSing.m.mySquadContoller != null && MSing.m.battleReadyLayer != null && MSing.m.mySquadContoller.isReady && MSing.m.battleReadyLayer.btn_Battle.transform != null) {
                                squadControllerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(MSing.m.battleReadyLayer.btn_Battle.transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool layerReady = false;
                        while (!layerReady) {
                            // In the battle scene, waits for the result popup and its first
                            // right-side button, which AfterClick then presses.
                            if (GS.m.popup_battleResult != null && GS.m.popup_battleResult.rightBtn[0].transform != null) {
                                layerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        StartMove(GS.m.popup_battleResult.rightBtn[0].transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.MENU_STAGE_02_EXCEPTION:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.mainLayer.btn_Start.position);
                    }
                    break;
                case eTUTORIAL_STATE.MENU_STAGE_02:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1018, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.MENU_STAGE_02_SELECT:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool stageButtonReady = false;
                        while (!stageButtonReady) {
                            // Same wait as the first stage, but the second stage button
                            // (btnStages[1]) is the target.
                            if (MSing.m.stageMapLayer != null && MSing.m.stageMapLayer.isReady && MSing.m.stageMapLayer.btnStages[1].transform != null) {
                                stageButtonReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        StartMove(MSing.m.stageMapLayer.btnStages[1].transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.MENU_STAGE_02_GAME_START:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool squadControllerReady = false;
                        while (!squadControllerReady) {
                            if (MSing.m.mySquadContoller != null && MSing.m.battleReadyLayer != null && MSing.m.mySquadContoller.isReady && MSing.m.battleReadyLayer.btn_Battle.transform != null) {
                                squadControllerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(MSing.m.battleReadyLayer.btn_Battle.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool layerReady = false;
                        while (!layerReady) {
                            if (GS.m.popup_battleResult != null && GS.m.popup_battleResult.rightBtn[0].transform != null) {
                                layerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        StartMove(GS.m.popup_battleResult.rightBtn[0].transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.GO_BATTLE_CAMP_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1019, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.GO_BATTLE_CAMP:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool buttonReady = false;
                        // Waits while the back button's GameObject reads null, then one more
                        // second of scaled time before pointing at it.
                        while (MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject == null) {
                            yield return new WaitForEndOfFrame();
                        }

                        yield return new WaitForSeconds(1f);

                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.GIFT_REWARD_BEFORE_DIALOG:
                    // The gift-reward steps are stepped over in memory without checking or saving
                    // progress. Even with stateReady at GIFT_REWARD_BEFORE_DIALOG, the walk
                    // reaches GIFT_REWARD_BACK_BATTLE_CAMP and runs that step.
                    state++;
                    idleState = true;
                    break;

                case eTUTORIAL_STATE.GIFT_REWARD_CLICK_INBOX:
                    state++;
                    idleState = true;
                    break;


                case eTUTORIAL_STATE.GIFT_REWARD_COLLECT_BEFORE_DIALOG:
                    state++;
                    idleState = true;
                    break;

                case eTUTORIAL_STATE.GIFT_REWARD_COLLECT:
                    state++;
                    idleState = true;
                    break;

                case eTUTORIAL_STATE.GIFT_REWARD_BACK_BATTLE_CAMP_BEFORE_DIALOG:
                    state++;
                    idleState = true;
                    break;

                case eTUTORIAL_STATE.GIFT_REWARD_BACK_BATTLE_CAMP:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState)
                    {
                        idleState = false;
                        // The back button is pointed at directly, without the wait used in
                        // GO_BATTLE_CAMP.
                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.TUTORIAL_01_END:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // Ends the coroutine after this frame and saves TUTORIAL_02_START, so part
                        // two starts only through a later CheckTutorialState call.
                        isReady = true;
                        StateReady();
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.TUTORIAL_02_START:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        Debug.LogError("eTUTORIAL_STATE.TUTORIAL_02_START:");
                        // TUTORIAL_02_START only saves the next step, so a resumed part two begins
                        // at the battle-camp dialog.
                        StateReady();
                    }
                    break;

                case eTUTORIAL_STATE.GO_BATTLE_CAMP_2_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1024, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.GO_BATTLE_CAMP_2:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.SQUADMANAGE_CLICK_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1025, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.SQUADMANAGE_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        bool buttonReady = false;
                        while (MSing.m.layerController.hudLayer.btn_Squad_Transform.gameObject == null
                            && !MSing.m.layerController.hudLayer.btn_Squad_Transform.gameObject.activeInHierarchy) {
                            yield return new WaitForEndOfFrame();
                        }

                        yield return new WaitForSeconds(1f);

                        StartMove(MSing.m.layerController.hudLayer.btn_Squad_Transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_SQUADSELECT_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1026, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_SQUADSELECT:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // The squad list must report ready before GetTutorialItem is asked for the
                        // non-passive item. If there is none, the coroutine ends without saving,
                        // so this step runs again next time.
                        while (!MSing.m.myManageSquadController.isReady) {
                            yield return new WaitForEndOfFrame();
                        }
                        if (MSing.m.myManageSquadController.GetTutorialItem(false) != null) {
                            StartMove(MSing.m.myManageSquadController.GetTutorialItem(isPassive: false).transform.position);
                        } else {
                            isReady = true;
                        }
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_OPEN_DETAIL:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // Points at the unit info popup's next-class button. AfterClick presses it
                        // through the popup's own OnButtonClick.
                        StartMove(MSing.m.myManageSquadController.popup_Manage_Unit_Info.btn_NextClass.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_OPEN_INVENTORY_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1027, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_OPEN_INVENTORY:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        // Waits for the upgrade selection popup. A missing tutorial item ends the
                        // coroutine without saving, leaving progress at this step.
                        while (!MSing.m.inventoryLayer.popup_UpgradeSelection.isReady) {
                            yield return new WaitForEndOfFrame();
                        }
                        if (MSing.m.inventoryLayer.popup_UpgradeSelection.tutorialItem != null) {
                            StartMove(MSing.m.inventoryLayer.popup_UpgradeSelection.tutorialItem.transform.position);
                        } else {
                            Debug.LogError("tutorialItem Exception. Exit Tutorial");
                            isReady = true;
                        }
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_SQUAD_UPGRADE:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.inventoryLayer.popup_InventoryUpgrade.menuButton.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_SQUAD_UPGRADE_FINISHED_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        // Waits until the upgrade-finished popup exists and is active, then one
                        // more scaled second, before dialog 1029 explains it.
                        while (MSing.m.inventoryLayer.popup_UpgradeFinished == null || !MSing.m.inventoryLayer.popup_UpgradeFinished.gameObject.activeInHierarchy) {
                            yield return new WaitForEndOfFrame();
                        }

                        yield return new WaitForSeconds(1f);

                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1029, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_SQUAD_UPGRADE_FINISHED:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.inventoryLayer.popup_UpgradeFinished.btn_OK.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_END_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1031, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.SQUADMANAGE_END:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;
                //====================================================
                case eTUTORIAL_STATE.PASSIVEUPGRADE_CLICK_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1033, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.PASSIVEUPGRADE_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.hudLayer.btn_Passive_Transform.position);
                    }
                    break;
                case eTUTORIAL_STATE.PASSIVEUPGRADE_LEVELUP_BUTTON_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1034, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.PASSIVEUPGRADE_LEVELUP_BUTTON:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        // Two waits: first for the passive level-up layer to exist, then for its
                        // hero scroll to report ready, before pointing at the level-up button.
                        while (MSing.m.layerController.passiveLevelUpLayer == null) {
                            yield return new WaitForEndOfFrame();
                        }
                        while (!MSing.m.layerController.passiveLevelUpLayer.myHeroScroll.isReady) {
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(MSing.m.layerController.passiveLevelUpLayer.button_Levelup.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD_TAB_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1036, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD_TAB:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.passiveLevelUpLayer.button_Squad.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        // The squad controller must be ready before dialog 1037 starts, because
                        // the next step immediately asks it for the passive tutorial item.
                        while (!MSing.m.myManageSquadController.isReady) {
                            yield return new WaitForEndOfFrame();
                        }
                        touchLimitObject.SetActive(false);
                        DialogStart(1037, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        while (!MSing.m.myManageSquadController.isReady) {
                            yield return new WaitForEndOfFrame();
                        }
                        // The pointer is placed only when a passive tutorial item exists. Without
                        // it this step starts no hint and does not save.
                        if (MSing.m.myManageSquadController.GetTutorialItem(true) != null) {
                            StartMove(MSing.m.myManageSquadController.GetTutorialItem(isPassive: true).transform.position);
                        }
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_SQUAD_LEVELUP:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.passiveLevelUpLayer.button_Levelup.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.PASSIVEUPGRADE_END_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1038, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.PASSIVEUPGRADE_END:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;

                //안씀
                case eTUTORIAL_STATE.PVP_OPEN_BEFORE_DIALOG:
                    state++;
                    idleState = true;
                    break;
                case eTUTORIAL_STATE.PVP_OPEN:
                    state++;
                    idleState = true;
                    break;
                case eTUTORIAL_STATE.PVP_END:
                    state++;
                    idleState = true;
                    break;

                //====================================================
                //서약탑
                case eTUTORIAL_STATE.TOWERMISSION_START_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        // If the main layer is on top, the pointer goes to its start button;
                        // otherwise the player is already past the main screen, so the step saves
                        // and moves on at once.
                        if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MAIN) {
                            StartMove(MSing.m.layerController.mainLayer.btn_Start.position);
                        } else {
                            StateReady();
                        }
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_TOWER_CLICK_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1042, StateReady);

                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_TOWER_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool worldmapLayerReady = false;
                        while (!worldmapLayerReady) {
                            // Waits for the world map layer to exist and report ready before
                            // pointing at its tower sprite.
                            if (MSing.m.layerController.worldmapLayer != null && MSing.m.layerController.worldmapLayer.isReady) {
                                worldmapLayerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }

                        StartMove(MSing.m.layerController.worldmapLayer.towerSprite.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.TOWERMISSION_INVADE_CLICK_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;

                        bool towerLayerReady = false;

                        touchLimitObject.SetActive(true);
                        if (!towerLayerReady) {
                            if (MSing.m.layerController.towerLayer != null && MSing.m.layerController.towerLayer.isReady) {
                                towerLayerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        touchLimitObject.SetActive(false);

                        DialogStart(1043, StateReady);
                    }
                    break;

                case eTUTORIAL_STATE.TOWERMISSION_INVADE_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        StartMove(MSing.m.layerController.towerLayer.btn_Invade.transform.position);
                    }
                    break;

                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_00_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        bool towerControllerReady = false;
                        if (!towerControllerReady) {
                            if (MSing.m.myTowerPrisonerController != null && MSing.m.myTowerPrisonerController.isReady) {
                                towerControllerReady = true;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        yield return new WaitForSeconds(1f);

                        touchLimitObject.SetActive(false);
                        DialogStart(1047, StateReady);
                    }
                    break;


                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_00:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // Each enemy-selection step handles one list slot: slot n is pointed at
                        // only when the list holds more than n items. Otherwise the step saves and
                        // is skipped. For example, with three items, SELECT_ENEMY_03 and _04 save
                        // immediately.
                        if (0 < MSing.m.myTowerPrisonerController.itemList.Count) {

                            bool itemlistReady = false;
                            while (!itemlistReady) {
                                // Waits a frame at a time while both the item's GameObject and its
                                // cached transform read null, then targets thisTransform.
                                if (MSing.m.myTowerPrisonerController.itemList[0].gameObject == null && MSing.m.myTowerPrisonerController.itemList[0].thisTransform == null) {
                                    yield return null;
                                } else {
                                    itemlistReady = true;
                                }
                            }
                            StartMove(MSing.m.myTowerPrisonerController.itemList[0].thisTransform.position);
                        } else
                            StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_01:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        if (1 < MSing.m.myTowerPrisonerController.itemList.Count) {

                            bool itemlistReady = false;
                            while (!itemlistReady) {
                                if (MSing.m.myTowerPrisonerController.itemList[1].gameObject == null && MSing.m.myTowerPrisonerController.itemList[1].thisTransform == null) {
                                    yield return null;
                                } else {
                                    itemlistReady = true;
                                }
                            }
                            StartMove(MSing.m.myTowerPrisonerController.itemList[1].thisTransform.position);
                        } else
                            StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_02:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        if (2 < MSing.m.myTowerPrisonerController.itemList.Count) {

                            bool itemlistReady = false;
                            while (!itemlistReady) {
                                if (MSing.m.myTowerPrisonerController.itemList[2].gameObject == null && MSing.m.myTowerPrisonerController.itemList[2].thisTransform == null) {
                                    yield return null;
                                } else {
                                    itemlistReady = true;
                                }
                            }
                            StartMove(MSing.m.myTowerPrisonerController.itemList[2].thisTransform.position);
                        } else
                            StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_03:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        if (3 < MSing.m.myTowerPrisonerController.itemList.Count) {

                            bool itemlistReady = false;
                            while (!itemlistReady) {
                                if (MSing.m.myTowerPrisonerController.itemList[3].gameObject == null && MSing.m.myTowerPrisonerController.itemList[3].thisTransform == null) {
                                    yield return null;
                                } else {
                                    itemlistReady = true;
                                }
                            }
                            StartMove(MSing.m.myTowerPrisonerController.itemList[3].thisTransform.position);
                        } else
                            StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_04:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        if (4 < MSing.m.myTowerPrisonerController.itemList.Count) {

                            bool itemlistReady = false;
                            while (!itemlistReady) {
                                if (MSing.m.myTowerPrisonerController.itemList[4].gameObject == null && MSing.m.myTowerPrisonerController.itemList[4].thisTransform == null) {
                                    yield return null;
                                } else {
                                    itemlistReady = true;
                                }
                            }
                            StartMove(MSing.m.myTowerPrisonerController.itemList[4].thisTransform.position);
                        } else
                            StateReady();
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_BATTLE_START_CLICK:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        // Points at the battle button; MoveToPosition lowers the end point by 0.25
                        // for this step. AfterClick presses the button only when at least one
                        // prisoner item exists.
                        StartMove(MSing.m.battleReadyLayer.btn_Battle.transform.position);
                    }
                    break;

                //예외처리 인게임 튜토리얼
                case eTUTORIAL_STATE.TOWER_INGAME_00:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        popup_Dialog.gameObject.SetActive(true);
                        // The tower's in-game note is shown in the plain popup for five scaled
                        // seconds, about 4.2 s real at scale 1.2. Then the step saves and the
                        // coroutine ends.
                        lbl_Popup_dialog.text = dialogManager.GetScript(eWORLD.NORMAL, eSTAGETYPE.stage, 1047, ScriptParser.eSCRIPTLAYER.WORLDMAP);
                        yield return new WaitForSeconds(5f);

                        popup_Dialog.gameObject.SetActive(false);
                        StateReady();
                        isReady = true;
                    }
                    break;

                case eTUTORIAL_STATE.TOWERMISSION_BUFF:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        // Points at the tower layer's current meter. AfterClick clears the
                        // tutorial flag and saves progress.
                        StartMove(MSing.m.layerController.towerLayer.currentMeter.position);
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_END_BEFORE_DIALOG:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;

                        ZCV.m.isTutorial = false;
                        ZCV.m.enemyGod = false;
                        touchLimitObject.SetActive(false);
                        DialogStart(1049, StateReady);
                    }
                    break;
                case eTUTORIAL_STATE.TOWERMISSION_END:
                    if (stateReady > (int)state) {
                        state++;
                        idleState = true;
                    } else if (idleState) {
                        idleState = false;
                        sprite_blackBG.SetActive(false);
                        StartMove(MSing.m.layerController.goldRubyRunLayer.btnBack.transform.position);
                    }
                    break;

                // Any state without a case, including TOWERMISSION_CLOSE, TOWER_INGAME_01 to 04
                // and MAX, ends the coroutine without saving.
                default:
                    isReady = true;
                    break;
            }
            yield return new WaitForEndOfFrame();
        }
        // Whichever path ended the loop, the touch limit is released so the screen is usable
        // again.
        touchLimitObject.SetActive(false);
        Debug.Log("End Tutorial");
    }

    /// <summary>
    /// Runs when the pointer button is tapped. It hides and disables the pointer first, so a second
    /// tap cannot repeat the action. Then it performs, on the player's behalf, the UI action the
    /// current step points at, usually followed by StateReady, which the coroutine sees on its next
    /// frame.
    /// </summary>
    private void AfterClick() {
        btn_Click.isEnabled = false;
        btn_ClickObject.SetActive(false);
        switch (state) {
            //인게임-------------------------------------------------------------------
            case eTUTORIAL_STATE.INGAME_START:
                // The Go button is pressed through the game layer's own handler, as a real click
                // would, and StateReady also restores Time.timeScale from any freeze.
                GS.m.gameLayer.OnButtonClick(GS.m.gameLayer.buttonGo);
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_ACTIVESKILL_00:
                GS.m.gameLayer.activeSkillManager.controllerObject[0].OnClick();
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_ACTIVESKILL_01:
                GS.m.gameLayer.activeSkillManager.controllerObject[1].OnClick();
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_ACTIVESKILL_02:
                GS.m.gameLayer.activeSkillManager.controllerObject[2].OnClick();
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_ACTIVESKILL_03:
                GS.m.gameLayer.activeSkillManager.controllerObject[3].OnClick();
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_HEROSKILL_00:
                GS.m.gameLayer.heroActiveSkillController.skillButtons[0].OnButtonClick(null);
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_HEROSKILL_01:
                GS.m.gameLayer.heroActiveSkillController.skillButtons[1].OnButtonClick(null);
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_COMMANDER_SKILL_00:
                // The commander skill is triggered directly with HEAL, and the scale is set back
                // to 1.2 right away; StateReady then sets it again.
                GS.m.gameLayer.commanderSkill.CommanderSkillUse(eCOMMANDER_SKILL.HEAL);
                Time.timeScale = 1.2f;
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_COMMANDER_SKILL_01:
                GS.m.gameLayer.commanderSkill.CommanderSkillUse(eCOMMANDER_SKILL.SMITE);
                Time.timeScale = 1.2f;
                // The second commander skill also calls WinGame, so the battle ends and the result
                // popup appears for INGAME_TUTORIAL_END.
                GS.m.gameManager.WinGame();
                StateReady();
                break;
            case eTUTORIAL_STATE.INGAME_TUTORIAL_END:
                // Ends the coroutine and presses the result popup's event button without calling
                // StateReady, so saved progress stays at INGAME_TUTORIAL_END's value.
                isReady = true;
                StopMove_Loop();
                GS.m.popup_battleResult.OnButtonClick(GS.m.popup_battleResult.btn_Event);
                break;
            //메뉴화면-----------------------------------------------------------------
            //메인스토리 버튼 클릭
            case eTUTORIAL_STATE.MENU_STAGE_01_EXCEPTION:
                MSing.m.layerController.mainLayer.OnButtonClick(MSing.m.layerController.mainLayer.btn_Start.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.MENU_STAGE_01_SELECT:
                ZCV.m.isTutorial = false;
                MSing.m.stageMapLayer.OnButtonClick(MSing.m.stageMapLayer.btnStages[0].gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.MENU_STAGE_01_GAME_START:
                isReady = true;
                // The coroutine is stopped before the battle button is pressed, so no further step
                // runs in this scene. Progress is still saved as the next step for the battle
                // scene.
                StopTutorial();
                MSing.m.battleReadyLayer.OnButtonClick(MSing.m.battleReadyLayer.btn_Battle.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP:
                isReady = true;
                // Ends the walk, then presses the result popup's first right-side button and saves
                // the next step.
                GS.m.popup_battleResult.OnButtonClick(GS.m.popup_battleResult.rightBtn[0].gameObject);
                StateReady();
                break;
            //====================================================
            case eTUTORIAL_STATE.MENU_STAGE_02_EXCEPTION:
                MSing.m.layerController.mainLayer.OnButtonClick(MSing.m.layerController.mainLayer.btn_Start.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.MENU_STAGE_02_SELECT:
                ZCV.m.isTutorial = false;
                MSing.m.stageMapLayer.OnButtonClick(MSing.m.stageMapLayer.btnStages[1].gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.MENU_STAGE_02_GAME_START:
                isReady = true;
                StopTutorial();
                MSing.m.battleReadyLayer.OnButtonClick(MSing.m.battleReadyLayer.btn_Battle.gameObject);
                StateReady();
                break;

            case eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP:
                isReady = true;
                GS.m.popup_battleResult.OnButtonClick(GS.m.popup_battleResult.rightBtn[0].gameObject);
                StateReady();
                break;

            case eTUTORIAL_STATE.GO_BATTLE_CAMP:
                MSing.m.layerController.goldRubyRunLayer.OnButtonClick(MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject);
                StateReady();
                break;
            //====================================================
            case eTUTORIAL_STATE.GO_BATTLE_CAMP_2:
                MSing.m.layerController.goldRubyRunLayer.OnButtonClick(MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject);
                StateReady();
                break;

            //====================================================
            case eTUTORIAL_STATE.SQUADMANAGE_CLICK:
                MSing.m.popupManager.SetLoadingEnable(true);
                // Shows the loading indicator, then pushes the squad management layer directly
                // above the current top layer instead of clicking the HUD button.
                MSing.m.layerController.PushLayer(eLAYER.MANAGE_MY_SQUAD, MSing.m.layerController.GetTopLayer(), false, false);
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_SQUADSELECT:
                // Opens the unit info popup for the non-passive tutorial item's first unit and
                // records that squad as the clicked one, as a real selection would.
                // GetTutorialItem must still return non-null, as checked in the step.
                MSing.m.myManageSquadController.Popup_Unit_Info(MSing.m.myManageSquadController.GetTutorialItem(isPassive: false).mySquadInfo, MSing.m.myManageSquadController.GetTutorialItem(isPassive: false).mySquadItemUnit[0]);
                MSing.m.clickSquadInfo = MSing.m.myManageSquadController.GetTutorialItem(isPassive: false).mySquadInfo;
                MSing.m.clickSquadItem = MSing.m.myManageSquadController.GetTutorialItem(isPassive: false);
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_OPEN_DETAIL:
                MSing.m.myManageSquadController.popup_Manage_Unit_Info.OnButtonClick(MSing.m.myManageSquadController.popup_Manage_Unit_Info.btn_NextClass.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_OPEN_INVENTORY:
                MSing.m.inventoryLayer.popup_UpgradeSelection.tutorialItem.OnClick();
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_SQUAD_UPGRADE:
                MSing.m.inventoryLayer.popup_InventoryUpgrade.OnButtonClick(MSing.m.inventoryLayer.popup_InventoryUpgrade.menuButton.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_SQUAD_UPGRADE_FINISHED:
                MSing.m.inventoryLayer.popup_UpgradeFinished.OnButtonClick(MSing.m.inventoryLayer.popup_UpgradeFinished.btn_OK.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.SQUADMANAGE_END:
                MSing.m.layerController.goldRubyRunLayer.OnButtonClick(MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject);
                StateReady();
                break;
            //====================================================
            case eTUTORIAL_STATE.PASSIVEUPGRADE_CLICK:
                MSing.m.layerController.hudLayer.OnButtonClick(MSing.m.layerController.hudLayer.btn_Passive_Transform.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.PASSIVEUPGRADE_LEVELUP_BUTTON:
                MSing.m.layerController.passiveLevelUpLayer.OnButtonClick(MSing.m.layerController.passiveLevelUpLayer.button_Levelup.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD_TAB:
                MSing.m.layerController.passiveLevelUpLayer.OnButtonClick(MSing.m.layerController.passiveLevelUpLayer.button_Squad.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.PASSIVEUPGRADE_SELECT_SQUAD:
                MSing.m.myManageSquadController.OnButtonClick_Item(MSing.m.myManageSquadController.GetTutorialItem(isPassive: true).gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.PASSIVEUPGRADE_SQUAD_LEVELUP:
                MSing.m.layerController.passiveLevelUpLayer.OnButtonClick(MSing.m.layerController.passiveLevelUpLayer.button_Levelup.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.PASSIVEUPGRADE_END:
                Debug.LogError("TUTORIAL 2 END");
                MSing.m.layerController.goldRubyRunLayer.OnButtonClick(MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject);
                StateReady();

                // The last step of part two saves progress and also ends the coroutine.
                isReady = true;
                break;
            //====================================================
            case eTUTORIAL_STATE.TOWERMISSION_START_CLICK:
                MSing.m.layerController.mainLayer.OnButtonClick(MSing.m.layerController.mainLayer.btn_Start.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_TOWER_CLICK:
                MSing.m.layerController.worldmapLayer.OnButtonClick(MSing.m.layerController.worldmapLayer.towerSprite.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_INVADE_CLICK:
                MSing.m.layerController.towerLayer.OnButtonClick(MSing.m.layerController.towerLayer.btn_Invade.gameObject);
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_00:
                // The count check matches the one in the step. When the slot is missing, no click
                // is made but progress still advances.
                if (MSing.m.myTowerPrisonerController.itemList.Count > 0) {
                    MSing.m.myTowerPrisonerController.OnButtonClick_Item(MSing.m.myTowerPrisonerController.itemList[0].gameObject);
                }
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_01:

                if (MSing.m.myTowerPrisonerController.itemList.Count > 1) {
                    MSing.m.myTowerPrisonerController.OnButtonClick_Item(MSing.m.myTowerPrisonerController.itemList[1].gameObject);
                }
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_02:
                if (MSing.m.myTowerPrisonerController.itemList.Count > 2) {
                    MSing.m.myTowerPrisonerController.OnButtonClick_Item(MSing.m.myTowerPrisonerController.itemList[2].gameObject);
                }
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_03:
                if (MSing.m.myTowerPrisonerController.itemList.Count > 3) {
                    MSing.m.myTowerPrisonerController.OnButtonClick_Item(MSing.m.myTowerPrisonerController.itemList[3].gameObject);
                }
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_SELECT_ENEMY_04:
                if (MSing.m.myTowerPrisonerController.itemList.Count > 4) {
                    MSing.m.myTowerPrisonerController.OnButtonClick_Item(MSing.m.myTowerPrisonerController.itemList[4].gameObject);
                }
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_BATTLE_START_CLICK:
                // The battle button is pressed only when at least one prisoner item exists;
                // progress advances either way.
                if (MSing.m.myTowerPrisonerController.itemList.Count != 0) {
                    MSing.m.battleReadyLayer.OnButtonClick(MSing.m.battleReadyLayer.btn_Battle.gameObject);
                }
                StateReady();
                break;
            //====================================================
            case eTUTORIAL_STATE.TOWERMISSION_BUFF:
                ZCV.m.isTutorial = false;
                StateReady();
                break;
            case eTUTORIAL_STATE.TOWERMISSION_END:
                MSing.m.layerController.goldRubyRunLayer.OnButtonClick(MSing.m.layerController.goldRubyRunLayer.btnBack.gameObject);
                StateReady();
                break;
            // Any other state, for example a squad step whose pointer was tapped, logs an error
            // and still saves the next step.
            default:
                UnityEngine.Debug.LogError("None");
                StateReady();
                break;
        }
    }

    #endregion

    #region Check ID

    /// <summary>
    /// First check on the typed name: null, empty or containing a space shows a toast and keeps the
    /// input panel. Otherwise it swaps to the confirmation panel showing the name. Length and
    /// censor checks wait for the OK button.
    /// </summary>
    private void CheckID(string username) {
        if (string.IsNullOrEmpty(username) || username.Contains(" ")) {
            MSing.m.popup_Toast.SetToast(Localization.Get("NO_SPACE"));
            return;
        }
        newIDObject.SetActive(false);
        checkIDObject.SetActive(true);
        lbl_CheckID_Title.text = Localization.Get("IDCHECK");
        lbl_CheckID_DESC.text = username;
    }

    /// <summary>
    /// Runs each frame during ENTER_ID and acts only after the SetUsername callback has flagged a
    /// result. Success stores the name, updates the commander label when a layer controller exists,
    /// and saves progress. Any other code reopens the input and shows the toast for that code.
    /// </summary>
    private void CheckID_NetData() {
        if (isNetUsernameReady) {
            if (usernameNetCode == eNETCODE.SUCCESS) {
                ZCV.m.myUserInfo.SetUsername(newUsername);
                if (MSing.m.layerController != null) {
                    MSing.m.layerController.goldRubyRunLayer.lblCommanderName.text = ZCV.m.myUserInfo.GetUsername();
                }
                StateReady();
            } else {
                newIDObject.SetActive(true);
                if (usernameNetCode == eNETCODE.DATA_EXIST) {
                    MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_EXIST"));
                } else if (usernameNetCode == eNETCODE.DATA_BAD) {
                    MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_BAD"));
                } else {
                    MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
                }
                UnityEngine.Debug.LogError("Button_username error occured: " + usernameNetCode);
            }
            // The flags are reset whatever the outcome, so one answer is handled exactly once, and
            // a retry waits for a fresh callback.
            isNetUsernameReady = false;
            usernameNetCode = eNETCODE.INVAID;

            // Removes the loading indicator added when the request was sent in OnButtonClick.
            MSing.m.popupManager.RemoveLoading();
        }
    }
    #endregion





    /// <summary>
    /// Dispatches by the sender's GameObject name: the name check and confirm or cancel buttons
    /// drive the ID panels, and "Button_Click" is the tutorial pointer, which goes to AfterClick.
    /// </summary>
    public override void OnButtonClick(GameObject senderObject) {
        base.OnButtonClick(senderObject);
        if (senderObject.name.CompareTo("Button_CheckID") == 0) {
            // The input value is captured here and reused by "Button_ID_OK", so the confirmed name
            // is the one displayed in the confirmation panel.
            newUsername = input_IDInput.value;
            CheckID(newUsername);
        } else if (senderObject.name.CompareTo("Button_ID_Cancel") == 0) {
            // Cancel drops the pending name and returns to the input panel.
            newUsername = null;
            checkIDObject.SetActive(false);
            newIDObject.SetActive(true);
        } else if (senderObject.name.CompareTo("Button_ID_OK") == 0) {
            checkIDObject.SetActive(false);
            newIDObject.SetActive(false);
            // Both panels close first; each failed check reopens the input with its own toast and
            // returns before any request. The order is: too short, too long, then empty or
            // censored, which all show USERNAME_BAD.
            if (ZUtil.IsTooShort(newUsername)) {
                newIDObject.SetActive(true);
                MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_TOO_SHORT"));
                return;
            } else if (ZUtil.IsTooLong(newUsername)) {
                newIDObject.SetActive(true);
                MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_TOO_LONG"));
                return;
            } else if (string.IsNullOrEmpty(newUsername) || IsCensored(newUsername)) {
                newIDObject.SetActive(true);
                MSing.m.popup_Toast.SetToast(Localization.Get("USERNAME_BAD"));
                return;
            }
            // Shows loading and clears any earlier result before sending, so CheckID_NetData
            // cannot act on a stale code.
            MSing.m.popupManager.AddLoading();
            isNetUsernameReady = false;
            usernameNetCode = eNETCODE.INVAID;
            // The callback only records the server's "code" and raises the ready flag. The
            // ENTER_ID step reads them on its next frame through CheckID_NetData.
            ZCV.m.zNetwork.zNetData.SetUsername(newUsername, (result) => {
                usernameNetCode = (eNETCODE)ZUtil.TryGetInt("code", result);
                isNetUsernameReady = true;
            });
        } else if(senderObject.name.CompareTo("Button_Click") == 0)
        {
            // Taps on the tutorial pointer arrive here and perform the current step's action.
            AfterClick();
        }
    }
}

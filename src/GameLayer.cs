/*
 * Runs the in-game HUD for a stage. Start puts the scene into its pre-game state through
 * StartGame, with the GO button shown, skill controllers enabled and the arrange music playing. It
 * then applies saved sound settings, hides the popups and restores the speed and auto-skill
 * toggles. Button_GO starts the timer, the game manager, the camera animation and the stage music.
 * Start and game-over popups fade through the StartPopup coroutine, which keeps popupIsReady false
 * until it ends. The speed and auto buttons flip the value in ZCV.m.gameData, save it and apply it
 * through Set10x and SetAutoActiveSkill.
 */
using UnityEngine;
using System.Collections;

public class GameLayer : ZLayer 
{
	public PlayTime playTime;
	public TouchControl touchControl;
	public ActiveSkill_Gotcha activeSkillManager;
	public Skill_Commander commanderSkill;
	public HeroActiveSkillController heroActiveSkillController;
	public HeroActiveSkillController heroActiveSkillController_PVP;
	public GameObject beforeStartSprite;
	public GameObject buttonGo;
	public ActiveSkillMessage activeSkillMessage;
	public ActiveSkillGlow activeSkillGlow;
	public Popup_GNB_Setting popup_setting;
	public UIButton btn10x;
	public UIButton btnAutoActiveSkill;
	public bool touchAble = false;	
	
	public UIPanel popup_GameStart;	// 스테이지 처음 시작할 때 반짝! 보이는 팝업 (흔들리고 사라짐)
	public UIPanel popup_GameOver;	// 게임 오버되었을 때 게임오버 팝업 (흔들리고 사라짐)
	public UILabel lbl_GameStartInfo;
	public GameObject gameStart_ChapterInfo;	// 스테이지 시작 할 때 보이는 챕터와 스테이지 정보, 어려움 정보 등등

	public UISprite sprite_Prisoner;

	public GameObject topGlow;
	
	// Camera Move Animation
	public Vector3 initCameraPos;
	public Animation cameraAnim;
	
	// 팝업 시작 끝날 때까지는 팝업 뺑대력 못하게 막기 위해
	// 시작하는 팝업과 끝나는 팝업이 같이 출력되는 일 없기 때문에 하나로 충분하다
	public bool popupIsReady;
	
	enum eSETTINGINFO{
		BG,
		SFX,
		VIB,
		MAX
	}
	
	public override void Start ()
	{
		base.Start ();
		
		StartGame();

		popup_setting.gameObject.SetActive(false);
		
		sprite_Prisoner.gameObject.SetActive(false);

		SettingLoad();
		
		popup_GameStart.gameObject.SetActive(false);
		popup_GameOver.gameObject.SetActive(false);

		activeSkillGlow.Initialize(null, null);
		
		topGlow.gameObject.SetActive(false);
		// The hint glow shows only in a normal-world regular stage outside PVP, with stageIndex 1
		// through 9, and only while neither toggle key exists in PlayerPrefs; pressing either
		// toggle hides it.
		if(ZCV.m.gameData.GetSelectWorld() == eWORLD.NORMAL && ZCV.m.stageType == eSTAGETYPE.stage && !ZCV.m.isPVPStage)
		{
			// 스테이지가 1~10 까지인지 판단해서
			if(0<ZCV.m.stageIndex && ZCV.m.stageIndex<10 )
			{
				if(!PlayerPrefs.HasKey(PrefString.SPEED_10X) && !PlayerPrefs.HasKey(PrefString.AUTO_SKILL))
				{
					topGlow.gameObject.SetActive(true);
				}
			}
		}
		
		// 10x 속도 살펴보고 안되어있으면 그거에 따라 UI 표시
		if(ZCV.m.gameData != null && ZCV.m.gameData.isReady == true)
		{
			Set10x(ZCV.m.gameData.Get10x());
			SetAutoActiveSkill(ZCV.m.gameData.GetAutoSkill());
		}
		else
		{
			bool isSpeed10xOn = false;
			bool.TryParse(PlayerPrefs.GetString(PrefString.SPEED_10X), out isSpeed10xOn);
	
			bool isAutoSkillOn = false;
			bool.TryParse(PlayerPrefs.GetString(PrefString.AUTO_SKILL), out isAutoSkillOn);
			
			Set10x(isSpeed10xOn);
			SetAutoActiveSkill(isAutoSkillOn);
		}
		
		cameraAnim = Camera.main.GetComponent<Animation>();
		// Captured here so RebirthReset can send the camera target back to this position.
		initCameraPos = Camera.main.transform.localPosition;
	}
	
	public void StartGame()
	{
		touchAble = true;
		
		beforeStartSprite.SetActive(true);
		buttonGo.SetActive(true);
		
		heroActiveSkillController.SetEnable(true);

		if(ZCV.m.isPVPStage == true)
		{
			heroActiveSkillController_PVP.SetEnable(true);
		}
		
		commanderSkill.StartGame(false);
		
		touchControl.SetGameStartFlag(false);
	
		// UI사운드 먼저 스탑
		UISoundSing.m.uiSoundManager.StopAll();
		// 인게임 사운드 플레이
		GS.m.soundManager.PlayByType( SOUNDTYPE.BACKGROUND_ARRANGE , true);
	}
	
	void SettingLoad()
	{
		// Three flags that default to true, indexed by eSETTINGINFO; only the BG and SFX entries
		// are applied here.
		bool[] b =PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, (int)eSETTINGINFO.MAX);
		
		GS.m.soundManager.VolumeControl_BG(b[(int)eSETTINGINFO.BG]);
		GS.m.soundManager.VolumeControl_SFX(b[(int)eSETTINGINFO.SFX]);
		
	}
	
	// 라벨 잠시 숨기기
	IEnumerator LabelHide(float time)
	{
		// WaitForSeconds counts scaled time, so with Time.timeScale above 1 the labels come back
		// sooner in real time.
		GS.m.tempLabelHide = true;
		yield return new WaitForSeconds(time);
		GS.m.tempLabelHide = false;
	}
	
	/// <summary>
	/// Fades the chosen panel in, holds it one second, fades it out, hides it and then sets
	/// popupIsReady. Each frame adds deltaTime/timeToEnd, so with timeToEnd 0.5 the fade-in takes
	/// about half a scaled second, which is about 0.31 real seconds at timeScale 1.6.
	/// </summary>
	IEnumerator StartPopup(float timeToEnd, bool isGameover)
	{
		popupIsReady = false;
		
		float time = 0;
		if(!isGameover)
		{
			// 서서히 나타나기
			while(time < 1)
			{
				time += Time.deltaTime/timeToEnd;
				popup_GameStart.alpha = time;
				yield return null;
			}
			
			// 일정시간 유지
			popup_GameStart.alpha = 1;
			yield return new WaitForSeconds(1);
			
			// 서서히 사라지기
			while(0 < time)
			{
				time -= Time.deltaTime/timeToEnd;
				popup_GameStart.alpha = time;
				yield return null;
			}
			// The loop can exit below zero, so alpha is pinned to exactly 0.
			popup_GameStart.alpha = 0;
			
			popup_GameStart.gameObject.SetActive(false);
		}
		else // isGameover = true
		{
			// 서서히 나타나기
			while(time < 1)
			{
				time += Time.deltaTime/timeToEnd;
				popup_GameOver.alpha = time;
				yield return null;
			}
			
			// 일정시간 유지
			popup_GameOver.alpha = 1;
			yield return new WaitForSeconds(1);
			
			// 서서히 사라지기
			while(0 < time)
			{
				time -= Time.deltaTime/timeToEnd;
				popup_GameOver.alpha = time;
				yield return null;
			}
			popup_GameOver.alpha = 0;
			
			popup_GameOver.gameObject.SetActive(false);
		}

		popupIsReady = true;
	}

	public void SetPrisonerFX( string spriteName )
	{
		StartCoroutine( StartPrisonerFX( spriteName ) );
	}

	/// <summary>
	/// Shows the given sprite for three scaled seconds, then hides it.
	/// </summary>
	IEnumerator StartPrisonerFX( string spriteName )
	{
		sprite_Prisoner.gameObject.SetActive( true );
		sprite_Prisoner.spriteName = spriteName;
		yield return new WaitForSeconds( 3f );
		sprite_Prisoner.gameObject.SetActive( false );
	}
		
	
	// 게임 시작 팝업
	public void Popup_GameStart(bool isStage)
	{
		popupIsReady = false;
		
		popup_GameStart.gameObject.SetActive(true);
		popup_GameStart.alpha = 0;
		
		if(isStage && ZCV.m.isPVPStage == false)
		{
			gameStart_ChapterInfo.SetActive(true);
			
			// stageIndex is zero-based with ten stages per chapter: index 23 gives Chapter 3,
			// Stage 4. The bracketed hex codes colour the label text.
			int chapter = (ZCV.m.stageIndex/10) + 1;
			int stage = (ZCV.m.stageIndex%10) + 1;
			lbl_GameStartInfo.text = "[D1B633][Chapter "+chapter.ToString()+"][-] [FFFF00]Stage "+stage.ToString();
			
		}
		else
		{
			gameStart_ChapterInfo.SetActive(false);
		}
		// The start popup fades over one second; Popup_GameOver uses 0.5.
		StartCoroutine(StartPopup(1, false));
	}
	
	// 게임 오버 팝업
	public void Popup_GameOver()
	{
		popupIsReady = false;

		popup_GameOver.gameObject.SetActive(true);
		popup_GameOver.alpha = 0;
		
		StartCoroutine(StartPopup(0.5f, true));
	}
	
	public void Button_GO()
	{
		playTime.StartTimeTick();
		
		GS.m.gameManager.StartGame(false);
		if(ZCV.m.isPVPStage == true)
		{
			heroActiveSkillController_PVP.StartGame();
		}
		
		touchControl.SetGameStartFlag(true);
		commanderSkill.StartGame(true);
		
		cameraAnim.Play();
		beforeStartSprite.SetActive(false);
		buttonGo.SetActive(false);
		
		activeSkillManager.StartGame();
		
		// BG 음악
		GS.m.soundManager.Stop(SOUNDTYPE.BACKGROUND_ARRANGE);
		// stageIndex%10 == 9 is the tenth stage of a chapter, for example index 19 (Chapter 2,
		// Stage 10), which gets boss music. Tower stages get tower music, and everything else gets
		// the regular track.
		if(ZCV.m.stageType == eSTAGETYPE.stage && (ZCV.m.stageIndex%10) == 9	)
		{
			GS.m.soundManager.PlayByType( SOUNDTYPE.BACKGROUND_BOSS, true );
		}
		else if(ZCV.m.stageType == eSTAGETYPE.tower)
		{
			GS.m.soundManager.PlayByType( SOUNDTYPE.BACKGROUND_TOWER , true);
		}
		else
		{
			GS.m.soundManager.PlayByType( SOUNDTYPE.BACKGROUND_MUSIC_01, true );
		}

		// 환호 소리
		GS.m.soundManager.PlayByType( SOUNDTYPE.CROWD_MALE , true);
		
		
		if(ZCV.m.stageType == eSTAGETYPE.tower)
		{
			GS.m.tutorialManager.CheckTutorialState( TutorialManager.eTUTORIAL_STATE.TOWER_INGAME_00 );
		}

		GS.m.gameLayer.popup_setting.isRebirthMode = false;
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		// GO 버튼
		if(senderObject.name == "Button_go")
		{
			Button_GO();
		}
		else if(senderObject.name == "Button_setting")
		{
			popup_setting.Initialize();
		}
		// 10x 버튼
		else if(senderObject.name == "Button_10x")
		{
			// Flips the stored value, saves it locally, then applies it to the HUD.
			bool b = !ZCV.m.gameData.Get10x();
			
			// 진짜 저장과 인게임 상에서 바꾸기
			ZCV.m.gameData.Set10x(b);
			ZCV.m.gameData.SaveLocalData();
			Set10x(b);
			
			topGlow.gameObject.SetActive(false);
		}
		// 자동 스킬 버튼
		else if(senderObject.name == "Button_auto"
			// 타워 일 때에는 오토 스킬 버튼 먹통됨..
			&& ZCV.m.stageType != eSTAGETYPE.tower
			&& ZCV.m.isPVPStage == false
			)
		{
			// Reached only outside tower and PVP stages; there, a click on the auto button matches
			// no branch and does nothing.
			bool b = !ZCV.m.gameData.GetAutoSkill();
			
			// 진짜 저장과 인게임 상에서 바꾸기
			ZCV.m.gameData.SetAutoSkill(b);
			ZCV.m.gameData.SaveLocalData();
			SetAutoActiveSkill(b);
			
			topGlow.gameObject.SetActive(false);
		}
	}
	
	void SetAutoActiveSkill(bool enable)
	{
		// Tower stages and tutorials return before touching the button or the skill controllers.
		if(ZCV.m.stageType == eSTAGETYPE.tower || ZCV.m.isTutorial == true)
		{
			return;
		}
		
		if(ZCV.m.isPVPStage == true)
		{
			// PVP disables the button and forces auto off whatever the argument was.
			btnAutoActiveSkill.isEnabled = false;
			enable = false;
		}
		else
		{
			if(btnAutoActiveSkill.isEnabled == false)
				btnAutoActiveSkill.isEnabled = true;
		}
		
		if(enable == true)
		{
			btnAutoActiveSkill.normalSprite = "Auto_Down";
			btnAutoActiveSkill.GetComponent<UISprite>().spriteName = "Auto_Down";
		}
		else // false
		{
			btnAutoActiveSkill.normalSprite = "Auto_Nor";
			btnAutoActiveSkill.GetComponent<UISprite>().spriteName = "Auto_Nor";
		}
		
		// The controllers are told only while the game is running, so after game over only the
		// sprite changes.
		if(GS.m.isGameOver == false)
		{
			heroActiveSkillController.AutoSkillUse(enable);
			activeSkillManager.AutoSkillUse(enable);
		}
	}
	
	void Set10x(bool enable)
	{
		// In tutorials this returns before Time.timeScale is set, leaving whatever scale is
		// current.
		if(ZCV.m.isTutorial == true)
		{
			return;
		}
		
		if(ZCV.m.isPVPStage == true)
		{
			// PVP disables the button and forces the slower scale.
			btn10x.isEnabled = false;
			enable = false;
		}
		
		if(enable == true)
		{
			btn10x.normalSprite = "2x_Down";
			btn10x.GetComponent<UISprite>().spriteName = "2x_Down";
			// The on state runs at timeScale 1.6 and the off state at 1.2, so neither matches
			// real-time speed.
			Time.timeScale = 1.6f;
		}
		else // false
		{
			btn10x.normalSprite = "2x_Nor";
			btn10x.GetComponent<UISprite>().spriteName = "2x_Nor";
			Time.timeScale = 1.2f;
		}
		
	}
	
	/// <summary>
	/// Stops the camera move that Button_GO started and sends touchControl's target back to the
	/// camera position captured in Start.
	/// </summary>
	public void RebirthReset()
	{
		this.cameraAnim.Stop();
		touchControl.destPosition = initCameraPos;
	}
	
	/// <summary>
	/// Unity calls this when the app pauses or resumes. On pause it opens the settings popup if
	/// ZCV.m.showPausePopup is set and the popup is not already open.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(paused == true)
		{
			if(ZCV.m.showPausePopup == true
				&& popup_setting.gameObject.activeSelf == false)
				popup_setting.Initialize();
		}
	}
}

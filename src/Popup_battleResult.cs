/*
 * Shows the end-of-battle popup and routes the player onward. SetWinGame resets the popup, shows
 * the win or lose panel with its buttons and may schedule the commander level-up. OnButtonClick
 * then handles each button by its object name. Most buttons leave the battle the same way: set
 * ZCV.startMenuLayer, destroy GS.m.gameObject, set the menu music and load the MAIN scene, so the
 * layer must be chosen before the load.
 */
using UnityEngine;
using System.Collections;

public class Popup_battleResult : Popup_1
{
	/// <summary>
	/// Indexes into battleResult: the lose panel at 0, the win panel at 1 and the result panel at
	/// 2.
	/// </summary>
	private enum eBATTLERESULT
	{
		LOSE = 0,
		WIN,
		RESULT,
		MAX
	}
	
	
	/// <summary>
	/// Indexes into resultButton.
	/// </summary>
	public enum eRESULTBUTTON
	{
		RIGHTBUTTON = 0,
		WINBUTTON,
		EVENT_STAGE,
		MAX
	}
	
	public GameObject[] battleResult;
	public GameObject[] resultButton;
	public GameObject btnNextStage;
	public UIButton[] rightBtn;
	public GameObject btn_Event;
	
	public GameObject btnPirate_Win;
	
	public GameObject rotateEffect;
	
	private Popup_battle_Win 		popupWin;
	private GameObject				popupLost;
	
	public Popup_battleResult_End 	popupEnd;
	
	public Popup_minigame			popup_Minigame;
	public Popup_CommanderLevelUp 	popup_CommanderLevelUp;

	
	bool isReady;
	
	bool isWinGameFlag;
	
	public void SetWinGame(bool isWinGame, bool cmdLevelup = false)
	{
		// Restores normal time so WaitForSeconds in Popup_LevelUp and the popup animations run at
		// full speed.
		Time.timeScale = 1.0f;
		
		isWinGameFlag = isWinGame;
		
		rotateEffect.gameObject.SetActive(false);
		
		popup_CommanderLevelUp.gameObject.SetActive(false);
		
		btnPirate_Win.gameObject.SetActive(false);
		
		if(popup_Minigame.gameObject.activeInHierarchy)
		{
			popup_Minigame.gameObject.SetActive(false);
		}
		
		// Every panel and button is hidden first, so only the branch below decides what shows.
		for(int i = 0; i < battleResult.Length; i++)
		{
			battleResult[i].SetActive(false);
		}
		for(int i = 0; i < resultButton.Length; i++)
		{
			resultButton[i].SetActive(false);
		}
		
		RightBtnEnable(true);
		
		if(isWinGame)
		{
			GS.m.soundManager.PlayEffectByType(SOUNDTYPE.RESULT_VICTORY);
			battleResult[(int)eBATTLERESULT.WIN].gameObject.SetActive(true);
			Popup_battle_Win popupWin = battleResult[(int)eBATTLERESULT.WIN].GetComponent<Popup_battle_Win>();
			popupWin.StartPopup();
			btnNextStage.gameObject.SetActive(true);
			rotateEffect.SetActive(true);
			
			if(cmdLevelup)
			{
				StartCoroutine(Popup_LevelUp());
			}
						
		}
		else
		{
			GS.m.soundManager.PlayEffectByType(SOUNDTYPE.RESULT_DEFEAT);
			
			battleResult[(int)eBATTLERESULT.LOSE].SetActive(true);
			Popup_battle_Lose popupLost = battleResult[(int)eBATTLERESULT.LOSE].GetComponent<Popup_battle_Lose>();
			popupLost.StartPopup();
			// Ordinary stages show the right-side buttons. Trans and PVP stages show the event
			// button instead, reskinned with the Btn_Next sprite.
			if(ZCV.m.stageType != eSTAGETYPE.trans && ZCV.m.isPVPStage == false)
			{
				resultButton[(int)eRESULTBUTTON.RIGHTBUTTON].SetActive(true);
			}
			else
			{
				resultButton[(int)eRESULTBUTTON.EVENT_STAGE].SetActive(true);
				resultButton[(int)eRESULTBUTTON.EVENT_STAGE].GetComponentInChildren<UIButton>().normalSprite = "Btn_Next";
				resultButton[(int)eRESULTBUTTON.EVENT_STAGE].GetComponentInChildren<UISprite>().spriteName 		= "Btn_Next";
				resultButton[(int)eRESULTBUTTON.EVENT_STAGE].GetComponentInChildren<UISprite>().MakePixelPerfect();
			}
			btnNextStage.gameObject.SetActive(false);
		}
		
		
		// While tutorial 2 is unfinished, any squad able to reach its next class sets
		// isSquadUpgradeTutorial, which later sends rematch and next stage to the world map.
		if(GS.m.tutorialManager.IsFinishedTutorial(TutorialManager.eTUTORIAL_STATE.TUTORIAL_02_START) == false)
		{
			for(int i = 0; i < ZCV.m.squadData.Count; i++)
			{
				// Tutorial 관련, 승급시 무조건 승급 작업으로.
				if(ZCV.m.squadData.CanGoNextClassAt(i) == true)
				{
					ZCV.m.isSquadUpgradeTutorial = true;
				}
			}
		}
	}
	
	private void RightBtnEnable(bool isEnable)
	{
		for(int i = 0; i < rightBtn.Length; i++)
		{
			rightBtn[i].isEnabled = isEnable;
		}
	}
	
	/// <summary>
	/// Waits one second, with timeScale at 1 from SetWinGame, before showing the commander
	/// level-up.
	/// </summary>
	IEnumerator Popup_LevelUp()
	{
		yield return new WaitForSeconds(1.0f);
		
		popup_CommanderLevelUp.Initialize();
	}
	
	public override void OnButtonClick(GameObject senderObject)
	{
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BUTTON_CLICK);
		
		// Cleared on every click; only the next-stage branch may set it again.
		ZCV.m.forceNextStageEnter 		= false;
		
		if(senderObject.name == "Button_map")
		{
			if(ZCV.m.isPVPStage)
			{
				ZCV.m.isPVPStage = false;
				ZCV.startMenuLayer		= eLAYER.PVP;		
			}
			else
			{
				ZCV.startMenuLayer 			= eLAYER.WORLDMAP;
			}
			
			// Winning the last stage of a group of ten, such as index 19, sets forceWorldmapStage.
			if(isWinGameFlag && ZCV.m.stageIndex % 10  == 9)
				ZCV.m.forceWorldmapStage = true;
			
			RightBtnEnable(false);
			
			DestroyImmediate(GS.m.gameObject);
			UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
			ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
		}
		else if(senderObject.name == "Button_rematch")
		{
			// A tower rematch reloads the same stage info and returns straight to battle
			// preparation.
			if(ZCV.m.stageType == eSTAGETYPE.tower)
			{
				RightBtnEnable(false);
				
				ZCV.m.stageType 								= eSTAGETYPE.tower;
				ZCV.m.playStageInfo 							= ZCV.m.chapterParserManager.GetStageInfo(ZCV.m.stageIndex);
				ZCV.m.isTowerStage								= true;
				ZCV.startMenuLayer								= eLAYER.BATTLE_READY;
				
				DestroyImmediate(GS.m.gameObject);
				UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
				ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
			}
			else if(ZCV.m.isTransStage || ZCV.m.isHeroEncounter || ZCV.m.isSquadUpgradeTutorial)
			{
				RightBtnEnable(false);
				
				ZCV.startMenuLayer = eLAYER.WORLDMAP;
				
				DestroyImmediate(GS.m.gameObject);
				UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
				ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
			}
			else
			{
				ZCV.startMenuLayer = eLAYER.BATTLE_READY;
				
				DestroyImmediate(GS.m.gameObject);
				UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
				ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
			}
		}
		else if(senderObject.name == "Button_nextStage")
		{
			// After the last stage of a group, the camera moves to the next group, but only while
			// lastCameraPos is below 10. Index 29 gives 2 + 1 = 3, and index 99 gives 9, which
			// wraps to 0.
			if(ZCV.m.stageIndex % 10  == 9 && ZCV.m.lastCameraPos < 10)
			{
				int cam = ZCV.m.stageIndex / 10;
				
				if(cam == 9)
					cam = 0;
				else
					cam++;
				
				ZCV.m.lastCameraPos = cam;					
			}
			
			// Any pending event, dialog, unlock or tutorial flag sends the player to the world map
			// instead of straight into the next stage.
			if(ZCV.m.isTransStage || GS.m.dialogManager.CheckNextStageDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex)
			   || ZCV.m.isHeroEncounter || ZCV.m.isPVPAble || ZCV.m.isTowerAble || ZCV.m.isSquadUpgradeTutorial
			   || ZCV.m.buySquad || ZCV.m.marketScore )
			{
				// A pending next-stage dialog sets forceNextStageEnter, unless isTowerAble is set,
				// which clears it again below.
				if(GS.m.dialogManager.CheckNextStageDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex))
				{
					ZCV.m.forceNextStageEnter = true;
				}
				
				RightBtnEnable(false);
				
				ZCV.startMenuLayer = eLAYER.WORLDMAP;
				
				if(ZCV.m.isTowerAble)
				{
					ZCV.m.forceNextStageEnter = false;
				}
				
				DestroyImmediate(GS.m.gameObject);
				UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
				ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
			}
			else
			{
				RightBtnEnable(false);
				GS.m.soundManager.StopAll();
				
				// Otherwise the player advances one stage; past index 99 the index wraps to 0 and
				// the world map opens.
				ZCV.m.stageIndex++;
				if(ZCV.m.stageIndex < 100)
				{
					ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo(ZCV.m.stageIndex);
					ZCV.startMenuLayer = eLAYER.BATTLE_READY;
				}
				else
				{
					ZCV.m.stageIndex = 0;
					ZCV.startMenuLayer = eLAYER.WORLDMAP;
				}
				
				DestroyImmediate(GS.m.gameObject);
				UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, true);
				ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
			}
		}
		else if(senderObject.name == "Button_next")
		{
			// Swaps the win panel for the result panel and starts its card animation without
			// leaving the scene.
			resultButton[(int)eRESULTBUTTON.WINBUTTON].SetActive(false);
			
			battleResult[(int)eBATTLERESULT.WIN].SetActive(false);
			battleResult[(int)eBATTLERESULT.RESULT].SetActive(true);
			battleResult[(int)eBATTLERESULT.RESULT].GetComponent<Popup_battleResult_End>().cardAnim.StartCardAnim();
			
			resultButton[(int)eRESULTBUTTON.RIGHTBUTTON].SetActive(false);
			
			rotateEffect.SetActive(false);
		}
		else if(senderObject.name == "Button_Rebirth")
		{
			// Marks the settings popup for rebirth mode before the game manager restarts play,
			// then hides this popup.
			GS.m.soundManager.StopAll();
			GS.m.gameLayer.popup_setting.isRebirthMode = true;
			GS.m.gameManager.RebirthGame();
			gameObject.SetActive(false);
		}
		else if(senderObject.name == "Button_minigame")
		{
			popup_Minigame.Initialize();
		}
	}
}

/*
 * Runs the pre-battle screen where the player picks formations before a stage, tower or PVP
 * battle. Initialize sets up the stage and tower screen directly and then waits in
 * LoadingFinished. For PVP it hands off to Initialize_Start, which loads the "BattleReady" scene
 * additively and then does the same setup. Every button tap goes through OnButtonClick into the
 * coroutine OnButtonClick_Final, which branches on the sender GameObject's name. State is shared
 * through the MSing.m and ZCV.m singletons, mainly the isPVPMode, isPVPStart, isViewMode and
 * isTowerStage flags. The list co-layers must be assigned before SetBattleSet or SetPVPBattleSet
 * runs, because both reload controllers through them.
 */
using UnityEngine;
using System.Collections;
using System;
using Pathfinding;
using System.Collections.Generic;

public class BattleReadyLayer : ZLayer {

	readonly string STR_BACKGROUND	= "bg/background_";
	/// <summary>
	/// Exclusive upper bound for UnityEngine.Random.Range(int, int), so a PVP battle gets a stage
	/// index from 0 to 99.
	/// </summary>
	readonly int DEFAULT_MAX_STAGE	= 100;
	
	/// <summary>
	/// Sprite-name prefixes indexed by formation set. SetBattleSet and SetPVPBattleSet read
	/// STR_FORMATION[i] for each entry of btnBattleSets, so btnBattleSets may hold at most three
	/// buttons.
	/// </summary>
	readonly string[] STR_FORMATION = { "Formation_A_", "Formation_B_", "Formation_C_" };
	
	/// <summary>
	/// Each value is an index into STR_BUTTON, so the order of the values must match the order of
	/// that array's entries.
	/// </summary>
	enum eSTR_BUTTON {
		
		HEROES_OFF = 0
		, HEROES_ON
		, SQUADS_OFF
		, SQUADS_ON
		, BOSS_OFF
		, BOSS_ON
		, MAX
	};
	
	static readonly string[] STR_BUTTON = { "HeroesBtn_Off", "HeroesBtn_On", "SquadsBtn_Off", "SquadsBtn_On", "BossBtn_Off", "BossBtn_On" };
	
	public UIButton mySquadButton;
	public UIButton myHeroButton;
	
	/// <summary>
	/// Formation set buttons A, B and C, in the same order as STR_FORMATION.
	/// </summary>
	public UIButton[] btnBattleSets;
	/// <summary>
	/// Markers showing which set is the saved PVP defense set; SetDefenseSet keeps at most one of
	/// them active.
	/// </summary>
	public GameObject[] btnDefenseSets;

	public UIButton btn_Battle;
	public UIButton btn_SetDefense;

	/// <summary>
	/// Warning banners for a full inventory or a full prisoner count; only the stage branch of
	/// Initialize fills them.
	/// </summary>
	public GameObject[] go_LimitAlert;

	public UI2DSprite 	spriteBackground; 
	public UILabel 		lbl_Runcount;
	
	/// <summary>
	/// Filled by AddCoLayer in Initialize or Initialize_Start; hidden from the Inspector because
	/// they are not assigned in the scene.
	/// </summary>
	[HideInInspector] public MySquadListLayer mySquadListLayer;
	[HideInInspector] public MyHeroListLayer myHeroListLayer;

	public BattleReadyLayer(){}
	
	public override void Initialize()
	{
		base.Initialize();
		
		MSing.m.patrolUnit.StopPatrolTouch();
		
		// GetBG returns UISOUND.MAX when no background track is set. In that case the
		// title/worldmap clip is played once through PlayEffectByType, which does not loop and
		// leaves currentBG unchanged.
		if(UISoundSing.m.uiSoundManager.GetBG() == UISOUND.MAX)
			UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.TITLE_WORLDMAP);

		if(MSing.m.isPVPMode)
		{
			// PVP hides every banner and leaves the rest of the setup to Initialize_Start. The
			// run-cost label shows the PVP heart cost with a leading minus sign.
			for (int i = 0; i < go_LimitAlert.Length; i++) {
				go_LimitAlert[i].SetActive(false);
			}

			StartCoroutine(Initialize_Start());

			//pvp run count
			lbl_Runcount.text = "-"+ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUsePVP().ToString(); 

		}
		else
		{
			for (int i = 0; i < go_LimitAlert.Length; i++) {
				go_LimitAlert[i].SetActive(false);
			}

			// Slot 0 shows the inventory banner when the inventory is full, otherwise the prisoner
			// banner. Every later slot shows only the prisoner banner. If slot 0 takes the
			// prisoner banner, the break stops later slots repeating it. Example with two slots:
			// inventory full and prisoners full gives inventory on slot 0 and prisoner on slot 1;
			// inventory not full and prisoners full gives only slot 0.
			for (int i = 0; i < go_LimitAlert.Length; i++) {
				if(i == 0)
				{
					if(!ZCV.m.myInventoryData.CanAddItem())
					{
						go_LimitAlert[i].SetActive(true);
						UISprite sprite = go_LimitAlert[i].GetComponentInChildren<UISprite>();
						UILabel label = go_LimitAlert[i].GetComponentInChildren<UILabel>();

						sprite.spriteName = "BtnBottom_SquadManagement";
						label.text = Localization.Get("MAX_INVENTORY_BANNER");
					}
					else if(ZCV.m.myPrisonerDataController.IsFullCount())
					{
						go_LimitAlert[i].SetActive(true);
						UISprite sprite = go_LimitAlert[i].GetComponentInChildren<UISprite>();
						UILabel label = go_LimitAlert[i].GetComponentInChildren<UILabel>();
						
						sprite.spriteName = "BtnBottom_Enemy";
						label.text = Localization.Get("MAX_PRISONER_BANNER");
						break;
					}
				}
				else
				{
					if(ZCV.m.myPrisonerDataController.IsFullCount())
					{
						go_LimitAlert[i].SetActive(true);
						UISprite sprite = go_LimitAlert[i].GetComponentInChildren<UISprite>();
						UILabel label = go_LimitAlert[i].GetComponentInChildren<UILabel>();
						
						sprite.spriteName = "BtnBottom_Enemy";
						label.text = Localization.Get("MAX_PRISONER_BANNER");
					}
				}
			}
			
			// The loading popup stays up until LoadingFinished sees both list controllers ready.
			if(!MSing.m.popupManager.popupLoading.gameObject.activeInHierarchy)
			{
				MSing.m.popupManager.popupLoading.SetEnable(true, ZCV.m.lastLoadingTip);
			}
			MSing.m.battleReadyLayer = this;
			_layerController.RemoveCoLayer(eLAYER.HUD);
			
			// These co-layers must exist before SetBattleSet below, which reloads their
			// controllers.
			mySquadListLayer = _layerController.AddCoLayer(eLAYER.MY_SQUAD_LIST)  as MySquadListLayer;			
			myHeroListLayer = _layerController.AddCoLayer(eLAYER.MY_HERO_LIST) as MyHeroListLayer;
			
			//////////////////////////////////////////////////////////////////////////////// HUD 데이터 표시.
			
			lbl_Runcount.text = "-"+ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseStage().ToString();
			
			// Integer division groups ten stages per chapter, so stage index 23 gives chapter 2.
			int chapterIndex = ZCV.m.stageIndex / 10;
			
			spriteBackground.sprite2D = Background.GetResourceBG(ZCV.m.stageType, chapterIndex, 0, ZCV.m.gameData.GetSelectWorld());
			
			////////////////////////////////////////////////////////////////// SetActive
			mySquadListLayer.mySquadController.gameObject.SetActive(!ZCV.m.isTowerStage);
			myHeroListLayer.myHeroController.gameObject.SetActive(!ZCV.m.isTowerStage);
			
			if(MSing.m.isPVPMode)
			{
				if(!MSing.m.isPVPStart)
				{
					btn_Battle.gameObject.SetActive(false);
					btn_SetDefense.gameObject.SetActive(true);
				}
				else
				{
					btn_SetDefense.gameObject.SetActive(false);
					btn_Battle.gameObject.SetActive(true);
				}
				
				SetPVPBattleSet(ZCV.m.squadData.GetPvPSet());
			}
			else
			{
				btn_SetDefense.gameObject.SetActive(false);
				btn_Battle.gameObject.SetActive(true);
				SetBattleSet(ZCV.m.squadData.GetBattleSet());
			}
			
			// Called with false on this path, so every defense marker is hidden.
			SetDefenseSet (MSing.m.isPVPMode); //clone battle.
			
			// In a tower stage the hero tab becomes the boss tab and the squad tab starts
			// selected. The run-cost label is overwritten with the tower heart cost.
			if(ZCV.m.isTowerStage)
			{
				mySquadButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_ON];
				mySquadButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_ON];			
				myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.BOSS_OFF];
				myHeroButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.BOSS_OFF];
				
				lbl_Runcount.text = "-"+ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseTower().ToString();
			}
			
			StartCoroutine(LoadingFinished());
		}
	}

	/// <summary>
	/// Polls once per frame until both controllers are ready: the tower prisoner and tower hero
	/// controllers in a tower stage, otherwise the regular squad and hero controllers. It then
	/// hides the loading popup opened by Initialize.
	/// </summary>
	IEnumerator LoadingFinished()
	{
		if(ZCV.m.isTowerStage)
		{
			while (!mySquadListLayer.myTowerPrisonerController.isReady || !myHeroListLayer.myTowerHeroController.isReady) {
				yield return new WaitForEndOfFrame();//wait for reloadBattleSet.
			}
		}
		else
		{
			while (!mySquadListLayer.mySquadController.isReady || !myHeroListLayer.myHeroController.isReady) {
				yield return new WaitForEndOfFrame();//wait for reloadBattleSet.
			}
		}

		MSing.m.popupManager.SetLoadingEnable(false);
	}

	/// <summary>
	/// PVP setup. It shows the loading popup, replaces any earlier BattleReady scene, points the
	/// camera at it, adds the list co-layers and sets buttons and formations for the PVP state.
	/// </summary>
	IEnumerator Initialize_Start()
	{
		MSing.m.popupManager.SetLoadingEnable(true);

		if(ZCV.m.battleReadyManager != null)
		{
			// Destroys the whole root of the previous BattleReady scene; the manager is a child of
			// that root.
			GameObject.DestroyImmediate(ZCV.m.battleReadyManager.transform.parent.gameObject);
		}
		
		// Unity's overloaded equality makes a destroyed component compare equal to null. The wait
		// ends once the old manager is gone or the reference has been cleared.
		while(ZCV.m.battleReadyManager != null)
		{
			yield return null;
		}

		AsyncOperation async = Application.LoadLevelAdditiveAsync("BattleReady");
		// Yielding the AsyncOperation resumes this coroutine only after the additive scene load
		// completes.
		yield return async;
		Debug.LogWarning("Loading Complete");

		// Fixed camera placement and zoom for the BattleReady scene; the back button restores
		// (0,0,-10) and size 3.6.
		Vector3 vec = new Vector3(-6.96f, -1.5f, -10f);
		
		MSing.m.battleCampObject.SetActive(false);

		Camera.main.transform.position = vec;
		Camera.main.orthographicSize = 4f;
	
		
		mySquadListLayer = _layerController.AddCoLayer(eLAYER.MY_SQUAD_LIST)  as MySquadListLayer;			
		myHeroListLayer = _layerController.AddCoLayer(eLAYER.MY_HERO_LIST) as MyHeroListLayer;
		
		// Waits for the regular squad and hero controllers, even in a tower stage, before any
		// formation is applied.
		while(!mySquadListLayer.mySquadController.isReady)
		{
			yield return null;
		}
		
		while(!myHeroListLayer.myHeroController.isReady)
		{
			yield return null;
		}

		MSing.m.battleReadyLayer = this;
		_layerController.RemoveCoLayer(eLAYER.HUD);
		
		int chapterIndex = ZCV.m.stageIndex / 10;

		mySquadListLayer.myTowerPrisonerController.gameObject.SetActive(ZCV.m.isTowerStage);
		myHeroListLayer.myTowerHeroController.gameObject.SetActive(ZCV.m.isTowerStage);
		mySquadListLayer.mySquadController.gameObject.SetActive(!ZCV.m.isTowerStage);
		myHeroListLayer.myHeroController.gameObject.SetActive(!ZCV.m.isTowerStage);

		if(MSing.m.isPVPMode)
		{
			// Before the PVP match starts, only the set-defense button shows. After the start,
			// only the battle button shows. In view mode neither button shows.
			if(!MSing.m.isPVPStart && !MSing.m.isViewMode)
			{
				btn_Battle.gameObject.SetActive(false);
				btn_SetDefense.gameObject.SetActive(true);
			}
			else if(!MSing.m.isViewMode)
			{
				btn_SetDefense.gameObject.SetActive(false);
				btn_Battle.gameObject.SetActive(true);
			}
			else
			{
				btn_SetDefense.gameObject.SetActive(false);
				btn_Battle.gameObject.SetActive(false);
			}

			// View mode shows the friend's saved defense set rather than the player's own PvP set.
			if(MSing.m.isViewMode)
			{
				SetPVPBattleSet(MSing.m.friendData.defenseSet);
			}
			else
			{
				SetPVPBattleSet(ZCV.m.squadData.GetPvPSet());
			}
		}
		else
		{
			btn_SetDefense.gameObject.SetActive(false);
			btn_Battle.gameObject.SetActive(true);
			SetBattleSet(ZCV.m.squadData.GetBattleSet());
		}

		SetDefenseSet (MSing.m.isPVPMode); //clone battle.

		if(ZCV.m.isTowerStage)
		{
			// Only normalSprite is changed here, not the UISprite name, unlike the same step in
			// Initialize.
			mySquadButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_ON];
			myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.BOSS_OFF];
		}

		MSing.m.popupManager.SetLoadingEnable(false);
	}

	/// <summary>
	/// Branches on the tapped object's name. Being a coroutine lets the battle and back branches
	/// wait frame by frame for battleReadyManager.removeReady.
	/// </summary>
	IEnumerator OnButtonClick_Final(GameObject senderObject)
	{
		if(senderObject.name == "Button_battle")
		{
			// A started PVP match needs enough AP and a successful BuyProcess of the PVP heart
			// cost. Then it clears the selected units, clears the PVP flags, saves the squad and
			// hero data, sets a random stage with the PVP stage info and loads the game scene.
			if(MSing.m.isPVPMode && MSing.m.isPVPStart)
			{
				bool canStartAP = MSing.m.mySquadContoller.CanStartBattleForAP();
			
				if(!canStartAP)
				{
					MSing.m.popup_Toast.SetToast("NOT ENOUGH AP"); 
				}
				else
				{
					int needRun = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUsePVP();
					
					if(MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.RUN, needRun)) 
					{
						ZCV.m.battleReadyManager.RemoveAllSelectedUnitList(true);
					
						// Waits until the manager reports that the selected units are removed
						// before the data is saved.
						while(!ZCV.m.battleReadyManager.removeReady)
						{
							yield return new WaitForEndOfFrame();//wait for reloadBattleSet.
						}
					
						MSing.m.isPVPMode = false;
						MSing.m.isPVPStart = false;
						
						ZCV.m.squadData.SaveData();
						ZCV.m.heroData.SaveData();
						
						MSing.m.dialogForceIgnore = false;
						
						// The MSing singleton object is destroyed right before the game scene
						// loads.
						GameObject.DestroyImmediate(MSing.m.gameObject);
						
						btn_Battle.isEnabled = false;
						
						ZCV.m.isPVPStage = true;
						ZCV.m.stageIndex = UnityEngine.Random.Range(0, DEFAULT_MAX_STAGE);
						ZCV.m.stageType = eSTAGETYPE.stage;
						ZCV.m.playStageInfo = ZCV.m.pvpDataManager.GetStageInfo();

						UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BATTLE_START);
						
						ZCV.m.LoadScene(ZCV.eSCENE.GAME);
					}
				}
			}
			else
			{
				#region STAGE
					// In a tower stage, AP is checked on the tower prisoner controller, and at
					// least one selected enemy or boss is required. Outside the tower only the AP
					// check applies. The AP toast takes priority over "Select Monster".
					bool canStartAP = false;
					bool canStartTower = false;
				
					if(ZCV.m.isTowerStage)
					{
						canStartAP = MSing.m.myTowerPrisonerController.CanStartBattleForAP();

						for(int i=0; i<ZCV.m.myPrisonerDataController.prisonerEnemy.Count; ++i)
						{
							if(ZCV.m.myPrisonerDataController.GetSelectEnemy(i))
							{
								canStartTower = true;
							}
						}
						
						for(int i=0; i<ZCV.m.myPrisonerDataController.prisonerBoss.Count; ++i)
						{
							if(ZCV.m.myPrisonerDataController.GetSelectBoss(i))
							{
								canStartTower = true;
							}
						}
					}
					else
					{
						canStartAP = MSing.m.mySquadContoller.CanStartBattleForAP();
						canStartTower = true;
					}
				
					if(!canStartAP)
					{
						MSing.m.popup_Toast.SetToast("NOT ENOUGH AP"); 
					}
					else if(!canStartTower)
					{
						MSing.m.popup_Toast.SetToast("Select Monster"); 
					}
					else
					{
						// Starts with the stage heart cost and replaces it with the tower cost in
						// a tower stage; BuyProcess must succeed before anything is saved.
						int needRun = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseStage();
					
						if(ZCV.m.isTowerStage)
						{
							needRun = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseTower();
						}
					
						if(MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.RUN, needRun)) 
						{
							// Saves only the data that this mode edits: squad and hero data for
							// stages, prisoner data for the tower.
							if(!ZCV.m.isTowerStage)
							{
								ZCV.m.squadData.SaveData();
								ZCV.m.heroData.SaveData();
							}
							else
							{
								ZCV.m.myPrisonerDataController.SaveData();
							}
						
							MSing.m.dialogForceIgnore = false;
						
							GameObject.DestroyImmediate(MSing.m.gameObject);
						
							btn_Battle.isEnabled = false;
						
							ZCV.m.isPVPStage = false;

						UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BATTLE_START);

						ZCV.m.LoadScene(ZCV.eSCENE.GAME);
					}
				}

			

				#endregion
			}
		}
		else if(senderObject.name == "Button_squad") {Button_SquadOn();}

		else if(senderObject.name == "Button_hero") {Button_HeroOn();}

		else if(senderObject.name == "Button_back")
		{
			// Leaving PVP clears the selected units, waits for removeReady, restores the default
			// camera and destroys the BattleReady scene root. It then clears all three PVP flags.
			if(MSing.m.isPVPMode)
			{
				ZCV.m.battleReadyManager.RemoveAllSelectedUnitList(true);

				while(!ZCV.m.battleReadyManager.removeReady)
				{
					yield return new WaitForEndOfFrame();//wait for reloadBattleSet.
				}
			
				Vector3 newPos;
				newPos = Vector3.zero;
				newPos.z = -10;
				Camera.main.transform.position = newPos;
				Camera.main.orthographicSize = 3.6f;

				GameObject.DestroyImmediate(ZCV.m.battleReadyManager.transform.parent.gameObject);

				MSing.m.isPVPMode = false;
				MSing.m.isPVPStart = false;
				MSing.m.isViewMode = false;
			}
			
			if(ZCV.m.isTowerStage)
			{
				ZCV.m.myPrisonerDataController.SaveData();
			}
			else
			{
				ZCV.m.squadData.SaveData();
				ZCV.m.heroData.SaveData();
			}
			
			// Clears the tower flag after saving, so the next entry starts in normal stage mode
			// unless something sets it again.
			ZCV.m.isTowerStage = false;
			
			if(mySquadListLayer != null)
			{
				DestroyImmediate(mySquadListLayer.gameObject);
			}
			
			if(myHeroListLayer != null)
			{
				DestroyImmediate(myHeroListLayer.gameObject);
			}
		}
		else if(senderObject.name == "Button_set_A")
		{
			// Buttons A, B and C map to set indexes 0, 1 and 2, matching STR_FORMATION.
			int index = 0;
			
			if(MSing.m.isPVPMode)
			{
				SetPVPBattleSet(index);
			}
			else
			{
				SetBattleSet(index);
			}
		}
		else if(senderObject.name == "Button_set_B")
		{
			int index = 1;
			
			if(MSing.m.isPVPMode)
			{
				SetPVPBattleSet(index);
			}
			else
			{
				SetBattleSet(index);
			}
		}
		else if(senderObject.name == "Button_set_C")
		{
			int index = 2;
			
			if(MSing.m.isPVPMode)
			{
				SetPVPBattleSet(index);
			}
			else
			{
				SetBattleSet(index);
			}
		}
		else if(senderObject.name == "Button_SetDefense")
		{
			// Copies the current PvP set index into the defense set for both hero and squad data,
			// then refreshes the defense markers to match.
			ZCV.m.heroData.SetPvPDefenseSet(ZCV.m.heroData.GetPvPSet());
			ZCV.m.squadData.SetPvPDefenseSet(ZCV.m.squadData.GetPvPSet());
			SetDefenseSet(MSing.m.isPVPMode);
		}		
	}

	/// <summary>
	/// Plays the click sound and runs the base handler first; the button's own work then runs as a
	/// coroutine so that its waits do not block.
	/// </summary>
	public override void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		base.OnButtonClick(senderObject);

		StartCoroutine(OnButtonClick_Final(senderObject));
	}

	/// <summary>
	/// Highlights the chosen formation button with "Down" and all others with "Nor". It stores the
	/// index in squad and hero data and reloads both regular controllers, which needs
	/// mySquadListLayer and myHeroListLayer to be set.
	/// </summary>
	private void SetBattleSet(int setIndex)
	{
		for(int i = 0; i < btnBattleSets.Length; i++)
		{	
			if(i == setIndex)
			{
				btnBattleSets[i].normalSprite = STR_FORMATION[i] + "Down";
				btnBattleSets[i].GetComponent<UISprite>().spriteName = STR_FORMATION[i] + "Down";
			}
			else
			{
				btnBattleSets[i].normalSprite = STR_FORMATION[i] + "Nor";
				btnBattleSets[i].GetComponent<UISprite>().spriteName = STR_FORMATION[i] + "Nor";
			}
		}
		
		ZCV.m.squadData.SetBattleSet(setIndex);
		ZCV.m.heroData.SetBattleSet(setIndex);
		
		mySquadListLayer.mySquadController.ReloadBattleSet();
		myHeroListLayer.myHeroController.ReloadBattleSet();
	}
	
	/// <summary>
	/// Highlights the buttons the same way as SetBattleSet. In view mode the index goes to
	/// MSing.m.viewModeSet, so the player's saved PvP set is left unchanged.
	/// </summary>
	private void SetPVPBattleSet(int setIndex)
	{
		for(int i = 0; i < btnBattleSets.Length; i++)
		{	
			if(i == setIndex)
			{
				btnBattleSets[i].normalSprite = STR_FORMATION[i] + "Down";
				btnBattleSets[i].GetComponent<UISprite>().spriteName = STR_FORMATION[i] + "Down";
			}
			else
			{
				btnBattleSets[i].normalSprite = STR_FORMATION[i] + "Nor";
				btnBattleSets[i].GetComponent<UISprite>().spriteName = STR_FORMATION[i] + "Nor";
			}
		}
		
		if(!MSing.m.isViewMode)
		{	
			ZCV.m.squadData.SetPvPSet(setIndex);
			ZCV.m.heroData.SetPvPSet(setIndex);
		}
		else
		{
			MSing.m.viewModeSet = setIndex;
		}
		
		mySquadListLayer.mySquadController.ReloadPVPBattleSet();
		myHeroListLayer.myHeroController.ReloadPVPBattleSet();
	}
	
	/// <summary>
	/// In PVP exactly one marker is active: the one at the player's defense index, or the friend's
	/// index in view mode. An index outside the array leaves all of them hidden. Outside PVP all
	/// markers are hidden.
	/// </summary>
	private void SetDefenseSet(bool isPVPMode)
	{		
		if(isPVPMode)
		{		
			int imgIndex = ZCV.m.squadData.GetPvPDefenseSet();
			Debug.Log("imgIndex : " + imgIndex);
			if(MSing.m.isViewMode)
			{
				imgIndex = MSing.m.friendData.defenseSet;
			}

			Debug.Log("friendData.defenseSet : " + imgIndex);

			for(int i = 0; i < btnDefenseSets.Length; i++)
			{	
				if(i == imgIndex)
				{
					btnDefenseSets[i].SetActive(true);
				}
				else
				{
					btnDefenseSets[i].SetActive(false);
				}
			}
			
			return;
		}
		
		for(int i = 0; i < btnDefenseSets.Length; i++)
		{	
			btnDefenseSets[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Selects the squad tab. It swaps both button sprites (boss variants in a tower stage), shows
	/// the squad or tower prisoner scroll view and hides the hero or tower hero one. Setting
	/// spriteName as well as normalSprite updates the image at once.
	/// </summary>
	private void Button_SquadOn()
	{
		mySquadButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_ON];
		mySquadButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_ON];//이미지 스왑.
		if(ZCV.m.isTowerStage)
		{
			myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.BOSS_OFF];
			myHeroButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.BOSS_OFF];//이미지 스왑.		
			MSing.m.myTowerPrisonerController.OnScrollView(true);
			MSing.m.myTowerHeroController.OnScrollView(false);
		}
		else
		{
			myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.HEROES_OFF];
			myHeroButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.HEROES_OFF];//이미지 스왑.		
			MSing.m.mySquadContoller.OnScrollView(true);
			MSing.m.myHeroController.OnScrollView(false);
		}
	}
	
	/// <summary>
	/// Mirror of Button_SquadOn: selects the hero or boss tab and swaps which scroll view is shown.
	/// </summary>
	private void Button_HeroOn()
	{
		mySquadButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_OFF];
		mySquadButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.SQUADS_OFF];//이미지 스왑.
		if(ZCV.m.isTowerStage)
		{
			myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.BOSS_ON];
			myHeroButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.BOSS_ON];//이미지 스왑.			
			MSing.m.myTowerHeroController.OnScrollView(true);
			MSing.m.myTowerPrisonerController.OnScrollView(false);
		}
		else
		{
			myHeroButton.normalSprite = STR_BUTTON[(int)eSTR_BUTTON.HEROES_ON];
			myHeroButton.GetComponent<UISprite>().spriteName = STR_BUTTON[(int)eSTR_BUTTON.HEROES_ON];//이미지 스왑.			
			MSing.m.mySquadContoller.OnScrollView(false);
			MSing.m.myHeroController.OnScrollView(true);
		}
	}		
}

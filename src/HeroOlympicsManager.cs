/*
 * Runs a timed tapping minigame in which a spawned hero attacks a queue of enemies. Start (or
 * StartGame_Editor) sets the hero's cooldown, spawns the hero and every enemy hidden, and starts a
 * countdown; StartGame then shows the first enemy and starts the play timer. Each call to SetValue
 * deals heroDamage to the current enemy and, once its HP drops below zero, advances deadUnitIndex
 * to the next enemy. When the timer runs out, EndGame looks up rewards by the kill count, saves
 * them, and fills the result popup. deadUnitIndex, enemyHP and settingInfoFlag are shared by the
 * touch path, the coroutines and the result step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class HeroOlympicsManager : MonoBehaviour
{
	#region Variable
	/// <summary>
	/// Countdown and play tuning values; BEFORE_PLAY_COUNT is the seconds passed to StartCountAnim.
	/// </summary>
	private const int	PLAY_TIME_SCALE_UP_TIME		= 10;
	private const int	PLAY_TIME_SCALE_UP_FONT_SIZE= 50;
	private const int	BEFORE_PLAY_COUNT			= 3;

	/// <summary>
	/// Full pixel widths of the HP and time bars; both are scaled by a 0..1 fraction and drawn at
	/// height BAR_MAX_Y.
	/// </summary>
	private const int	ENEMY_HP_BAR_MAX_X			= 1065;
	private const int	TIME_BAR_MAX_X				= 633;
	private const int	BAR_MAX_Y					= 34;

	private const string STR_ENEMY_RESOURCES		= "prefab_unit/";
	
	public HeroOlympics_TouchControl	touchControl;

	public GameObject		mainPanel;								// 메인팬넬
	public GameObject		touchPanel;								// 터치팬넬
	
	public SoundManager		soundManager;
	
	public GameObject		popup_GameStart;						// 게임 시작 화면팝업
	public GameObject		popup_Gameover;							// 게임 오버 팝업
	public Popup_CommanderLevelUp popup_CommanderLevelUp;

	[Header("MiniGame UI")]
	public UISprite			sprite_StartCount;						// 시작 카운터 이미지
	public UISprite			sprite_EnemyHP;							// 적 HP바 이미지
	public UISprite			sprite_Time;							// 타임 바 이미지
	public UILabel			lbl_deadCount;							// 죽인 적의 수 라벨
	public UILabel			lbl_enemyHP;							// 적 HP 라벨
	public UILabel			lbl_touchCount;							// 터치 카운터 라벨
	public UILabel			lbl_totalDeadEnemy;
	public UILabel			lbl_EXP;
	public UILabel			lbl_GOLD;
	public UILabel			lbl_VALOR;
	public GameObject[]		itemSprite;
	public GameObject[]		itemSprite_EX_2;
	public Transform		allyPosition;
	public Transform		enemyPosition;
	public Transform		deadPosition;

	public Unit				myHero;									// 히어로
	public int				heroDamage		= 0;					// 히어로 데미지

	SpriteRenderer			myHeroHeadSprite;						// 히어로의 얼굴 이미지(뽑힌 버튼에 있는 이미지로 변경

	int						touchCount 		= 0;					// 터치 카운터
	int						deadEnemy		= 0;					// 죽인 적의 수
	/// <summary>
	/// Index into enemyUnit and enemyTweenPosition for the enemy now on screen. GetEnemy keeps it
	/// at most Count - 1, while deadEnemy keeps counting past the last enemy.
	/// </summary>
	int						deadUnitIndex	= 0;

	/// <summary>
	/// Default only; Start replaces it with the parser's playtime before the timer starts.
	/// </summary>
	float					playtime		= 30f;

	/// <summary>
	/// Parallel lists filled together in SpawnEnemy, so the same index gives an enemy and its
	/// walk-in tween.
	/// </summary>
	List<Unit>				enemyUnit = new List<Unit>();
	List<TweenPosition>		enemyTweenPosition = new List<TweenPosition>();

	float					enemyHP			= 0;					// 적의 체력

	UIButton[]				uiButton;

	public Transform		unitPosition;
	IEnumerator				moveRoutine;

	HeroOlympicParser heroOlympicParser = null;
	#endregion

	/// <summary>
	/// Commander level read before any rewards are given; EndGame compares it with the new level to
	/// decide whether to show the level-up popup.
	/// </summary>
	int beforeCMDLevel;

	/// <summary>
	/// Sound settings read from PlayerPrefs: index 0 turns background music on, index 1 turns
	/// effects on.
	/// </summary>
	bool[] settingInfoFlag;

	#region Function

	void StartUnitMove()
	{
		// Stops the previous drift so that only one routine moves unitPosition at a time.
		if (moveRoutine != null)
		{
			StopCoroutine(moveRoutine);
		}
		moveRoutine = StartMoveRoutine();
		StartCoroutine(moveRoutine);
	}

	IEnumerator StartMoveRoutine()
	{
		float time = 0;
		Vector3 targetPos = Vector3.zero;
		targetPos.x = 5;
		// Picks x = 5 or x = -5 at random, so the group drifts toward one side.
		if(ExtRandom<bool>.SplitChance()) targetPos.x = -5;
		while (time < 1f)
		{
			// time reaches 1 after about 5 seconds, but InvokeRepeating restarts this every 2
			// seconds, so a new target is usually chosen before the drift finishes.
			time += Time.deltaTime / 5f;
			unitPosition.position = Vector3.Lerp(unitPosition.position, targetPos, Time.deltaTime/5f);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// 시작 카운팅 애니메이션
	/// </summary>
	/// <param name="sec">초</param>
	/// <returns></returns>
	IEnumerator StartCountAnim(int sec)
	{
		touchPanel.SetActive(false);
		popup_GameStart.SetActive(true);
		// With sec = 3 the loop shows Count4, Count3, Count2, Count1 for one second each, so play
		// starts after 4 seconds.
		int count = sec + 1;
		for (int i = 0; i < count; i++)
		{
			sprite_StartCount.spriteName = "Count" + (count - i);
			yield return new WaitForSeconds(1.0f);				// 1초
		}
		popup_GameStart.SetActive(false);
		touchPanel.gameObject.SetActive(true);
		StartGame();
		StartUnitMove();
		// Repeats the random drift every 2 seconds until EndGame cancels it.
		InvokeRepeating("StartUnitMove", 2f, 2f);
	}

	/// <summary>
	/// 픽한 히어로의 뒤에 있는 원하는 스프라이트를 가진 오브젝트들을 찾아서 이름으로 체크를 한다.
	/// </summary>
	void GetHeroHeadSprite()
	{
		// Takes the first child SpriteRenderer named "head"; if none matches, myHeroHeadSprite
		// keeps its previous value.
		SpriteRenderer[] temp = myHero.GetComponentsInChildren<SpriteRenderer>();
		if (temp != null)
		{
			for (int i = 0; i < temp.Length; i++)
			{
				if (temp[i].gameObject.name == "head")
				{
					myHeroHeadSprite = temp[i];
					break;
				}
			}
		}
	}

	/// <summary>
	/// 카운터 애니메이션이 끝나고 호출
	/// </summary>
	void StartGame()
	{
		myHero.AnimationPlay(ZObjectBase.eSTATE.ATTACK);
		// Shows enemy deadUnitIndex (0 after Start) and starts its walk-in.
		GetEnemy(true);
		
		StartCoroutine(CountingTime(playtime));
	}

	/// <summary>
	/// 시간을 카운트 하는 시긴을 x초라 가정하고 시긴내에 적을 해치운 수를 확인한다.(대략 30초->345마리)
	/// </summary>
	/// <param name="timeToZero">0이 될 때 까지 세는 시간</param>
	/// <returns></returns>
	IEnumerator CountingTime(float timeToZero)
	{
		float time = 0;
		
		while (time < 1f)
		{
			// Dividing by timeToZero makes time reach 1 after timeToZero seconds. With a 30 second
			// playtime, the bar is about 633 * 0.5 = 316 px wide after 15 seconds.
			time += Time.deltaTime / timeToZero;

			float setValue = TIME_BAR_MAX_X * (1.0f - time);
			// Below 5 px the bar is not resized, so it keeps its last width above 5 instead of
			// shrinking to nothing.
			if(setValue > 5)
			{
				sprite_Time.SetDimensions((int)setValue, BAR_MAX_Y);
			}
			
			yield return new WaitForEndOfFrame();
		}
		EndGame();
	}

	/// <summary>
	/// 시긴이 끝나면 호출
	/// </summary>
	void EndGame()
	{
		CancelInvoke("StartUnitMove");
		if(settingInfoFlag[1]) soundManager.PlayEffectByTypeOnce(SOUNDTYPE.RESULT_VICTORY);
		touchPanel.gameObject.SetActive(false);

		// Loot, gold, exp and valor are all looked up by the number of enemies killed, not by the
		// current enemy index.
		List<LootData> lootDatas = heroOlympicParser.GetEnemyInfo(deadEnemy).lootData;
		int gold = heroOlympicParser.GetEnemyInfo(deadEnemy).gold;

		if (ZCV.m.shopItemManager.IsAbleGoldItem())
		{
			// Gold is doubled while the shop's gold item is active. The doubled amount is used
			// both for the label and for the saved gold.
			gold *= 2;
		}
		lbl_EXP.text = heroOlympicParser.GetEnemyInfo(deadEnemy).exp.ToString();
		lbl_GOLD.text = gold.ToString();
		lbl_VALOR.text = heroOlympicParser.GetEnemyInfo(deadEnemy).valor.ToString();
		lbl_totalDeadEnemy.text = "[5a0000]" + deadEnemy.ToString();

		for (int i = 0; i < lootDatas.Count; i++)
		{
			ZCV.m.myInventoryData.AddItem((InventoryData)lootDatas[i]);
		}

		ZCV.m.myInventoryData.SaveData(null);

		ZCV.m.gameData.AddCommanderExp(heroOlympicParser.GetEnemyInfo(deadEnemy).exp);
		ZCV.m.gameData.AddGold(gold);
		ZCV.m.gameData.AddValor(heroOlympicParser.GetEnemyInfo(deadEnemy).valor);
		ZCV.m.gameData.SaveData(null);
		
		popup_Gameover.gameObject.SetActive(true);
		// beforeCMDLevel was captured before AddCommanderExp, so a change here means the exp just
		// given caused a level-up.
		if (beforeCMDLevel != ZCV.m.gameData.GetCommanderLevel())
		{
			popup_CommanderLevelUp.Initialize();
		}

		// Hides every slot in both layouts before showing only as many as there are loot items.
		for (int i = 0; i < itemSprite.Length; i++)
		{
			itemSprite[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < itemSprite_EX_2.Length; i++)
		{
			itemSprite_EX_2[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < lootDatas.Count; i++)
		{
			// A two-item result uses the itemSprite_EX_2 layout; any other count uses itemSprite,
			// one slot per index.
			GameObject slot = (lootDatas.Count != 2) ? itemSprite[i] : itemSprite_EX_2[i];
			slot.SetActive(true);

			UISprite sprite = slot.GetComponentInChildren<UISprite>();
			UILabel lbl_name = slot.GetComponentInChildren<UILabel>();
			sprite.spriteName = InventoryData.GetItemKey(lootDatas[i].itemType, lootDatas[i].subType);
			lbl_name.text = InventoryData.GetItemName(lootDatas[i].itemType, lootDatas[i].subType);
		}

		myHero.AnimationPlay(ZObjectBase.eSTATE.IDLE);
		// Idles whichever enemy is current, which can be the repeating last enemy.
		enemyUnit[deadUnitIndex].AnimationPlay(ZObjectBase.eSTATE.IDLE);
	}

	IEnumerator StartGame_Editor()
	{
		while (!ZCV.isReady)
		{
			yield return null;
		}
		
		popup_Gameover.gameObject.SetActive(false);
		popup_GameStart.gameObject.SetActive(false);
		
		ZCV.m.heroOlympic_Unit = eHEROPREFAB.C_01_00;

		if (heroOlympicParser == null)
		{
			heroOlympicParser = ZCV.m.xmlManager.GetHeroOlympicParser();
		}
		// The cooldown is set as soon as the game begins, so leaving the game early does not skip
		// it.
		int cooldownTime = ZCV.m.timeController.GetAddTimeValue_Minute(heroOlympicParser.GetGameInfo().heroCooltime);

		ZCV.m.heroData.SetHeroCooltime(ZCV.m.heroOlympic_Index, cooldownTime);
		ZCV.m.heroData.SaveData(null);
		
		deadEnemy = 0;
		deadUnitIndex = 0;
		heroDamage = heroOlympicParser.GetHeroDamage(ZCV.m.heroOlympic_Level);
		playtime = heroOlympicParser.GetGameInfo().playtime;

		lbl_deadCount.text = deadEnemy.ToString();
		lbl_enemyHP.text = heroOlympicParser.GetEnemyInfo(deadUnitIndex).hp.ToString();
		lbl_touchCount.text = touchCount.ToString();

		ButtonEventListen();
		SpawnAlly();
		SpawnEnemy();

		ZCV.m.questManager.AddAchieve(eQUEST.MINIGAME, 1, 0,0);
		ZCV.m.questManager.SaveData();

		StartCoroutine(StartCountAnim(BEFORE_PLAY_COUNT));
		settingInfoFlag = PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, 5); //설정정보 가져옴
		UISoundSing.m.uiSoundManager.StopAll();
		
		if (settingInfoFlag[0])
		{
			soundManager.PlayByType(SOUNDTYPE.BACKGROUND_BOSS, true);
		}
	}

	/// <summary>
	/// 메인 매니저의 스타트
	/// </summary>
	void Start()
	{
		popup_Gameover.gameObject.SetActive(false);
		popup_GameStart.gameObject.SetActive(false);
		popup_CommanderLevelUp.gameObject.SetActive(false);

		if (heroOlympicParser == null)
		{
			heroOlympicParser = ZCV.m.xmlManager.GetHeroOlympicParser();
		}

		int cooldownTime = ZCV.m.timeController.GetAddTimeValue_Minute(heroOlympicParser.GetGameInfo().heroCooltime);

		// Dummy heroes keep their cooldowns in a PlayerPrefs int array with one entry per dummy
		// hero, where -1 is the default; other heroes store theirs through heroData.
		if (ZCV.m.heroOlympic_Dummy)
		{
			int[] cooltime = PlayerPrefsX.GetIntArray("DUMMY_COOLTIME", -1, heroOlympicParser.GetGameInfo().dummyHero.Count);
			cooltime[ZCV.m.heroOlympic_Index] = cooldownTime;
			PlayerPrefsX.SetIntArray("DUMMY_COOLTIME", cooltime);
			PlayerPrefs.Save();
		}
		else
		{
			ZCV.m.heroData.SetHeroCooltime(ZCV.m.heroOlympic_Index, cooldownTime);
			ZCV.m.heroData.SaveData(null);
		}

		deadEnemy = 0;
		deadUnitIndex = 0;
		heroDamage = heroOlympicParser.GetHeroDamage(ZCV.m.heroOlympic_Level);
		playtime = heroOlympicParser.GetGameInfo().playtime;

		lbl_deadCount.text = deadEnemy.ToString();
		lbl_enemyHP.text = heroOlympicParser.GetEnemyInfo(deadUnitIndex).hp.ToString();
		lbl_touchCount.text = touchCount.ToString();

		ButtonEventListen();
		SpawnAlly();
		SpawnEnemy();

		ZCV.m.questManager.AddAchieve(eQUEST.MINIGAME, 1, 0,0);
		ZCV.m.questManager.SaveData();

		// The countdown disables the touch panel right away and re-enables it only when play
		// starts, so settingInfoFlag is read here before SetValue can run.
		StartCoroutine(StartCountAnim(BEFORE_PLAY_COUNT));
		settingInfoFlag = PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, 5); //설정정보 가져옴
		UISoundSing.m.uiSoundManager.StopAll();
		
		if (settingInfoFlag[0])
		{
			soundManager.PlayByType(SOUNDTYPE.BACKGROUND_BOSS, true);
		}
		
		beforeCMDLevel = ZCV.m.gameData.GetCommanderLevel();
	}

	/// <summary>
	/// 선택한 히어로를 스폰
	/// </summary>
	void SpawnAlly()
	{
		ZDebug.Assert(ZCV.m.heroOlympic_Unit != eHEROPREFAB.MAX);

		// Builds the path GS.STR_PREFAB_UNIT_BASE + the hero prefab name.
		StringBuilder sb	= new StringBuilder(PrefabInfo.GetHeroPrefabname(ZCV.m.heroOlympic_Unit));
		StringBuilder prefabPath	= new StringBuilder();

		prefabPath.Length = 0;

		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(sb);

		GameObject spawnAlly	= ZUtil.MakePrefabObject_Ex(prefabPath.ToString(), allyPosition);
		Vector3 toPosition		= Vector3.one;

		// A localScale of (-1, 1, 1) mirrors the hero horizontally.
		toPosition.x = toPosition.x * -1;

		if (spawnAlly != null)
		{
			spawnAlly.transform.localScale = toPosition;
			spawnAlly.transform.localPosition = Vector3.zero;
			
			// Kinematic so physics does not move the hero; its position is set only by this code.
			spawnAlly.rigidbody2D.isKinematic = true;

			myHero	= spawnAlly.GetComponent<Unit>();
		}

		// Runs even when spawning failed, and then searches whatever myHero already refers to.
		GetHeroHeadSprite();
	}

	/// <summary>
	/// 적 스폰
	/// </summary>
	void SpawnEnemy()
	{
		StringBuilder sb		= new StringBuilder();
		for (int i = 0; i < heroOlympicParser.GetEnemyInfoCount(); i++ )
		{
			eENEMY eEnemy		= heroOlympicParser.GetEnemyInfo(i).enemy;
			
			sb.Length = 0;

			// Builds a path such as "prefab_unit/" + "Boss" or "Enemy" + the enum name, as chosen
			// by EnemyInfo.IsBoss.
			sb.Append(STR_ENEMY_RESOURCES);
			if ( EnemyInfo.IsBoss(eEnemy) )
				sb.Append("Boss");
			else
				sb.Append("Enemy");

			sb.Append(eEnemy);

			GameObject spawnEnemy	= ZUtil.MakePrefabObject_Ex(sb.ToString(), enemyPosition);
			
			if (spawnEnemy != null)
			{
				Unit enemy				= spawnEnemy.GetComponent<Unit>();
				TweenPosition tween		= spawnEnemy.AddComponent<TweenPosition>();

				// Each enemy walks in from 10 units to the right of enemyPosition; TweenFinished
				// switches it to attacking when it arrives.
				tween.from				= Vector3.right * 10.0f;
				tween.to				= Vector3.zero;
				
				tween.SetOnFinished(TweenFinished);
				spawnEnemy.rigidbody2D.isKinematic = true;

				spawnEnemy.transform.localScale =  Vector3.one * 2.5f;

				enemyUnit.Add(enemy);
				enemyTweenPosition.Add(tween);
				// Spawned hidden; GetEnemy activates one at a time.
				spawnEnemy.SetActive(false);
			}
		}
	}

	/// <summary>
	/// spawnUnit이 true이면 적을 소환, fasle 면 적을 없앰
	/// </summary>
	/// <param name="spawnUnit">등장 시킬 유닛 true면 소환</param>
	void GetEnemy(bool spawnUnit)
	{
		if (spawnUnit)
		{
			// After the last enemy is killed, SetValue moves the index one past the end; stepping
			// it back makes the last enemy respawn at full HP for every later kill.
			if (deadUnitIndex == enemyUnit.Count)
			{
				deadUnitIndex--;
			}
			enemyHP = heroOlympicParser.GetEnemyInfo(deadUnitIndex).hp;
			SetEnemyHPBar(1);

			enemyUnit[deadUnitIndex].gameObject.SetActive(true);
			// Restarts the tween so a reused enemy walks in again from the right.
			enemyTweenPosition[deadUnitIndex].ResetToBeginning();
			enemyTweenPosition[deadUnitIndex].PlayForward();

			enemyUnit[deadUnitIndex].AnimationPlay(ZObjectBase.eSTATE.MOVE);
		}
		else
		{
			// The last enemy is respawned at once, so it gets no death movement.
			if (deadUnitIndex < enemyUnit.Count - 1)
			{
				StartCoroutine(StartDead(enemyUnit[deadUnitIndex].gameObject));
			}
		}
	}

	/// <summary>
	/// 적의 색을 attackColor로 바꾸고 0.1초 뒤에 원래 색으로 다시 바꿔줌
	/// </summary>
	/// <param name="attackColor">색</param>
	void EnemySetColor(Color attackColor)
	{
		StartCoroutine(AttackEffect(attackColor));
	}
	
	/// <summary>
	/// 적의 색을 인자 값 color으로 바꾸고 0.1초 뒤에 원래 색으로 다시 바꿔줌
	/// </summary>
	/// <param name="color">다른 색으로 바꿔줌</param>
	/// <returns></returns>
	IEnumerator AttackEffect(Color color)
	{
		// Reads deadUnitIndex at both steps, so if a kill happens within the 0.1 s, the white
		// reset goes to the next enemy.
		enemyUnit[deadUnitIndex].SetColor(color);
		yield return new WaitForSeconds(0.1f);
		enemyUnit[deadUnitIndex].SetColor(Color.white);
	}
	
	/// <summary>
	/// TweenPosition이 끝나면 시긴이 다 된 상태임 공격하는 함수 호출
	/// </summary>
	void TweenFinished()
	{
		// Runs for the enemy current when the tween ends, switching it from MOVE to ATTACK.
		enemyUnit[deadUnitIndex].AnimationPlay(ZObjectBase.eSTATE.ATTACK);
	}

	/// <summary>
	/// 팬넬의 각 버튼의 이벤트를 확인함
	/// </summary>
	void ButtonEventListen()
	{
		// true includes inactive objects, so buttons inside popups that are hidden at start (such
		// as the game-over popup) also get the handler.
		uiButton = mainPanel.GetComponentsInChildren<UIButton>(true);

		for (int i = 0; i < uiButton.Length; i++)
		{
			UIEventListener.Get(uiButton[i].gameObject).onClick += OnButtonClick;
		}
	}

	/// <summary>
	/// 버튼의 오브젝트 이름으로 버튼을 구분하여 이벤트를 실행
	/// </summary>
	/// <param name="senderObject">버튼의 오브젝트</param>
	void OnButtonClick(GameObject senderObject)
	{
		//테스트 눌렀을 때
		if (string.Compare(senderObject.name, "testButton") == 0)
		{
			// Only the two names below do anything; clicks on any other button are ignored.
			ZCV.startMenuLayer = eLAYER.MAIN;
			Destroy(this.gameObject);
			ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
		}
		else if (senderObject.name == "Button_backToMain")
		{
			ZCV.startMenuLayer = eLAYER.OLYMPIC;
			soundManager.StopAll();
			UISoundSing.m.uiSoundManager.SetBG(UISOUND.BATTLE_CAMP, true);
			ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
		}
	}

	/// <summary>
	/// 적의 HP바를 개선
	/// </summary>
	/// <param name="value">HP바 이미지 크기 조정</param>
	void SetEnemyHPBar(float value)
	{
		// value is the fraction of HP left, e.g. 0.5 gives a 532 px wide bar.
		float MaxX = ENEMY_HP_BAR_MAX_X * value;
		sprite_EnemyHP.SetDimensions((int)MaxX, BAR_MAX_Y);
	}
	
	/// <summary>
	/// 화면에 쳐 hp를 감소함
	/// hp가 0이 되면 애니메이션 종료함
	/// </summary>
	public void SetValue()
	{
		// Random.Range on ints excludes the upper bound, so one of the sound types 29, 30 or 31 is
		// played.
		if (settingInfoFlag[1]) soundManager.PlayEffectByTypeOnce ((SOUNDTYPE)Random.Range(29,32) );
		
		touchCount ++;
		enemyHP -= heroDamage;

		EnemySetColor(Color.red);
		// The ratio is current HP over the enemy's full HP from the parser, for the same index.
		SetEnemyHPBar(enemyHP / heroOlympicParser.GetEnemyInfo(deadUnitIndex).hp);
		lbl_touchCount.text = touchCount.ToString();
		lbl_enemyHP.text = enemyHP.ToString();
		
		// Only HP below zero counts as a kill; a hit that leaves exactly 0 needs one more touch.
		if (enemyHP < 0)
		{
			// The death movement must start before the index advances, because GetEnemy(false)
			// uses the current index.
			GetEnemy(false);
			deadEnemy ++;
			deadUnitIndex ++;

			lbl_deadCount.text = deadEnemy.ToString();
			GetEnemy(true);
			// GetEnemy(true) has reset enemyHP to the new enemy's full HP, so the label shows that
			// value.
			lbl_enemyHP.text = enemyHP.ToString();
		}
	}

	/// <summary>
	/// 다음 적이 등장하기 까지 딜레이를 주도록 좌표이동
	/// </summary>
	/// <param name="go"> 적의 오브젝트</param>
	/// <returns></returns>
	IEnumerator StartDead(GameObject go)
	{
		float time = 0;
		Vector3 targetPos = deadPosition.transform.position;

		// Spins the defeated enemy at 5 rotations per second around z while it moves.
		Spin spin = go.AddComponent<Spin>();
		spin.rotationsPerSecond = new Vector3(0,0,5);

		while (time < 1f)
		{
			// Lasts 2 seconds; each frame moves the enemy a deltaTime fraction of the remaining
			// distance toward deadPosition.
			time += Time.deltaTime / 2f;
			Vector3 tempPos = Vector3.Lerp(go.transform.position, targetPos, Time.deltaTime);
			go.transform.position = tempPos;
			yield return null;
		}
		// Hidden after the movement; GetEnemy(false) does not run this for the last enemy because
		// that enemy is reused.
		go.SetActive(false);
	}
	#endregion
}

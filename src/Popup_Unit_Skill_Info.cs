/*
 * Shows a popup describing one squad or enemy. It fills the stat labels, passive and active skill
 * entries, class icon and EXP bar, then spawns display copies of the unit prefab inside the popup.
 * Popup_SkillSet(SquadInfo), Popup_SkillSetUnit and Popup_SkillSetEnemy fill the labels through
 * UpdateStats. Popup_SkillSet(MySquadInfo) fills them itself. Popup_SkillSetEnemy first waits in a
 * coroutine until its parser is ready. MakeUnit or MakeEnemyUnit adds the spawned units to
 * unitList, which stays shared until the close button destroys them and hides the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

public class Popup_Unit_Skill_Info : MonoBehaviour
{
	/// <summary>
	/// Indexes into skillIcon_Squad, skillTitle, skillDesc and skillLevel, so those arrays need at
	/// least two entries: the active slot at 0 and the passive slot at 1.
	/// </summary>
	private enum eSETNUMBER
	{
		ACTIVE_00 = 0,
		PASSIVE,
		MAX
	};
	
	/// <summary>
	/// Indexes into unitStatus, so that array needs at least eight labels, from the title at 0
	/// through the level at 7.
	/// </summary>
	private enum eSTATUSNUMBER
	{
		TITLE = 0,
		HP,
		STR,
		TEC,
		SPD,
		RNG,
		AP,
		LEVEL,
		MAX
	}
	
	
	
	
	/// <summary>
	/// Filled in Start with the child UIButtons, and each one gets OnButtonClick as its click
	/// handler.
	/// </summary>
	UIButton[] 		btnList;
	// Active, Passive Setting
	public GameObject activeSkillObj;
	public UISprite[] skillIcon_Squad;
	public UILabel[] skillTitle;
	public UILabel[] skillDesc;
	public UILabel[] skillLevel;
	// Unit Data Setting
	public UILabel[] unitStatus;
	// Unit Class Icon
	public UISprite classIcon;
	// Unit
	public Transform unitPosTras;
	/// <summary>
	/// Parent for a single boss copy, placed at its origin; unitPosTras holds the five-unit
	/// formations instead.
	/// </summary>
	public Transform oneUnitPosTras;
	// EXP Bar
	public UIProgressBar expBar;
	
	Transform _thisTransform;
	/// <summary>
	/// Looks up the transform on first use and caches it for later calls.
	/// </summary>
	public Transform thisTransform
	{
		get
		{
			if(_thisTransform == null)
			{
				_thisTransform = gameObject.transform;
			}
			return _thisTransform;
		}
	}
	
	/// <summary>
	/// Every unit spawned by MakeUnit or MakeEnemyUnit is added here. Entries are destroyed and the
	/// list cleared only when Button_Close is clicked.
	/// </summary>
	private List<GameObject> unitList = new List<GameObject>();
	/// <summary>
	/// Loads the enemy prefab and spawns one copy for a boss or five otherwise. The prefab name is
	/// "Boss" or "Enemy" followed by the enum name, appended to GS.STR_PREFAB_UNIT_BASE.
	/// </summary>
	private void MakeEnemyUnit(eENEMY type)
	{
		int makeEnemyNum = 5;
		bool isBoss = EnemyInfo.IsBoss(type);
		StringBuilder tempName = new StringBuilder();
		tempName.Length = 0;
		
		if(isBoss)
		{
			tempName.Append("Boss");
			makeEnemyNum = 1;
		}
		else
		{
			tempName.Append("Enemy");
			makeEnemyNum = 5;
		}
		
		tempName.Append(type.ToString());
		StringBuilder prefabPath = new StringBuilder();
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(tempName);

		GameObject tempUnit = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));
		
		// Each copy is made kinematic so physics does not move it while it sits in the popup.
		for(int i = 0; i < makeEnemyNum; i++)
		{
			GameObject unit = (GameObject)GameObject.Instantiate(tempUnit, Vector3.zero, Quaternion.identity);
			unit.rigidbody2D.isKinematic = true;
			
			if(isBoss)
			{
				unit.transform.parent 			= oneUnitPosTras;
				unit.transform.localPosition 	= Vector3.zero;
			}
			else
			{
				// Formation slot i comes from Unit.GetInitPosition, scaled by 150 into the popup's
				// local space.
				unit.transform.parent 			= unitPosTras;
				// 유닛 - 1.5 유닛 배정.
				unit.transform.localPosition 	= Unit.GetInitPosition(i, Vector3.zero) * 150;
				
			}
			// Copies are scaled up by 100 to match the UI parent's scale.
			unit.transform.localScale 		= Vector3.one * 100;

			// Passing true includes inactive children, so every sprite of the unit is moved to the
			// 2DGUI layer and UI_Unit sorting layer.
			SpriteRenderer[] spriteRoot 	= unit.GetComponentsInChildren<SpriteRenderer>(true);
			
			for(int k = 0; k < spriteRoot.Length; k++)
			{
				spriteRoot[k].gameObject.layer			= LayerMask.NameToLayer("2DGUI");
				if(spriteRoot[k].GetComponent<SpriteRenderer>() != null)
				{
					SpriteRenderer spriteTemp  			= spriteRoot[k];
					spriteTemp.sortingLayerName 		= "UI_Unit";
					// Sorting order comes from world z, so sprites with lower z draw on top. A z
					// of -0.5 gives 5 + 1 = 6, and a z of 0 gives 1.
					spriteTemp.sortingOrder 			= (int)(spriteRoot[k].transform.position.z * -10) + 1;
				}
			}
			
			unitList.Add(unit);
			
		}
		
		// Bosses skip the animation stagger; UnitAnimGap searches only unitPosTras, not
		// oneUnitPosTras.
		if(isBoss == false)
			StartCoroutine(UnitAnimGap());
	}

	/// <summary>
	/// Spawns units the same way as the normal enemy case, but takes the prefab name from
	/// PrefabInfo.GetSquadPrefabname and always makes five copies in formation.
	/// </summary>
	private void MakeUnit(eSQUAD type)
	{
		StringBuilder tempName = new StringBuilder(PrefabInfo.GetSquadPrefabname(type));
		StringBuilder prefabPath = new StringBuilder();
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(tempName);
		GameObject tempUnit = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));
		
		for(int i = 0; i < 5; i++)
		{
			GameObject unit = (GameObject)GameObject.Instantiate(tempUnit, Vector3.zero, Quaternion.identity);
			unit.rigidbody2D.isKinematic = true;
			
			unit.transform.parent 			= unitPosTras;
			unit.transform.localScale 		= Vector3.one * 100;
			// 유닛 - 1.5 유닛 배정.
						unit.transform.localPosition 	= Unit.GetInitPosition(i, Vector3.zero) * 150;
	
			SpriteRenderer[] spriteRoot 	= unit.GetComponentsInChildren<SpriteRenderer>(true);
			
			for(int k = 0; k < spriteRoot.Length; k++)
			{
				spriteRoot[k].gameObject.layer			= LayerMask.NameToLayer("2DGUI");
				if(spriteRoot[k].GetComponent<SpriteRenderer>() != null)
				{
					SpriteRenderer spriteTemp  			= spriteRoot[k];
					spriteTemp.sortingLayerName 		= "UI_Unit";
					spriteTemp.sortingOrder 			= (int)(spriteRoot[k].transform.position.z * -10) + 1;
				}
			}
			
			unitList.Add(unit);
		}
		
		StartCoroutine(UnitAnimGap());
	}
	
	/// <summary>
	/// Walks every Animator under unitPosTras in order. Each one is paused for a random 0 to 0.3
	/// seconds and then set back to speed 1, so the units' animations drift out of step instead of
	/// playing in unison. Only one animator is paused at a time.
	/// </summary>
	private IEnumerator UnitAnimGap()
	{
		Animator[] animatorList 		= unitPosTras.GetComponentsInChildren<Animator>();

		for(int i = 0; i < animatorList.Length; i++)
		{
			animatorList[i].speed	 = 0;
			
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f,0.3f));
			animatorList[i].speed	 = 1;
		}
	}
	
	/// <summary>
	/// Shows the popup for an enemy type at a given chapter. The parser read is issued here before
	/// the coroutine starts. The coroutine repeats the same call to get the SquadParser and then
	/// waits for it.
	/// </summary>
	public void Popup_SkillSetEnemy(eENEMY type, int chapter)
	{
		gameObject.SetActive(true);
		
		bool isBoss = EnemyInfo.IsBoss(type);
		eSQUADTYPE squadType = EnemyInfo.GetSquadType(type);
		eSQUAD squad = EnemyInfo.GetSquad(type);
		
		if(isBoss)
		{
			eHEROSTAR star = EnemyInfo.GetStar(type);
			MSing.m.enemyXmlManager.ReadBossParser(eWORLD.NORMAL, squadType, star);
		}
		else
		{
			MSing.m.enemyXmlManager.ReadEnemyParser(eWORLD.NORMAL, squadType);
		}
		
		StartCoroutine(Popup_SkillSetEnemy_Final(type, chapter));
	}
	
	private IEnumerator Popup_SkillSetEnemy_Final(eENEMY type, int chapter)
	{
		bool isBoss = EnemyInfo.IsBoss(type);
		eSQUADTYPE squadType = EnemyInfo.GetSquadType(type);
		eSQUAD squad = EnemyInfo.GetSquad(type);
		SquadParser enemyParser = null;
		if(isBoss)
		{
			eHEROSTAR star = EnemyInfo.GetStar(type);
			
			enemyParser = MSing.m.enemyXmlManager.ReadBossParser(eWORLD.NORMAL, squadType, star);
		}
		else
		{
			enemyParser = MSing.m.enemyXmlManager.ReadEnemyParser(eWORLD.NORMAL, squadType);
		}
		
		// Polls once per frame; stats are read only after the parser reports IsReady.
		while(enemyParser.IsReady() == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		int level = 1;
		if(isBoss)
		{
			// Boss level follows the chapter offset by one: chapter 0 gives level 1, and chapter 4
			// gives level 5.
			level = chapter+1;
			
			Debug.LogError("Boss : " + level);
		}
		else
		{
			level = DataInfo.GetNormLevel(squad, 10);
		}
		
		SquadInfo squadInfo = enemyParser.GetSquadInfo(level);
		// prefabIndex carries the enemy type so UpdateStats can build the title from the eENEMY
		// name when isEnemy is true.
		squadInfo.prefabIndex = (int)type;
		
		
		UpdateStats(squadInfo, true, true);
		
		MakeEnemyUnit(type);
	}

	/// <summary>
	/// Shows a squad prefab at its normalized level, using the parser from xmlManager without
	/// waiting. TEC, SPD and RNG are shown as ranges.
	/// </summary>
	public void Popup_SkillSetUnit(eUNITPREFAB type)
	{
		eSQUADTYPE squadType = PrefabInfo.GetSquadType(type);
		eSQUAD squad = PrefabInfo.GetSquad(type);
		
		int level = DataInfo.GetNormLevel(squad, 10);

		SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);
		SquadInfo squadInfo = squadParser.GetSquadInfo(level);
		squadInfo.prefabIndex = (int)type;
		
		UpdateStats(squadInfo, true);
		
		MakeUnit(squadInfo.squad);
	}
	
	/// <summary>
	/// Shows an existing squad's own values; range display is off, so TEC, SPD and RNG are single
	/// numbers.
	/// </summary>
	public void Popup_SkillSet(SquadInfo squadInfo)
	{
		UpdateStats(squadInfo, false);
		MakeUnit(squadInfo.squad);
	}
	
	/// <summary>
	/// Fills the stat labels, EXP bar, passive skill and class icon from squadInfo. With
	/// isShowRangeStat, TEC, SPD and RNG show the parser's random stat bounds instead of this
	/// squad's values. With isEnemy, the active skill block is hidden and the title uses the eENEMY
	/// name.
	/// </summary>
	private void UpdateStats(SquadInfo squadInfo, bool isShowRangeStat = false ,bool isEnemy =false)
	{
		SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadInfo.squadType);
		
		gameObject.SetActive(true);
		
		unitStatus[(int)eSTATUSNUMBER.HP].text 		= ((int)squadInfo.hp).ToString();
		unitStatus[(int)eSTATUSNUMBER.STR].text 	= ((int)squadInfo.damage).ToString();
		
		
		if(isShowRangeStat)
		{
			StringBuilder tempStr = new StringBuilder();
			
			float randomBaseStat = 0;
			float randomMaxStat = 0;
			
			// TEC
			randomBaseStat = squadParser.GetMinRandStat(eRANDON_STAT.TECH);
			randomMaxStat = squadParser.GetMaxRandStat(eRANDON_STAT.TECH);
			tempStr.Length = 0;
			// The minimum and maximum are joined with a tilde, so bounds of 3 and 7 show as "3~7".
			tempStr.Append(randomBaseStat);
			tempStr.Append("~");
			tempStr.Append(randomMaxStat);
			unitStatus[(int)eSTATUSNUMBER.TEC].text 	= tempStr.ToString();
			
			// SPD
			randomBaseStat = squadParser.GetMinRandStat(eRANDON_STAT.SPEED);
			randomMaxStat = squadParser.GetMaxRandStat(eRANDON_STAT.SPEED);
			tempStr.Length = 0;
			tempStr.Append(randomBaseStat);
			tempStr.Append("~");
			tempStr.Append(randomMaxStat);
			unitStatus[(int)eSTATUSNUMBER.SPD].text 	= tempStr.ToString();
			
			// RNG
			randomBaseStat = squadParser.GetMinRandStat(eRANDON_STAT.RANGE);
			randomMaxStat = squadParser.GetMaxRandStat(eRANDON_STAT.RANGE);
			tempStr.Length = 0;
			tempStr.Append(randomBaseStat);
			tempStr.Append("~");
			tempStr.Append(randomMaxStat);
			unitStatus[(int)eSTATUSNUMBER.RNG].text 	= tempStr.ToString();
		}
		else
		{
			unitStatus[(int)eSTATUSNUMBER.TEC].text 	= ((int)squadInfo.tech).ToString();
			unitStatus[(int)eSTATUSNUMBER.SPD].text 	= ((int)squadInfo.speed).ToString();
			// Range is shown times ten and truncated, so 1.55 becomes 15.
			unitStatus[(int)eSTATUSNUMBER.RNG].text 	= ((int)(squadInfo.range * 10)).ToString();
		}
		unitStatus[(int)eSTATUSNUMBER.AP].text 		= squadInfo.ap.ToString();
		unitStatus[(int)eSTATUSNUMBER.LEVEL].text 	= squadInfo.level.ToString();
		
		// The passive slot is filled for enemies and squads alike; its icon comes from
		// STR_PASSIVE_ICON indexed by the passive enum value.
		expBar.value	= squadInfo.GetExpRatio();
		
		// 패시브
		string passiveKey = DataInfo.GetPassiveSkillStr(squadInfo.passive);
		// 이름
		skillTitle[(int)eSETNUMBER.PASSIVE].text 	= Localization.Get(passiveKey);
		// 설명
		skillDesc[(int)eSETNUMBER.PASSIVE].text 	= DataInfo.GetPassiveSkillDescStr(squadInfo.passive, squadInfo.passiveLevel);
		// 아이콘
		skillIcon_Squad[(int)eSETNUMBER.PASSIVE].spriteName	= ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)squadInfo.passive];
		// 레벨
		skillLevel[(int)eSETNUMBER.PASSIVE].text		= squadInfo.passiveLevel.ToString();
	
		if(isEnemy)
		{
			// The title key is the eENEMY name recovered from prefabIndex, which
			// Popup_SkillSetEnemy_Final set.
			unitStatus[(int)eSTATUSNUMBER.TITLE].text 	= Localization.Get(((eENEMY)squadInfo.prefabIndex).ToString());
			activeSkillObj.gameObject.SetActive(false);
		}
		else
		{
			// 이름
			unitStatus[(int)eSTATUSNUMBER.TITLE].text 	= Localization.Get(squadInfo.squad.ToString());
	
			// Only the first active skill is shown. Its icon and text come from the parser's list
			// for this level, and its level comes from squadInfo.activeList, so both lists must
			// hold at least one entry.
			activeSkillObj.gameObject.SetActive(true);
			// Active
			List<eACTIVESKILL> squadActiveList = squadParser.GetActiveSkill(squadInfo.level);
			// 액티브 ActiveSkill_Button_Controller.STR_ACTIVE_ICON
			string ActiveSkillStr = DataInfo.GetActiveSkillStr(squadActiveList[0]);
			// 이미지
			skillIcon_Squad[(int)eSETNUMBER.ACTIVE_00].spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[(int)squadActiveList[0]];		
	
			// 이름
			skillTitle[(int)eSETNUMBER.ACTIVE_00].text = Localization.Get(ActiveSkillStr);
			// 설명
			skillDesc[(int)eSETNUMBER.ACTIVE_00].text = Localization.Get(ZUtil.GetDescKey(ActiveSkillStr));
			// 레벨
			skillLevel[(int)eSETNUMBER.ACTIVE_00].text		= squadInfo.activeList[0].level.ToString();
		}
		
		// 유닛 클래스 아이콘
		classIcon.spriteName	= InbattleClassIcon.GetClassIconSmall(squadInfo.squadType);
		
	}
	
	/// <summary>
	/// Gives the same display as UpdateStats without ranges. The active skill index comes from
	/// activeSkillDataList, while its level comes from squad.activeList. Ends by spawning five unit
	/// copies.
	/// </summary>
	public void Popup_SkillSet(MySquadInfo mySquadInfo)
	{
		// Show
		gameObject.SetActive(true);
		// 유닛 이름
		unitStatus[(int)eSTATUSNUMBER.TITLE].text 	= Localization.Get(mySquadInfo.squad.squad.ToString());
		// 유닛 스탯
		unitStatus[(int)eSTATUSNUMBER.HP].text 	= ((int)mySquadInfo.squad.hp).ToString();
		unitStatus[(int)eSTATUSNUMBER.STR].text 	= ((int)mySquadInfo.squad.damage).ToString();
		unitStatus[(int)eSTATUSNUMBER.TEC].text 	= ((int)mySquadInfo.squad.tech).ToString();
		unitStatus[(int)eSTATUSNUMBER.SPD].text 	= ((int)mySquadInfo.squad.speed).ToString();
		unitStatus[(int)eSTATUSNUMBER.RNG].text 	= ((int)(mySquadInfo.squad.range * 10)).ToString();
		
		unitStatus[(int)eSTATUSNUMBER.AP].text 	= mySquadInfo.squad.ap.ToString();
		unitStatus[(int)eSTATUSNUMBER.LEVEL].text 	= mySquadInfo.squad.level.ToString();
		expBar.value	= mySquadInfo.squad.GetExpRatio();
		
		// 패시브
		// Strig Table 업데이트
		string passiveKey = DataInfo.GetPassiveSkillStr(mySquadInfo.squad.passive);
		
		// 이름
		skillTitle[(int)eSETNUMBER.PASSIVE].text 	= Localization.Get(passiveKey);
		// 설명
		skillDesc[(int)eSETNUMBER.PASSIVE].text 	= DataInfo.GetPassiveSkillDescStr(mySquadInfo.squad.passive, mySquadInfo.squad.passiveLevel);
		// 아이콘
		skillIcon_Squad[(int)eSETNUMBER.PASSIVE].spriteName	= ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)mySquadInfo.squad.passive];
		
		skillLevel[(int)eSETNUMBER.PASSIVE].text		= mySquadInfo.squad.passiveLevel.ToString();
		
		// 액티브
		activeSkillObj.gameObject.SetActive(true);
		// 액티브 ActiveSkill_Button_Controller.STR_ACTIVE_ICON
		string ActiveSkillStr = DataInfo.GetActiveSkillStr(mySquadInfo.activeSkillDataList[0].skillIndex);
		// 이미지
		skillIcon_Squad[(int)eSETNUMBER.ACTIVE_00].spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[(int)mySquadInfo.activeSkillDataList[0].skillIndex];		
		
		// 이름
		skillTitle[(int)eSETNUMBER.ACTIVE_00].text = Localization.Get(ActiveSkillStr);
		// 설명
		skillDesc[(int)eSETNUMBER.ACTIVE_00].text = Localization.Get(ZUtil.GetDescKey(ActiveSkillStr));
		// 레벨
		skillLevel[(int)eSETNUMBER.ACTIVE_00].text		= mySquadInfo.squad.activeList[0].level.ToString();
		
		// 클래스 아이콘
		classIcon.spriteName		= InbattleClassIcon.GetClassIconSmall(mySquadInfo.squad.squadType);
		
		MakeUnit(mySquadInfo.squad.squad);
		
		
	}
	
	/// <summary>
	/// Only buttons active at Start are found, because GetComponentsInChildren is called without
	/// includeInactive.
	/// </summary>
	void Start()
	{
		if(btnList == null)
		{
			btnList = transform.GetComponentsInChildren<UIButton>();
			for(int i = 0; i < btnList.Length; i++)
			{
				UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
			}
		}
	}
	
	void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		
		// Closing destroys each spawned display unit immediately and clears the list before
		// hiding, so the next show starts with no leftover units.
		if(senderObject.name == "Button_Close")
		{
			for(int i = 0; i < unitList.Count; i++)
			{
				DestroyImmediate(unitList[i]);
			}
			unitList.Clear();
			gameObject.SetActive(false);
		}
	}
}

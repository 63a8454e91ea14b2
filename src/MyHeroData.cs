/*
 * Keeps the player's hero roster and a separate tutorial roster, loading and saving them as one
 * stored value under PrefString.HERO_DATA. Initialize clears both lists and starts the load. The
 * reply goes to OnGetValueComplete, which builds a first-time roster when nothing is stored and
 * otherwise parses the stored string. It then fixes the main hero and finally sets isReady. Every
 * hero added goes through SetXmlData, which fills its skills and passive from the hero parser for
 * its squad type and star. SaveData writes the roster together with the main hero's prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using SimpleJSON;
using SimpleJson;

public class MyHeroData : MySquadData
{
	#region Variable

	/// <summary>
	/// The main hero's prefab. UpdateMyHero sets it, SaveData saves it under MY_HERO, and it is
	/// copied into the user info.
	/// </summary>
	private eHEROPREFAB myHero;

	#endregion

	#region Init

	public MyHeroData()
		: base()
	{
	}

	/// <summary>
	/// isReady stays false until OnGetValueComplete finishes. maxSlotCount is set to int.MaxValue,
	/// so the slot check in Add never turns a hero away.
	/// </summary>
	public override void Initialize(ZNetData newNetData)
	{
		isReady = false;
		mySquadList.Clear();
		myTutorialSquadList.Clear();
		amIHero = true;
		myNetData = newNetData;
		strPrefKey = PrefString.HERO_DATA;
		maxSlotCount = int.MaxValue;
		LoadData();
	}

	/// <summary>
	/// Forces the unit type to HERO and rolls tech speed values from the parser for the hero's type
	/// and star. It then adds the hero and saves right away.
	/// </summary>
	public void AddHero(SquadInfo squadInfo, bool isPurchased = false)
	{
		SquadInfo newSquadInfo = squadInfo;
		newSquadInfo.unitType = eUNIT.HERO;
		ZCV.m.xmlManager.GetHeroParser(squadInfo.squadType, squadInfo.star).GetRandTechSpeedRange(ref newSquadInfo);
		Add(newSquadInfo, isPurchased);		
		SaveData();		
	}
	#endregion

	#region Load/Save/Parse

	/// <summary>
	/// Builds the starting roster from the first-time parser, resetting each hero's cooldown to 0.
	/// Only the first entry gets its battle-set slots 0 to 2 set from its isSelect flag, and its
	/// PVP slots set to true.
	/// </summary>
	public override void FirsttimeLoad()
	{
		Debug.Log("FirsttimeLoad setting: " + strPrefKey);
		int selectCount = 0;
		List<SpawnSquadData> heroList = ZCV.m.firsttimeParser.heroList;
		for (int index = 0; index < heroList.Count; ++index)
		{
			eSQUAD squad = heroList[index].squad;
			eSQUADTYPE squadType = DataInfo.GetSquadType(squad);
			eHEROSTAR heroStar = heroList[index].star;

			SquadInfo squadInfo = ZCV.m.xmlManager.GetHeroParser(squadType, heroStar).GetSquadInfo(heroList[index].level);
			squadInfo.squad = squad;
			squadInfo.unitType = eUNIT.HERO;
			squadInfo.prefabIndex = heroList[index].prefabIndex;
			squadInfo.heroCooltime = 0;

			ZCV.m.xmlManager.GetHeroParser(squadType, heroStar).GetRandTechSpeedRange(ref squadInfo);
			Add(squadInfo);

			if (index == 0)
			{
				for (int i = 0; i < 3; ++i)
				{
					SetSelect(index, i, heroList[index].isSelect);
					SetPVPSelect(index, i, true);
				}
			}

			if (heroList[index].isSelect)
			{
				selectCount++;
			}
		}

		// Exactly one listed hero is expected to have isSelect set.
		if (selectCount > 1)
		{
			Debug.LogError("Select Hero Just One");
			ZDebug.Assert(false, "Select Hero Just One");
		}

		// With no selected hero, hero 0 is selected as a fallback, but only if the roster is not
		// empty.
		if (selectCount == 0)
		{
			Debug.LogError("Select Default Hero Select");
			ZDebug.Assert(false, "Select Default Hero Select");
			if (mySquadList.Count > 0)
			{
				SetSelect(0, true);
				SetPVPSelect(0, true);
			}
		}

		//튜토리얼 Squad
		TutorialInit();

		SaveData();
	}

	/// <summary>
	/// Appends to the tutorial list without clearing it. Initialize is the step that empties that
	/// list.
	/// </summary>
	void TutorialInit()
	{
		List<SpawnSquadData> tutorial_heroList = ZCV.m.firsttimeParser.tutorial_heroList;
		for (int index = 0; index < tutorial_heroList.Count; ++index)
		{
			eSQUAD squad = tutorial_heroList[index].squad;
			eSQUADTYPE squadType = DataInfo.GetSquadType(squad);
			eHEROSTAR heroStar = tutorial_heroList[index].star;

			SquadInfo squadInfo1 = ZCV.m.xmlManager.GetHeroParser(squadType, heroStar).GetSquadInfo(tutorial_heroList[index].level);
			squadInfo1.squad = squad;
			squadInfo1.unitType = eUNIT.HERO;
			squadInfo1.prefabIndex = tutorial_heroList[index].prefabIndex;
			ZCV.m.xmlManager.GetHeroParser(squadType, heroStar).GetRandTechSpeedRange(ref squadInfo1);

			Add_Tutorial(squadInfo1, tutorial_heroList[index].isSelect);
		}
	}


	/// <summary>
	/// The hero's squadType, star and level must already be set. The active skill list is rebuilt
	/// from scratch at the squad's level, and the passive conditions are copied using passiveLevel.
	/// </summary>
	public static void SetXmlData(ref MySquadInfo mySquadInfo)
	{
		int level = mySquadInfo.squad.level;
		mySquadInfo.activeSkillDataList.Clear();
		HeroParser heroParser = ZCV.m.xmlManager.GetHeroParser(mySquadInfo.squad.squadType, mySquadInfo.squad.star);
		List<eHEROACTIVESKILL> heroActiveSkillList = heroParser.GetHeroActiveSkill();
		for (int index = 0; index < heroActiveSkillList.Count; ++index)
		{
			SkillData activeSkill = ZCV.m.xmlManager.GetHeroActiveSkillParser(heroActiveSkillList[index]).GetActiveSkill(level);
			activeSkill.range = ZCV.m.xmlManager.GetHeroActiveSkillParser(heroActiveSkillList[index]).GetMainSkill().range;	//스킬 커스터마이징 값이 없어 본스킬 범위가 들어가도록 수정함
			mySquadInfo.activeSkillDataList.Add(activeSkill);
		}
		mySquadInfo.squad.passive = heroParser.GetPassive();
		mySquadInfo.conditionMain.Copy(ZCV.m.xmlManager.GetHeroParser(mySquadInfo.squad.squadType, mySquadInfo.squad.star).GetPassiveConditionMain());
		mySquadInfo.conditionSub.Copy(ZCV.m.xmlManager.GetHeroParser(mySquadInfo.squad.squadType, mySquadInfo.squad.star).GetPassiveCondition(mySquadInfo.squad.passiveLevel));
	}

	/// <summary>
	/// An index at or past the end of the list only logs an error and changes nothing.
	/// </summary>
	public void SetHeroCooltime(int heroIndex, int second)
	{
		if (heroIndex < mySquadList.Count) {
			mySquadList[heroIndex].squad.heroCooltime = second;
		} else {
			Debug.LogError("INDEX EXCEPTION");
		}
	}

	/// <summary>
	/// An index at or past the end logs an error and returns 0.
	/// </summary>
	public int GetHeroCooltime(int heroIndex)
	{
		int cooltime = 0;
		if (heroIndex < mySquadList.Count) {
			cooltime = mySquadList[heroIndex].squad.heroCooltime;
		} else {
			Debug.LogError("INDEX EXCEPTION");
		}
		return cooltime;
	}

	/// <summary>
	/// A null squad, or a full roster, is ignored with no log. Purchased heroes start with every
	/// battle-set and PVP selection cleared. The index is the list position before appending, so
	/// the third hero added gets index 2.
	/// </summary>
	public void Add(SquadInfo newSquad, bool isPurchased = false)
	{
		if (newSquad != null && mySquadList.Count < maxSlotCount)
		{
			MySquadInfo mySquadInfo = new MySquadInfo();
			mySquadInfo.squad = newSquad;

			if (isPurchased)
			{
				for (int i = 0; i < mySquadInfo.isBattleSetSelected.Length; ++i)
				{
					mySquadInfo.isBattleSetSelected[i] = false;
				}
				for (int i = 0; i < mySquadInfo.isPVPBattleSetSelected.Length; ++i)
				{
					mySquadInfo.isPVPBattleSetSelected[i] = false;
				}
			}

			SetXmlData(ref mySquadInfo);
			mySquadInfo.index = mySquadList.Count;
			mySquadList.Add(mySquadInfo);
		}
	}

	/// <summary>
	/// Only battle-set slots 0 to 2 take isSelected. PVP selections are left untouched.
	/// </summary>
	public void Add_Tutorial(SquadInfo newSquad, bool isSelected)
	{
		if (newSquad != null && myTutorialSquadList.Count < maxSlotCount)
		{
			MySquadInfo mySquadInfo = new MySquadInfo();
			mySquadInfo.squad = newSquad;

			for (int i = 0; i < 3; ++i)
			{
				mySquadInfo.isBattleSetSelected[i] = isSelected;
			}

			SetXmlData(ref mySquadInfo);
			mySquadInfo.index = myTutorialSquadList.Count;
			myTutorialSquadList.Add(mySquadInfo);
		}
	}

	public override void LoadData(OnNetCompleteDelegate onComplete = null)
	{
		// The callback is stored here, not invoked.
		onCompleteLoad = onComplete;
		GetNetworkData(strPrefKey);
	}

	/// <summary>
	/// Sends two entries in one request: the roster text under strPrefKey and the main hero's enum
	/// name under MY_HERO.
	/// </summary>
	public override void SaveData(OnNetCompleteDelegate onComplete = null)
	{
		onCompleteSave = onComplete;
		Dictionary<string, string> saveDataParams = new Dictionary<string, string>();
		saveDataParams.Add(strPrefKey, ToString());
		saveDataParams.Add(PrefString.MY_HERO, myHero.ToString());
		SetNetworkData(saveDataParams);
	}

	public override void OnGetValueComplete(JsonObject result)
	{
		Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);

		string tmpStr = null;
		if (result.ContainsKey(strPrefKey))
		{
			//TryGetString: 키값이 없어도 null값 보내줌(크래시 방지용)
			tmpStr = ZUtil.TryGetString(strPrefKey, result);
		}

		// A missing key and an empty value both lead to first-time setup.
		if (string.IsNullOrEmpty(tmpStr))
		{
			FirsttimeLoad();
		}
		else
		{
			Parse(tmpStr);
		}

		// 장착되고 있는 용사가 있으면 유저 정보의 용사도 셋팅
		UpdateMyHero();

		isReady = true;
	}

	/// <summary>
	/// The first hero with heroMainSelected above 0 becomes the main hero. isFindAny stays true
	/// only when no such hero exists. In that case hero 0 is marked as main and the roster is
	/// saved. With an empty roster, myHero keeps its current value.
	/// </summary>
	public void UpdateMyHero()
	{
		bool isFindAny = true;
		for (int i = 0; i < mySquadList.Count; ++i)
		{
			MySquadInfo mySquadInfo = mySquadList[i];
			if (mySquadInfo.squad.heroMainSelected > 0)
			{
				myHero = (eHEROPREFAB)mySquadInfo.squad.prefabIndex;
				isFindAny = false;
				break;
			}
		}

		if (isFindAny && mySquadList.Count > 0)
		{
			mySquadList[0].squad.heroMainSelected = 1;
			myHero = (eHEROPREFAB)mySquadList[0].squad.prefabIndex;
			SaveData();
		}

		// 현재는 한번이라도 메인에 할당되어 있던 용사는 세이브 파일에 존재한다.
		ZCV.m.myUserInfo.GetMyUserInfo().myHero = myHero;
	}

	/// <summary>
	/// After refilling the roster, each hero's stored squadType is checked against the type derived
	/// from its prefabIndex. A mismatched hero takes the new type and gets its skill data reloaded
	/// for it, and the roster is saved once if any hero changed.
	/// </summary>
	protected override void Parse(string strData)
	{
		mySquadList.Clear();
		ParseData(strData, ref mySquadList, true);

		//튜토리얼 Squad
		TutorialInit();

		bool isSave = false;
		for (int i = 0; i < mySquadList.Count; ++i)
		{
			MySquadInfo mySquadInfo = mySquadList[i];
			eSQUADTYPE newSquadType = PrefabInfo.GetSquadType((eHEROPREFAB)mySquadInfo.squad.prefabIndex);
			if (newSquadType != mySquadInfo.squad.squadType)
			{
				mySquadInfo.squad.squadType = newSquadType;
				SetXmlData(ref mySquadInfo);
				mySquadInfo.squad.unitType = eUNIT.HERO;
				isSave = true;
			}
		}
		if (isSave)
		{
			SaveData();
		}
	}

	/// <summary>
	/// Read and write failures go to ZCV.NetDataError. A successful write only logs, and
	/// onCompleteSave is not called in this class.
	/// </summary>
	public override void OnGetValError(JsonObject result)
	{
		Debug.LogError("OnGetValError: " + strPrefKey);
		ZCV.NetDataError();
	}

	public override void OnSetValueComplete(JsonObject result)
	{
		Debug.Log("OnSetValueComplete: " + strPrefKey);
	}

	public override void OnSetValError(JsonObject result)
	{		
		Debug.LogError("OnSetValError: " + strPrefKey);
		ZCV.NetDataError();
	}
	#endregion
}

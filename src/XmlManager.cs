////////////////////////////////////////////////////////////////////////////////
//
// @module 최상위 로드
// @description 로드의 필요한 모든 XML을 보유한다.
//
////////////////////////////////////////////////////////////////////////////////
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class XmlManager : MonoBehaviour
{
	/// <summary>
	/// Entry n is the file loaded for eXMLDATA value n: Initialize walks this array from 0 to
	/// eXMLDATA.MAX and appends each parser to xmlDataList in that order, so getters can index the
	/// list by enum value.
	/// </summary>
	private static string[] STR_DATA_FILE = 
	{
		"playinfo",
		"commander",
		"condition",
		"addon/weapon",
		"addon/gear",
		"obstacle",
		"dialog_script",
		"iap",		
	};

	/// <summary>
	/// Paired with eXMLDATAExt the same way, filling xmlExtDataList.
	/// </summary>
	private static string[] STR_DATA_FILE_EXT = 
	{
		"shop",
		"license",
		"heroOlympic",
	};

	/// <summary>
	/// Indexed by eSQUAD_FILE; each prefix is followed by an eSQUADTYPE name, giving one file per
	/// file kind and squad type.
	/// </summary>
	private static string[] STR_SQUAD_FILE = 
	{
		"squad_",
		"manual_",
	};

	/// <summary>
	/// Each skill file name is this prefix plus the skill enum value's name, placed under that
	/// skill kind's base location.
	/// </summary>
	private static string STR_ACTIVESKILL_FILE = "active_";
	private static string STR_PASSIVESKILL_FILE = "passive_";
	private static string STR_HEROACTIVESKILL_FILE = "heroactive_";

	#region Members
	#region Public
	public bool isReady = false;
	#endregion

	#region Private

	/// <summary>
	/// Typed references to parsers that also sit in the lists below, set when Initialize creates
	/// them.
	/// </summary>
	private	PlayInfoParser	playInfoParser;
	private ScriptParser scriptParser;
	private HeroOlympicParser heroOlympicParser;

	private List<XmlParser> xmlDataList = new List<XmlParser>();
	private List<XmlParserExt> xmlExtDataList = new List<XmlParserExt>();

	/// <summary>
	/// Indexed first by eSQUAD_FILE, then by eSQUADTYPE.
	/// </summary>
	private XmlParser[][] squadDataList;
	/// <summary>
	/// Indexed by squad type, then by star, with star 0 read from the file numbered 1.
	/// </summary>
	private HeroParser[][] heroDataList;
	/// <summary>
	/// Indexed by world, then by squad type; every entry is created as a SquadParser.
	/// </summary>
	private XmlParser[][] enemyDataList;
	/// <summary>
	/// One squad-by-star boss table per world, appended in world order during Initialize.
	/// </summary>
	public List<HeroParser[][]> bossWorldList = new List<HeroParser[][]>();
	/// <summary>
	/// Each world's pass replaces this reference, so after Initialize it points at the last world's
	/// table; GetBossParser reads only that table, and GetBossParser_World uses it just for a
	/// length check, which matches every world because all rows have eHEROSTAR.MAX entries.
	/// </summary>
	private HeroParser[][] bossDataList;

	// 스킬 데이터 추가
	private List<SkillParser> activeSkillDataList = new List<SkillParser>();
	private List<SkillParser> passiveSkillDataList = new List<SkillParser>();
	private List<SkillParser> heroActiveSkillDataList = new List<SkillParser>();

	#endregion
	#endregion

	#region Function

	public IAPParser GetIAPParser()
	{
		// The cast yields null if the stored parser is not an IAPParser; Initialize stores one for
		// eXMLDATA.IAP.
		return GetXmlDataParser(eXMLDATA.IAP) as IAPParser;
	}

	public ShopItemParser GetShopParser()
	{
		return GetXmlExtDataParser(eXMLDATAExt.SHOP) as ShopItemParser;
	}

	public LicenseParser GetLicenseParser()
	{
		return GetXmlExtDataParser(eXMLDATAExt.LICENSE) as LicenseParser;
	}

	public XmlParserExt GetXmlExtDataParser(eXMLDATAExt whatData)
	{
		return xmlExtDataList[(int)whatData];
	}

	public ConditionDataParser GetConditionParser()
	{
		return xmlDataList[(int)eXMLDATA.CONDITION] as ConditionDataParser;
	}

	
	public CommanderParser GetCommanderParser()
	{
		return xmlDataList[(int)eXMLDATA.COMMANDER] as CommanderParser;
	}

	public AddonParser GetAddonParser(eADDON itemType)
	{
		// Weapon items map to the weapon file, all others to the gear file.
		if(AddonInfo.IsWeaponary(itemType) == true)
		{
			return xmlDataList[(int)eXMLDATA.ADDON_WEAPON] as AddonParser;
		}
		else
		{
			return xmlDataList[(int)eXMLDATA.ADDON_GEAR] as AddonParser;
		}
	}
	
	public AddonParser GetAddonParser(eADDONTYPE type)
	{
		// Only WEAPON selects the weapon file; GEAR_01 and every other type, including unlisted
		// ones, get the gear file.
		switch(type)
		{
			case eADDONTYPE.WEAPON:
				return xmlDataList[(int)eXMLDATA.ADDON_WEAPON] as AddonParser;
			case eADDONTYPE.GEAR_01:
				return xmlDataList[(int)eXMLDATA.ADDON_GEAR] as AddonParser;
			default:
				break;
		}
		return xmlDataList[(int)eXMLDATA.ADDON_GEAR] as AddonParser;
	}
	
	public ObstacleParser GetObstacleParser()
	{
		return xmlDataList[(int)eXMLDATA.OBSTACLE] as ObstacleParser;
	}

	public XmlParser GetXmlDataParser(eXMLDATA whatData)
	{
		return xmlDataList[(int)whatData];
	}

	public PlayInfoParser GetPlayInfoParser()
	{
		return playInfoParser;
	}

	public ScriptParser GetScriptParser()
	{
		return scriptParser;
	}

	public HeroOlympicParser GetHeroOlympicParser()
	{
		return heroOlympicParser;
	}

	public PlayInfo	GetPlayInfo()
	{
		// Needs Initialize to have run, since playInfoParser is only assigned there.
		return playInfoParser.playInfo;
	}

	public SkillParser GetActiveSkillParser(eACTIVESKILL whatSkill)
	{
		ZDebug.Assert(whatSkill >= 0 && whatSkill < eACTIVESKILL.MAX, null);
		// Each skill list holds one parser per enum value below MAX, so the value is the list
		// index; an index outside the list throws.
		return activeSkillDataList[(int)whatSkill];
	}

	public SkillParser GetPassiveSkillParser(ePASSIVESKILL whatSkill)
	{
		ZDebug.Assert(whatSkill >= 0 && whatSkill < ePASSIVESKILL.MAX, null);
		return passiveSkillDataList[(int)whatSkill];
	}

	public SkillParser GetHeroActiveSkillParser(eHEROACTIVESKILL whatSkill)
	{
		ZDebug.Assert(whatSkill >= 0 && whatSkill < eHEROACTIVESKILL.MAX, null);
		return heroActiveSkillDataList[(int)whatSkill];
	}

	public HeroParser GetHeroParser(eSQUADTYPE whatType, eHEROSTAR whatStar)
	{
		// Only the star is range-checked; a star beyond the row reaches the failed assert and the
		// method returns null.
		if((int)whatStar < heroDataList[(int)whatType].Length)
			return heroDataList[(int)whatType][(int)whatStar];

		ZDebug.Assert(false, "GetHeroParser index failed");
		
		return null;
	}

	public XmlParser GetSquadFileParser(eSQUAD_FILE whatData, eSQUADTYPE whatType)
	{
		// No range check: both indexes go straight into the arrays built by Initialize.
		return  squadDataList[(int)whatData][(int)whatType];
	}

	public SquadParser GetSquadParser(eSQUADTYPE whatType)
	{
		return GetSquadFileParser(eSQUAD_FILE.SQUAD, whatType) as SquadParser;
	}

	public SquadParser GetEnemyParser(eWORLD worldtype, eSQUADTYPE squadType)
	{
		// Initialize stores only SquadParser objects here, so the cast does not turn a created
		// entry into null.
		return enemyDataList[(int)worldtype][(int)squadType] as SquadParser;
	}

	public HeroParser GetBossParser_World(eSQUADTYPE whatType, eHEROSTAR whatStar, eWORLD world)
	{
		// The world picks a table in bossWorldList, whose positions follow the order Initialize
		// appended them, from eWORLD.NORMAL upward.
		if ((int)whatStar < bossDataList[(int)whatType].Length)
			return bossWorldList[(int)world][(int)whatType][(int)whatStar];

		ZDebug.Assert(false, "GetBossParser_World index failed");

		return null;
	}
	public HeroParser GetBossParser(eSQUADTYPE whatType, eHEROSTAR whatStar)
	{
		if((int)whatStar < bossDataList[(int)whatType].Length)
			return bossDataList[(int)whatType][(int)whatStar];

		ZDebug.Assert(false, "GetHeroParser index failed");
		
		return null;
	}

	public ManualParser	GetManualParser(eSQUADTYPE whatType)
	{
		return GetSquadFileParser (eSQUAD_FILE.MANUAL, whatType) as ManualParser;
	}

	public virtual void Initialize()
	{
		// Cleared at the start and set again only by ReadyCheck once every parser reports ready.
		isReady = false;
		// One builder is reused for every path; each path starts by setting Length to 0, which
		// empties it.
		StringBuilder strBuilder = new StringBuilder ();
		GameObject rootObject;

		{
			XmlParser xmlParserInfo;
			for(int cnt = 0; cnt < (int)eXMLDATA.MAX; ++cnt)
			{
				strBuilder.Length = 0;
				strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
				strBuilder.Append(STR_DATA_FILE[cnt]);
				
				rootObject = new GameObject();
				rootObject.transform.parent = this.transform;
				// Picks the parser subclass for the file kind; ADDON_WEAPON and ADDON_GEAR share
				// AddonParser and differ only by file.
				switch((eXMLDATA)cnt)
				{
					case eXMLDATA.PLAYINFO:
						xmlParserInfo = rootObject.AddComponent<PlayInfoParser>();
						playInfoParser = xmlParserInfo as PlayInfoParser;
						break;
					case eXMLDATA.COMMANDER:
						xmlParserInfo = rootObject.AddComponent<CommanderParser>();
						break;
					case eXMLDATA.CONDITION:
						xmlParserInfo = rootObject.AddComponent<ConditionDataParser>();
						break;
					case eXMLDATA.ADDON_WEAPON:
					case eXMLDATA.ADDON_GEAR:
						xmlParserInfo = rootObject.AddComponent<AddonParser>();
						break;
					case eXMLDATA.OBSTACLE:
						xmlParserInfo = rootObject.AddComponent<ObstacleParser>();
						break;
					case eXMLDATA.SCRIPT:
						xmlParserInfo = rootObject.AddComponent<ScriptParser>();
						scriptParser = xmlParserInfo.GetComponent<ScriptParser>();
						// The language is set before the parser's own Initialize call further down
						// starts loading.
						scriptParser.SetLanguage(Localization.GetSelectedLanguage());
						break;
					case eXMLDATA.IAP:
						// Only the IAP path gets the device suffix and extension; the other data
						// paths stay as base location plus file name.
						strBuilder.Append(StaticString.STR_DEVICE_POST);
						strBuilder.Append(StaticString.STR_XML_EXTENSION);
						xmlParserInfo = rootObject.AddComponent<IAPParser>();
						break;
					default:
						xmlParserInfo = rootObject.AddComponent<XmlParser>();
						break;
				}
				// Named after the switch so the IAP object's name carries the added suffix.
				rootObject.name = strBuilder.ToString();
				xmlParserInfo.Initialize(strBuilder.ToString());
				xmlDataList.Add(xmlParserInfo);
			}
		}
		{
			XmlParserExt xmlParserInfo;
			for(int cnt = 0; cnt < (int)eXMLDATAExt.MAX; ++cnt)
			{
				strBuilder.Length = 0;
				strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
				strBuilder.Append(STR_DATA_FILE_EXT[cnt]);
				
				rootObject = new GameObject(strBuilder.ToString());
				rootObject.transform.parent = this.transform;
				switch((eXMLDATAExt)cnt)
				{
					case eXMLDATAExt.SHOP:
						xmlParserInfo = rootObject.AddComponent<ShopItemParser>();
						break;
					case eXMLDATAExt.LICENSE:
						xmlParserInfo = rootObject.AddComponent<LicenseParser>();
						break;
					case eXMLDATAExt.HERO_OLYMPIC:
						xmlParserInfo = rootObject.AddComponent<HeroOlympicParser>();
						heroOlympicParser = xmlParserInfo.GetComponent<HeroOlympicParser>();
						break;
					default:
						xmlParserInfo = rootObject.AddComponent<XmlParserExt>();
						break;
				}
				
				xmlParserInfo.Initialize(strBuilder.ToString());
				xmlExtDataList.Add(xmlParserInfo);
			}
		}

		// squad parser
		squadDataList = new XmlParser[(int)eSQUAD_FILE.MAX][];
		for(int dataIndex = 0; dataIndex < (int)eSQUAD_FILE.MAX; ++dataIndex)
		{
			squadDataList[dataIndex] = new XmlParser[(int)eSQUADTYPE.MAX];
			for(int squad = 0; squad < (int)eSQUADTYPE.MAX; ++squad)
			{
				strBuilder.Length = 0;
				strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
				strBuilder.Append(STR_SQUAD_FILE[dataIndex]);
				// Appending an enum adds its name, so the path ends with the squad type's name
				// after the prefix.
				strBuilder.Append((eSQUADTYPE)squad);
				
				rootObject = new GameObject(strBuilder.ToString());
				rootObject.transform.parent = this.transform;


				switch((eSQUAD_FILE)dataIndex)
				{
				case eSQUAD_FILE.SQUAD: //squad_
					squadDataList[dataIndex][squad] = rootObject.AddComponent<SquadParser>();
					break;
				case eSQUAD_FILE.MANUAL:
					squadDataList[dataIndex][squad] = rootObject.AddComponent<ManualParser>();
					break;
				default:
					squadDataList[dataIndex][squad] = rootObject.AddComponent<XmlParser>();
					break;
				}
				
				squadDataList[dataIndex][squad].Initialize(strBuilder.ToString());
			}
		}

		heroDataList = new HeroParser[(int)eSQUADTYPE.MAX][];
		for(eSQUADTYPE warrior = eSQUADTYPE.WARRIOR; warrior < eSQUADTYPE.MAX; warrior++)
		{
			heroDataList[(int)warrior] = new HeroParser[(int)eHEROSTAR.MAX];

			for (int star = 0; star < (int)eHEROSTAR.MAX; ++star)
			{
				
				strBuilder.Length = 0;
				strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
				strBuilder.Append(StaticString.STR_KEY_HERO);
				// Star numbers in file names start at 1: star index 0 formats as 1, index 1 as 2.
				strBuilder.AppendFormat(StaticString.STR_HERO_FILE_FORMAT, warrior, (star + 1));


				rootObject = new GameObject(strBuilder.ToString());
				rootObject.transform.parent = this.transform;
				heroDataList[(int)warrior][star] = rootObject.AddComponent<HeroParser>();
				// Hero parsers get their star before loading; the boss parsers built below never
				// call SetStar.
				heroDataList[(int)warrior][star].SetStar((eHEROSTAR)star);
				heroDataList[(int)warrior][star].Initialize(strBuilder.ToString());
			}

		}
	
		//World Enemy Parser
		enemyDataList = new XmlParser[(int)eWORLD.MAX][];
		for (eWORLD w = eWORLD.NORMAL; w < eWORLD.MAX; w++)
		{
			//Normal Enemies
			enemyDataList[(int)w] = new XmlParser[(int)eSQUADTYPE.MAX];

			for (int squad = 0; squad < (int)eSQUADTYPE.MAX; ++squad)
			{
				strBuilder.Length = 0;
				strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
				strBuilder.Append(StaticString.STR_KEY_ENEMY);

				strBuilder.Append(StaticString.STR_STAGE_PREFIX[(int)w]);

				// Each world's enemy file is the enemy key and world prefix followed by /enemy_
				// and the squad type name.
				strBuilder.Append("/enemy_");

				strBuilder.Append((eSQUADTYPE)squad);

				rootObject = new GameObject(strBuilder.ToString());
				rootObject.transform.parent = this.transform;
				enemyDataList[(int)w][squad] = rootObject.AddComponent<SquadParser>();
				
				enemyDataList[(int)w][squad].Initialize(strBuilder.ToString());
			}

			//Bosses
			bossDataList = new HeroParser[(int)eSQUADTYPE.MAX][];
			// Added before filling; the list stores the array reference, so the entries set below
			// appear in bossWorldList.
			bossWorldList.Add(bossDataList);
			for (eSQUADTYPE warrior = eSQUADTYPE.WARRIOR; warrior < eSQUADTYPE.MAX; warrior++)
			{
				bossDataList[(int)warrior] = new HeroParser[(int)eHEROSTAR.MAX];

				for (int star = 0; star < (int)eHEROSTAR.MAX; ++star)
				{
					
					strBuilder.Length = 0;
					strBuilder.Append(ZCV.STR_BASE_LOCATION_DATA);
					strBuilder.Append(StaticString.STR_KEY_ENEMY);
					strBuilder.Append(StaticString.STR_STAGE_PREFIX[(int)w]);
					strBuilder.Append("/");
					strBuilder.Append(StaticString.STR_KEY_BOSS);
					// Boss files follow the world prefix, a slash and the boss key, numbered by
					// star + 1 like hero files.
					strBuilder.AppendFormat(StaticString.STR_HERO_FILE_FORMAT, warrior, (star + 1));

					rootObject = new GameObject(strBuilder.ToString());
					rootObject.transform.parent = this.transform;
					bossDataList[(int)warrior][star] = rootObject.AddComponent<HeroParser>();
					
					bossDataList[(int)warrior][star].Initialize(strBuilder.ToString());
				}		
			}
		}

		// 스킬 데이터 추가 
		for(int actSkillIndex = 0; actSkillIndex < (int)eACTIVESKILL.MAX; ++actSkillIndex)
		{
			strBuilder.Length = 0;
			strBuilder.Append(ZCV.STR_BASE_LOCATION_ACTIVE);
			strBuilder.Append(STR_ACTIVESKILL_FILE);
			strBuilder.Append((eACTIVESKILL)actSkillIndex);
			
			rootObject = new GameObject(strBuilder.ToString());
			rootObject.transform.parent = this.transform;
			SkillParser skillParser = rootObject.AddComponent<SkillParser>();
			// skillIndex is set before Initialize; it equals the enum value, which is also the
			// parser's list position.
			skillParser.skillIndex = actSkillIndex;
			skillParser.Initialize(strBuilder.ToString());

			activeSkillDataList.Add(skillParser);
		}

		for(int actSkillIndex = 0; actSkillIndex < (int)ePASSIVESKILL.MAX; ++actSkillIndex)
		{
			strBuilder.Length = 0;
			strBuilder.Append(ZCV.STR_BASE_LOCATION_PASSIVE);
			strBuilder.Append(STR_PASSIVESKILL_FILE);
			strBuilder.Append((ePASSIVESKILL)actSkillIndex);
			
			rootObject = new GameObject(strBuilder.ToString());
			rootObject.transform.parent = this.transform;
			SkillParser skillParser = rootObject.AddComponent<SkillParser>();
			skillParser.skillIndex = actSkillIndex;
			skillParser.Initialize(strBuilder.ToString());

			passiveSkillDataList.Add(skillParser);
		}

		for(int actSkillIndex = 0; actSkillIndex < (int)eHEROACTIVESKILL.MAX; ++actSkillIndex)
		{
			strBuilder.Length = 0;
			strBuilder.Append(ZCV.STR_BASE_LOCATION_HERO_ACTIVE);
			strBuilder.Append(STR_HEROACTIVESKILL_FILE);
			strBuilder.Append((eHEROACTIVESKILL)actSkillIndex);
			
			rootObject = new GameObject(strBuilder.ToString());
			rootObject.transform.parent = this.transform;
			SkillParser skillParser = rootObject.AddComponent<SkillParser>();
			skillParser.skillIndex = actSkillIndex;
			skillParser.Initialize(strBuilder.ToString());

			heroActiveSkillDataList.Add(skillParser);
		}

		// Started only after every parser exists, so the lists and arrays ReadyCheck walks are
		// complete.
		StartCoroutine(ReadyCheck());
	}

	IEnumerator ReadyCheck()
	{
		bool allReady = false;
		// Each pass scans every group; a not-ready parser ends only its own innermost loop, marks
		// the pass failed, and scanning continues with the next group.
		while(allReady == false)
		{
			allReady = true;
			for(int i = 0; i < xmlDataList.Count; ++i)
			{
				if(xmlDataList[i].IsReady() == false)
				{
					allReady = false;
					break;
				}
				// Each ready parser costs one frame, so a pass over N ready parsers waits at least
				// N frames.
				yield return new WaitForEndOfFrame();
			}

			for(int i = 0; i < xmlExtDataList.Count; ++i)
			{
				if(xmlExtDataList[i].IsReady() == false)
				{
					allReady = false;
					break;
				}
				yield return new WaitForEndOfFrame();
			}

			for(int i = 0; i < (int)eSQUAD_FILE.MAX; ++i)
			{
				for(int squad = 0; squad < (int)eSQUADTYPE.MAX; ++squad)
				{
					if(squadDataList[i][squad].IsReady() == false)
					{
						allReady = false;
						break;
					}
					yield return new WaitForEndOfFrame();
				}
			}

			for(int i = 0; i < (int)eACTIVESKILL.MAX; ++i)
			{
				if(activeSkillDataList[i].IsReady() == false)
				{
					allReady = false;
					break;
				}
				yield return new WaitForEndOfFrame();
			}

			for(int i = 0; i < (int)eHEROACTIVESKILL.MAX; ++i)
			{
				if(heroActiveSkillDataList[i].IsReady() == false)
				{
					allReady = false;
					break;
				}
				yield return new WaitForEndOfFrame();
			}

			for(int i = 0; i < (int)ePASSIVESKILL.MAX; ++i)
			{
				if(passiveSkillDataList[i].IsReady() == false)
				{
					allReady = false;
					break;
				}
				yield return new WaitForEndOfFrame();
			}

			for(int squad = 0; squad < (int)eSQUADTYPE.MAX; ++squad)
			{
				for(int star = 0; star < (int)eHEROSTAR.MAX; ++star)
				{
					if(heroDataList[squad][star].IsReady() == false)
					{
						allReady = false;
						break;
					}
					yield return new WaitForEndOfFrame();
				}
			}

			for(int w = 0; w < (int)eWORLD.MAX; ++w)
			{
				for(int squad = 0; squad < (int)eSQUADTYPE.MAX; ++squad)
				{
					if(enemyDataList[w][squad].IsReady() == false)
					{
						allReady = false;
						break;
					}
					yield return new WaitForEndOfFrame();

					// Boss parsers for a squad are checked only after that squad's enemy parser
					// reports ready; a not-ready enemy parser ends the squad loop for that world.
					for(int star = 0; star < (int)eHEROSTAR.MAX; ++star)
					{
						if(bossWorldList[w][squad][star].IsReady() == false)
						{
							allReady = false;
							// This break leaves only the star loop, so the next squad of the same
							// world is still checked.
							break;
						}
						yield return new WaitForEndOfFrame();
					}
				}
			}

			// One extra frame between failed passes before scanning again.
			if(allReady == false)
				yield return new WaitForEndOfFrame();
		}
		// Set only after one full pass finds every parser ready; only Initialize clears it again.
		isReady = true;
	}

	void Start()
	{
		// Initialize is virtual, so a subclass override runs here.
		Initialize();
	}

	#endregion

}

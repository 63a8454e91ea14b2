/*
 * Turns a parsed XML table into settings for a hero olympic mode: one game-info record and a list
 * of enemy records with loot. Initialize hooks OnParseDone into the base parser's completion
 * callback. OnParseDone rebuilds the data and then fires onComplete, so the getters are meant to
 * be read only after that callback. GetEnemyInfo and GetHeroDamage fall back to the last entry
 * when an index is past the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroOlympicParser : XmlParserExt
{
	/// <summary>
	/// Raised after every parse, including one that finds no entries; in that case gameInfo is not
	/// replaced and can still be null.
	/// </summary>
	public OnCompelteDelegate onComplete = null;
	
	private HeroOlympicGameInfo gameInfo = null;
	/// <summary>
	/// Cleared at the start of each parse and refilled in element order, so indexes follow the
	/// order of the hp elements in the file.
	/// </summary>
	private List<HeroOlympicEnemyInfo> enemyInfo = new List<HeroOlympicEnemyInfo>();
	
	/// <summary>
	/// An index at or past the end is clamped to the last entry; with 5 enemies, index 7 returns
	/// enemyInfo[4].
	/// </summary>
	public HeroOlympicEnemyInfo GetEnemyInfo(int index)
	{
		if (index >= enemyInfo.Count)
		{
			index = enemyInfo.Count - 1;
		}
		
		return enemyInfo[index];
	}
	
	public int GetEnemyInfoCount()
	{
		return enemyInfo.Count;
	}
	
	public HeroOlympicGameInfo GetGameInfo()
	{
		return gameInfo;
	}
	
	/// <summary>
	/// The level indexes heroDamage directly, and levels beyond the list reuse the final value;
	/// with damages {10, 20, 30}, level 10 yields 30.
	/// </summary>
	public int GetHeroDamage(int level)
	{
		int damage = 0;
		
		if (level < gameInfo.heroDamage.Count)
		{
			damage = gameInfo.heroDamage[level];
		}
		else
		{
			damage = gameInfo.heroDamage[gameInfo.heroDamage.Count - 1];
		}
		
		return damage;
	}
	
	public override void Initialize(string newFileName)
	{
		// Assigned before base.Initialize so the callback is already in place when the parse
		// completes.
		onParseDone = OnParseDone;
		
		base.Initialize(newFileName);
	}
	
	private void OnParseDone(XmlParserExt parser)
	{
		enemyInfo.Clear();
		
		if (parser.GetCount() <= 0)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			
			return;
		}
		
		// Built in a local and stored in the field only after the loop, so the field never holds a
		// half-filled game info.
		HeroOlympicGameInfo gameInfo = new HeroOlympicGameInfo();
		string[] atts = parser.GetKeys();
		
		for (int i = 0; i < atts.Length; i++)
		{
			// Each element is classified by the first of hero_cooldown, damage or hp that is
			// nonzero. An element carrying both hero_cooldown and damage therefore counts only as
			// game info, and an element with none of them is ignored.
			if (GetIntElementAttribute(i, "hero_cooldown", 0) != 0)
			{
				gameInfo.heroCooltime = GetIntElementAttribute(i, "hero_cooldown", 0);
				gameInfo.playtime = GetIntElementAttribute(i, "playtime", 0);
				
				// Child values of the game-info element give dummy heroes and their levels as
				// pairs at matching positions in the two lists.
				int count = parser.GetElementCount(i);
				
				for (int l = 0; l < count; l++)
				{
					gameInfo.dummyHero.Add(ZUtil.ParseEnum<eHEROPREFAB>(GetValueAt(i, l, "dummy_hero", string.Empty)));
					gameInfo.dummyHero_Level.Add(GetIntValueAt(i, l, "level", 0));
				}
			}
			else if (GetIntElementAttribute(i, "damage", 0) != 0)
			{
				// Each damage element appends one entry, so its position in the list is the level
				// that GetHeroDamage looks up.
				gameInfo.heroDamage.Add(GetIntElementAttribute(i, "damage", 0));
			}
			else if (GetIntElementAttribute(i, "hp", 0) != 0)
			{
				HeroOlympicEnemyInfo info = new HeroOlympicEnemyInfo();
				
				info.enemy = ZUtil.ParseEnum<eENEMY>(GetElementAttribute(i, "enemy", string.Empty));
				info.hp = GetIntElementAttribute(i, "hp", 0);
				info.gold = GetIntElementAttribute(i, "gold", 0);
				info.exp = GetIntElementAttribute(i, "exp", 0);
				info.valor = GetIntElementAttribute(i, "valor", 0);
				
				int count = parser.GetElementCount(i);
				
				for (int l = 0; l < count; l++)
				{
					LootData lootData = new LootData();
					
					lootData.itemType = ZUtil.ParseEnum<eITEM>(GetValueAt(i, l, "loot", string.Empty));
					
					string type = GetValueAt(i, l, "subtype", string.Empty);
					
					// The subtype string is parsed with the enum that matches the loot item type;
					// item types without a subtype enum store 0.
					switch (lootData.itemType)
					{
					case eITEM.LICENSE:
						{
							lootData.subType = (int)ZUtil.ParseEnum<eLICENSE>(type);
						}
						break;
					case eITEM.MANUAL:
						{
							lootData.subType = (int)ZUtil.ParseEnum<eMANUAL>(type);
						}
						break;
					case eITEM.ADDON:
						{
							lootData.subType = (int)ZUtil.ParseEnum<eADDON>(type);
						}
						break;
					case eITEM.MATERIAL:
						{
							lootData.subType = (int)ZUtil.ParseEnum<eMATERIAL>(type);
						}
						break;
					default:
						{
							lootData.subType = 0;
						}
						break;
					}
					
					lootData.count = GetIntValueAt(i, l, "count", 0);
					
					info.lootData.Add(lootData);
				}
				
				this.enemyInfo.Add(info);
			}
		}
		
		this.gameInfo = gameInfo;
		
		if (onComplete != null)
		{
			onComplete();
		}
	}
	
	private void TestLog()
	{
		Debug.Log("gameInfo.heroCooltime : " + gameInfo.heroCooltime);
		Debug.Log("gameInfo.playtime : " + gameInfo.playtime);
		
		for (int i = 0; i < gameInfo.dummyHero.Count; i++)
		{
			Debug.Log("gameInfo.dummyHero : " + gameInfo.dummyHero[i] + " gameInfo.dummyHero_Level : " + gameInfo.dummyHero_Level[i]);
		}
		
		for (int i = 0; i < gameInfo.heroDamage.Count; i++)
		{
			Debug.Log("gameInfo.heroDamage : " + gameInfo.heroDamage[i]);
		}
		
		for (int i = 0; i < enemyInfo.Count; i++)
		{
			Debug.Log("enemy : " + enemyInfo[i].enemy +
						" hp : " + enemyInfo[i].hp +
						" gold : " + enemyInfo[i].gold +
						" exp : " + enemyInfo[i].exp +
						" valor : " + enemyInfo[i].valor);
			
			for (int j = 0; j < enemyInfo[i].lootData.Count; j++)
			{
				Debug.Log("itemType : " + enemyInfo[i].lootData[j].itemType +
							" subType : " + enemyInfo[i].lootData[j].subType +
							" count : " + enemyInfo[i].lootData[j].count);
			}
		}
	}
}
/// <summary>
/// dummyHero and dummyHero_Level are parallel lists, filled together with one entry each per child
/// element.
/// </summary>
public class HeroOlympicGameInfo
{
	public int playtime = 0;
	public int heroCooltime = 0;
	public List<eHEROPREFAB> dummyHero = new List<eHEROPREFAB>();
	public List<int> dummyHero_Level = new List<int>();
	public List<int> heroDamage = new List<int>();
}
public class HeroOlympicEnemyInfo
{
	/// <summary>
	/// MAX remains the value until a parse sets the enemy.
	/// </summary>
	public eENEMY enemy = eENEMY.MAX;
	public int hp = 0;
	public int gold = 0;
	public int exp = 0;
	public int valor = 0;
	public List<LootData> lootData = new List<LootData>();
}

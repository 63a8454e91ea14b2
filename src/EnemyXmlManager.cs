/*
 * Loads and caches enemy squad data and boss hero data per world, creating one parser component
 * per data file on a child GameObject. InitEnemyParser requests a batch of files through
 * ReadEnemyParser and ReadBossParser, which build each file path, start the parser and store it in
 * nested dictionaries keyed by world, squad type and, for bosses, star. IsReady walks every stored
 * parser, and CheckDone polls it once per frame until all report ready, then fires the completion
 * delegate. The Get methods only look in the cache and return null for anything not yet stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class EnemyXmlManager : MonoBehaviour {

	/// <summary>
	/// Callback run by CheckDone once every cached parser is ready; each InitEnemyParser call
	/// replaces it.
	/// </summary>
	public OnCompelteDelegate onComplete;

	/// <summary>
	/// Lazily cached transform, used as the parent of every parser GameObject.
	/// </summary>
	Transform _thisTransform = null;
	public Transform thisTransform {
		get {
			if(_thisTransform == null) {
				_thisTransform = gameObject.transform;
			}
			
			return _thisTransform;
		}
	}
	
	/// <summary>
	/// Squad parsers keyed by world, then squad type; filled only by ReadEnemyParser.
	/// </summary>
	Dictionary<eWORLD, Dictionary<eSQUADTYPE, SquadParser>> enemyDataDict = new Dictionary<eWORLD, Dictionary<eSQUADTYPE, SquadParser>>();
	/// <summary>
	/// Boss parsers keyed by world, squad type, then star; filled only by ReadBossParser.
	/// </summary>
	Dictionary<eWORLD, Dictionary<eSQUADTYPE, Dictionary<eHEROSTAR, HeroParser>>> bossDataDict = new Dictionary<eWORLD, Dictionary<eSQUADTYPE, Dictionary<eHEROSTAR, HeroParser>>>();

	/// <summary>
	/// Path buffer shared by both Read methods, cleared with Length = 0 before each path is built.
	/// </summary>
	StringBuilder strFilename = new StringBuilder();

	/// <summary>
	/// Returns false at the first parser that is not ready, across every world and including
	/// parsers requested outside InitEnemyParser; with nothing cached it returns true.
	/// </summary>
	public bool IsReady() {
		foreach (var rPair in enemyDataDict) {
			var squadDict = rPair.Value;
			var eItr = squadDict.GetEnumerator();
			while(eItr.MoveNext()) {
				if (!eItr.Current.Value.IsReady()) {
					return false;
				}
			}
		}
		
		foreach (var rPair in bossDataDict) {
			var squadDict = rPair.Value;
			var eItr = squadDict.GetEnumerator();
			while(eItr.MoveNext()) {
				var itemDict = eItr.Current.Value;
				foreach (var iPair in itemDict) {
					if (!iPair.Value.IsReady()) {
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// False both when the parser is not ready and when it was never requested.
	/// </summary>
	public bool IsReady_Squad(eWORLD worldType, eSQUADTYPE squad) {
		SquadParser squadParser = GetEnemyParser(worldType, squad);
		if(squadParser != null) {
			return squadParser.IsReady();
		}
		
		return false;
	}
	
	public bool IsReady_Boss(eWORLD worldType, eSQUADTYPE squad, eHEROSTAR heroStar) {
		HeroParser heroParser = GetBossParser(worldType, squad, heroStar);
		if(heroParser != null) {
			return heroParser.IsReady();
		}
		
		return false;
	}
	
	/// <summary>
	/// Requests every listed squad file and every listed boss star for one world; files already
	/// cached are reused, not reloaded. Polling starts only when a callback is given, and it waits
	/// on all cached parsers, not just this batch.
	/// </summary>
	public void InitEnemyParser(eWORLD worldType, List<eSQUADTYPE> enemyList, Dictionary<eSQUADTYPE, List<eHEROSTAR>> bossList, OnCompelteDelegate onComplete_) {
		onComplete = onComplete_;
		
		for(int i=0; i<enemyList.Count; ++i) {
			ReadEnemyParser(worldType, enemyList[i]);
		}
		
		foreach (KeyValuePair<eSQUADTYPE, List<eHEROSTAR>> pair in bossList) {
			var eSquad = pair.Key;
			var lStar = pair.Value;
			
			for(int i=0; i<lStar.Count; ++i) {
				ReadBossParser(worldType, eSquad, lStar[i]);
			}
		}
		
		if(onComplete != null) {
			StartCoroutine(CheckDone());
		}
	}
	
	/// <summary>
	/// On a cache miss this returns null; with readWhenNull the read is started but this call still
	/// returns null, so the caller must look up again later. No read starts when the world has no
	/// entry yet.
	/// </summary>
	public SquadParser GetEnemyParser(eWORLD worldType, eSQUADTYPE squad, bool readWhenNull = false) {
		if(enemyDataDict.ContainsKey(worldType) == true) {
			var squadDict = enemyDataDict[worldType];
			
			if(squadDict.ContainsKey(squad) == true) {
				return squadDict[squad];
			}
			else {
				if(readWhenNull == true) {
					ReadEnemyParser(worldType, squad);
				}
			}
		}
		
		return null;
	}
	
	public HeroParser GetBossParser(eWORLD worldType, eSQUADTYPE squad, eHEROSTAR heroStar, bool readWhenNull = false) {
		if(bossDataDict.ContainsKey(worldType) == true) {
			var squadDict = bossDataDict[worldType];
			
			if(squadDict.ContainsKey(squad) == true) {
				var heroDict = squadDict[squad];
				
				if(heroDict.ContainsKey(heroStar) == true) {
					return heroDict[heroStar];
				}
				else {
					if(readWhenNull == true) {
						ReadBossParser(worldType, squad, heroStar);
					}
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Readiness is checked at the end of each frame, so the callback runs no earlier than the
	/// frame in which the last parser becomes ready.
	/// </summary>
	IEnumerator CheckDone() {
		while(IsReady() == false) {
			yield return new WaitForEndOfFrame();
		}
		
		if(onComplete != null) {
			onComplete();
		}
	}
	
	public SquadParser ReadEnemyParser(eWORLD worldType, eSQUADTYPE squad) {
		if(enemyDataDict.ContainsKey(worldType) == false) {
			var squadDict = new Dictionary<eSQUADTYPE, SquadParser>();
			enemyDataDict.Add(worldType, squadDict);
		}
		
		var dict = enemyDataDict[worldType];
		// An existing parser is returned as is, so each world and squad pair gets one file load.
		if(dict.ContainsKey(squad) == true) {
			return dict[squad];
		}
		
		// The path is the base data location, the enemy key, the world's stage prefix, then
		// "/enemy_" and the squad's enum name, since appending an enum writes its name.
		strFilename.Length = 0;
		strFilename.Append(ZCV.STR_BASE_LOCATION_DATA);
		strFilename.Append(StaticString.STR_KEY_ENEMY);
		strFilename.Append(StaticString.STR_STAGE_PREFIX[(int)worldType]);
		strFilename.Append("/enemy_");
		strFilename.Append(squad);
		
		// The GameObject is named after the path and parented under this object, so destroying
		// this manager destroys its parsers too.
		GameObject go = new GameObject(strFilename.ToString());
		go.transform.parent = thisTransform;
		
		SquadParser parser = go.AddComponent<SquadParser>();
		parser.Initialize(strFilename.ToString());
		
		dict.Add(squad, parser);
		
		return parser;
	}
	
	public HeroParser ReadBossParser(eWORLD worldType, eSQUADTYPE squad, eHEROSTAR heroStar) {
		if(bossDataDict.ContainsKey(worldType) == false) {
			var squadDict = new Dictionary<eSQUADTYPE, Dictionary<eHEROSTAR, HeroParser>>();
			bossDataDict.Add(worldType, squadDict);
		}
		
		var squadTemp = bossDataDict[worldType];
		if(squadTemp.ContainsKey(squad) == false) {
			var heroDict = new Dictionary<eHEROSTAR, HeroParser>();
			squadTemp.Add(squad, heroDict);
		}
		
		var dict = squadTemp[squad];
		if(dict.ContainsKey(heroStar) == true) {
			return dict[heroStar];
		}
		
		strFilename.Length = 0;
		strFilename.Append(ZCV.STR_BASE_LOCATION_DATA);
		strFilename.Append(StaticString.STR_KEY_ENEMY);
		strFilename.Append(StaticString.STR_STAGE_PREFIX[(int)worldType]);
		strFilename.Append("/");
		strFilename.Append(StaticString.STR_KEY_BOSS);
		// The file name format receives the squad and a one-based star, so star enum value 0 fills
		// in 1.
		strFilename.AppendFormat(StaticString.STR_HERO_FILE_FORMAT, squad, (int)heroStar+1);
		
		GameObject go = new GameObject(strFilename.ToString());
		go.transform.parent = thisTransform;
		
		HeroParser parser = go.AddComponent<HeroParser>();
		// The star is handed to the parser before Initialize starts it on the file.
		parser.SetStar(heroStar);
		parser.Initialize(strFilename.ToString());
		
		dict.Add(heroStar, parser);
		
		return parser;
	}
}

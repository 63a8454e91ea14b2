/*
 * Keeps one chapter parser per ten stages of the selected world and routes each stage query to its
 * chapter's parser. After Start, Update advances a state machine once per frame: it reads the
 * world info file, reloads every chapter up to the stage count that file gives, then sets isReady.
 * Dictionary keys carry the world prefix, so SetWorld rebuilds all chapters when the world
 * changes. Lookups return null or 0 for an unloaded chapter, while GetParser, and GetStage through
 * it, also start loading that chapter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// World based stage parser controller
/// Some info that is needed to know:
///     -Each chapter file holds the data of 10 stages of the current world.
///     -The chapter file of a stage is found by stage index divided by 10, plus 1.
///     -On start the world info file is read for the max stage, then the chapter files up to that stage are loaded.
/// </summary>
public class WorldParserController_deprecated : ZBase
{
	const int DEFAULT_MAX_STAGE = 100;

	public delegate void ReloadComplete();

	#region Enums
	public enum eSTATE
	{
		INIT = 0,
		READ_STAGE_INFO,
		READ_STAGE,
		CHECK_READY,
		MAX,
	};
	#endregion

	#region Members
	#region Public
	public bool isReady = false;
	#endregion

	#region Protected
	private int maxStage = DEFAULT_MAX_STAGE;
	/// <summary>
	/// Number of chapters ReloadWorld requests; it stays 1 until the world info file is read, so an
	/// earlier reload loads only the first chapter.
	/// </summary>
	private int maxStageFileIndex = 1;
	#endregion

	#region Private
	private eWORLD worldType;
	private	eSTATE state;
	private int subState = 0;
	/// <summary>
	/// Kept after SetWorld, so every later ReloadWorld call, including the one the state machine
	/// makes, invokes it again.
	/// </summary>
	private ReloadComplete reloadComplete;

	/// <summary>
	/// One flag per state, set by that state's handler once its work is done and read by Update to
	/// advance.
	/// </summary>
	private bool[] stateReady = new bool[(int)eSTATE.MAX];
	/// <summary>
	/// Keyed by the name from GetChapterFilename; each value is a component on a child object of
	/// this transform, which is what ReloadWorld destroys.
	/// </summary>
	private Dictionary<string, ChapterParser_Deprecated> chaterParserDict = new Dictionary<string, ChapterParser_Deprecated>();
	private string string_pirate;
	#endregion
	#endregion

	#region Function
	public int GetMaxStage()
	{
		return maxStage;
	}
	public eWORLD GetWorld()
	{
		return worldType;
	}
	public void SetWorld(eWORLD newWorld, ReloadComplete reloadCallback = null)
	{
		// A matching world skips the reload and runs the callback at once; a different world
		// replaces the stored callback, even with null, before reloading.
		if(GetWorld() != newWorld)
		{
			worldType = newWorld;
			reloadComplete = reloadCallback;
			ReloadWorld();
		}
		else if(reloadCallback != null)
		{
			reloadCallback();
		}
	}

	string GetChapterFilename(int stageIndex)
	{
		// Integer division puts ten stages in each file: stage 23 gives 23 / 10 + 1 = 3, and
		// stages 0 to 9 share file 1.
		int fileIndex = (stageIndex / 10) + 1;
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;
		strBuilder.Append(StaticString.STR_KEY_WORLD);
		// The world prefix makes the key differ per world, so chapters of different worlds never
		// share a dictionary entry.
		strBuilder.Append(StaticString.STR_STAGE_PREFIX[(int)worldType]);
		strBuilder.AppendFormat(StaticString.STR_FILE_NUM_FORMAT, fileIndex);
		return strBuilder.ToString();
	}

	string GetFullDirFilename(string strFilename)
	{
		StringBuilder builder = new StringBuilder();
		builder.Length = 0;
		builder.Append(ZCV.STR_BASE_LOCATION_DATA);
		builder.Append(StaticString.STR_KEY_WORLD);
		builder.Append("/");
		builder.Append(strFilename);

		return builder.ToString();
	}

	public List<eSTAGE> GetStageType(int stageIndex)
	{
		List<eSTAGE> typeList = null;
		string strStage = GetChapterFilename(stageIndex);
		// Unlike GetParser, this and the other lookups never start a load, so an unloaded chapter
		// yields null or 0.
		if(chaterParserDict.ContainsKey(strStage))
		{
			typeList = chaterParserDict[strStage].GetStageType(stageIndex);
		}

		return typeList;
	}
	
	public int GetStageExp(int stageIndex)
	{
		int exp = 0;
		string strStage = GetChapterFilename(stageIndex);
		if(chaterParserDict.ContainsKey(strStage))
		{
			exp = chaterParserDict[strStage].GetStageExp(stageIndex);
		}

		return exp;
	}
	
	public int GetFriendship(int stageIndex)
	{
		int friendship = 0;
		string strStage = GetChapterFilename(stageIndex);
		if(chaterParserDict.ContainsKey(strStage))
		{
			friendship = chaterParserDict[strStage].GetFriendship(stageIndex);
		}
		
		return friendship;
	}

	public StagePirate GetPirate(int stageIndex)
	{
		string strStage = GetChapterFilename(stageIndex);
		StagePirate pirate = null;
		if(chaterParserDict.ContainsKey(strStage))
		{
			pirate = chaterParserDict[strStage].GetPirate(stageIndex);
		}
		return pirate;
	}

	public ChapterParser_Deprecated GetParser(int stageIndex)
	{		
		string strStage = GetChapterFilename(stageIndex);
		ChapterParser_Deprecated chapterParser = null;
		if(chaterParserDict.ContainsKey(strStage))
		{
			chapterParser = chaterParserDict[strStage];
		}
		else
		{
			// The parser is registered during this call, but this call still returns null; a later
			// call for the same chapter finds it, whether or not it has finished reading.
			StartCoroutine(ParseAndCheck(strStage));
		}
		
		return chapterParser;
	}

	public Stage GetStage(int stageIndex)
	{
		Stage stage = null;
		ChapterParser_Deprecated parser = GetParser(stageIndex);
		// Null on the first request for an unloaded chapter, because GetParser only starts its
		// load then.
		if(parser != null)
		{
			stage = parser.GetStage(stageIndex);
		}

		return stage;
	}

	/// <summary>
	/// ParseStageFile registers the parser in the dictionary synchronously, so the lookup right
	/// after it never misses. The loop stops if ReloadWorld destroys the parser meanwhile.
	/// </summary>
	IEnumerator ParseAndCheck(string strStage)
	{
		ParseStageFile(strStage);
		ChapterParser_Deprecated chapterParser = chaterParserDict[strStage];
		while(chapterParser != null && chapterParser.IsReady() == false)
		{
			yield return null;
		}
	}

	public void ParseStageFile(string strStage)
	{
		if(chaterParserDict.ContainsKey(strStage) == true)
		{
			return;
		}

		string strFilePath = GetFullDirFilename(strStage);
		GameObject rootObject = new GameObject(strStage);
		rootObject.transform.parent = this.transform;
		ChapterParser_Deprecated chapterParser = rootObject.AddComponent<ChapterParser_Deprecated>();
		chapterParser.Initialize(strFilePath);

		chaterParserDict[strStage] = chapterParser;
	}
	
	void Update()
	{
		switch(state)
		{
		case eSTATE.READ_STAGE_INFO:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				state++;
			}
			else
			{
				State_READ_STAGE_INFO();
			}
			break;
		case eSTATE.READ_STAGE:
			if(stateReady[(int)state] == true)
			{
				subState = 0;
				state++;
			}
			else
			{
				State_READ_STAGE();
			}
			break;
		case eSTATE.CHECK_READY:
			isReady = true;
			state++;
			break;

		default:
			break;
		}
	}

	public void State_READ_STAGE()
	{
		switch(subState)
		{
		case 0:
			// Builds the chapter parsers with the maxStageFileIndex set by the info step; the next
			// frame marks this state done.
			ReloadWorld();
			subState++;
			break;
		case 1:
			stateReady[(int)state] = true;
			subState++;
			break;
		default:
			break;
		}
	}
	
	public void State_READ_STAGE_INFO()
	{
		switch(subState)
		{
		case 0:			
			string strStage = GetFullDirFilename(StaticString.STR_KEY_WORLD);
			GameObject rootObject = new GameObject(strStage.ToString());
			rootObject.transform.parent = this.transform;
			XmlParser parser = rootObject.AddComponent<XmlParser>();
			parser.onParseDone = State_READ_STAGE_INFO_Done;
			parser.Initialize(strStage.ToString());
			subState++;
			break;
		// Waits here until State_READ_STAGE_INFO_Done, called by the parser, moves subState to 2.
		case 1:
			break;
		case 2:
			stateReady[(int)state] = true;
			subState++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// maxStageFileIndex is how many chapters ReloadWorld preloads. A max of 35 gives 4, so
	/// chapters 1 to 4 (stages 0 to 34) are loaded.
	/// </summary>
	public void State_READ_STAGE_INFO_Done(XmlParser parser)
	{
		maxStage = parser.GetIntValueAt(ZCV.MAIN_INDEX, "max", 0);
		// A max of 0 gives 0, so ReloadWorld then requests no chapter.
		maxStageFileIndex = (maxStage + 9) / 10;
		subState++;
	}

	void Start()
	{
		state = eSTATE.READ_STAGE_INFO;
	}

	public void ReloadWorld()
	{
		foreach(KeyValuePair<string, ChapterParser_Deprecated> itr in chaterParserDict)
		{
			DestroyImmediate(itr.Value.gameObject);
		}
		chaterParserDict.Clear();
		for(int i = 0; i < maxStageFileIndex; ++i)
		{
			// Stage i * 10 is the first stage of chapter i + 1, so this requests chapters 1
			// through maxStageFileIndex.
			GetParser(i * 10);
		}
		if(reloadComplete != null)
		{
			// Runs right after the loads are started; the chapter parsers may still be reading
			// their files.
			reloadComplete();
		}
	}
	#endregion

}

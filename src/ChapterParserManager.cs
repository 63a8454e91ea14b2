/*
 * Maps a stage type, world and stage or chapter index to a data file path, and keeps one lazily
 * created ChapterObstacleParser child that is reinitialized only when the requested path changes.
 * Callers ask for a parser by chapter or by stage, where ten stages make one chapter. Passing a
 * callback starts a coroutine that polls the parser each frame and hands it over once IsReady
 * reports true. IsReady and GetStageInfo read the parser directly, so a parser request must come
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class ChapterParserManager : MonoBehaviour
{
	public const int DEFAULT_MAX_STAGE = 100;

	public OnCompelteDelegateParser onComplete;

	ChapterObstacleParser		chapterParser;

	private Transform 			_thisTransform;

	private int maxStage = DEFAULT_MAX_STAGE;
	private int maxStageFileIndex = 1;

	StringBuilder	strFilename	= new StringBuilder();

	private eSTAGETYPE _stageType = eSTAGETYPE.MAX;
	private eWORLD _worldType = eWORLD.MAX;
	private int _capterIndex = -1;

	public Transform thisTransform
	{
		get
		{
			if(_thisTransform == null)
			{
				_thisTransform = transform;
			}
			return _thisTransform;
		}
	}
		
	public bool IsReady ()
	{
		return chapterParser.IsReady();
	}
	
	/// <summary>
	/// Stage 23 becomes chapter 2, which names file number 3.
	/// </summary>
	public static string GetStageParserName(eSTAGETYPE stageType, eWORLD world, int stageIndex)
	{
		int reducedStageIndex = stageIndex / 10;
		return GetChapterParserName( stageType, world, reducedStageIndex);
	}
	

	public static string GetChapterParserName (eSTAGETYPE stageType, eWORLD world, int capterIndex)
	{
		StringBuilder	convertor	= new StringBuilder();
		StringBuilder	sb			= new StringBuilder();

		// transit -  chapter_1, 그 다음에는 chapter_0
		if (stageType == eSTAGETYPE.trans)
		{
			// Rounds odd chapters down so each pair shares a file: chapters 2 and 3 both become 2.
			capterIndex = (capterIndex / 2) * 2; 
		}

		convertor.Length = 0;
		convertor.Append(stageType.ToString());
		convertor.Append(StaticString.STR_STAGE_PREFIX[(int)world]);

		// File numbers start at 1 while chapter indexes start at 0.
		convertor.AppendFormat(StaticString.STR_FILE_NUM_FORMAT, capterIndex + 1);

		// full name
		sb.Length = 0;
		sb.Append(ZCV.STR_BASE_LOCATION_DATA);
		sb.Append(StaticString.STR_KEY_WORLD);
		sb.Append("/");
		sb.Append(convertor);

		return sb.ToString();
	}

	public ChapterObstacleParser GetStageParser(eSTAGETYPE stageType, eWORLD worldType, int stageIndex, OnCompelteDelegateParser onComplete_ = null)
	{
		int capterIndex = stageIndex/10;
		return GetChapterParser(stageType, worldType, capterIndex ,onComplete_);
	}

	public ChapterObstacleParser GetChapterParser (eSTAGETYPE stageType, eWORLD worldType, int capterIndex, OnCompelteDelegateParser onComplete_ = null)
	{
		// Each pending wait keeps the callback passed with its own request,
		// so an earlier caller is still notified when parsing finishes.
		onComplete = onComplete_;	

		_stageType = stageType;
		_worldType = worldType;
		_capterIndex = capterIndex;
		
		if (this.chapterParser == null)
		{
			// Created on the first request and parented under this object, then reused for every
			// later request.
			GameObject	o	= new GameObject("ChapterParser");
			o.transform.parent = this.thisTransform;
			this.chapterParser = o.AddComponent<ChapterObstacleParser>();
		}
		
		string		filename		= GetChapterParserName(stageType, worldType, capterIndex);
		
		// 데이터가 바뀌었을때만 해준다.  
		if (filename.CompareTo(this.chapterParser.GetFilename()) != 0)
		{
			chapterParser.name = filename;
			chapterParser.Initialize(filename);
		}
		
		if ( null != onComplete)
		{
			// 파싱이 완료되면 리턴
			StartCoroutine( CheckDone(onComplete));
		}

		return this.chapterParser;
	}
	
	IEnumerator CheckDone(OnCompelteDelegateParser callback)
	{
		// Checks once per frame, at frame end, until the parser reports ready; there is no time
		// limit.
		while (true)
		{
			if (IsReady())
				break;
			yield return new WaitForEndOfFrame();
		}

		if ( null != callback)
			callback(chapterParser);
		
	}

	public StageObstacle GetStageInfo (int stageIndex)
	{
		return chapterParser.GetStageObstacle (  stageIndex );
	} 
}

/*
 * Keeps per-stage clear records (stars, clear time, pirate status) for one world, persisted
 * through MyDataController as a JSON array of "star,clearTime,pirateStatus" strings under
 * STR_DATA_ROOT. Initialize resets the list and builds the pref key from worldType, so worldType
 * has to be set first. Parse turns stored data into records, and OnGetValueComplete rebuilds the
 * per-chapter pirate flags after the base handles the result. If parsing throws, FirsttimeLoad
 * creates MAX_STAGE default records and saves them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

/// <summary>
/// One stage's record; pirateStatus holds an ePIRATESTAGE_STATUS as an int.
/// </summary>
public class StageCleared
{
	public int star;
	public int clearTime;
	public int pirateStatus;
}

public class StageClearData : MyDataController<StageCleared>
{
	public eWORLD							worldType;
	
	private List<bool>						chapterPirateInfo = new List<bool>();

	private readonly int					MAX_STAGE = 100;
	
	public int GetStageStar(int stageIndex)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "GetStageStar stageIndex ERROR");
		
		// stageIndex indexes myDataList directly, so an index outside the list throws.
		return myDataList[stageIndex].star;
	}
	
	public int GetStageClearTime(int stageIndex)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "GetStageClearTime stageIndex ERROR");
		
		return myDataList[stageIndex].clearTime;
	}
	
	public bool GetChapterPirateStatus(eWORLD world, int chapterIndex)
	{
		ZDebug.Assert((world != eWORLD.MAX), "GetChapterPirateStatus world Error");
		ZDebug.Assert((chapterIndex < chapterPirateInfo.Count), "GetChapterPirateStatus chapterIndex Error");
		
		return chapterPirateInfo[chapterIndex];
	}
	
	public ePIRATESTAGE_STATUS GetStagePirateClear(int stageIndex)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "GetStagePirateClear stageIndex ERROR");
		
		return (ePIRATESTAGE_STATUS)myDataList[stageIndex].pirateStatus;
	}
	
	/// <summary>
	/// Only a value lower than the current one is stored. Records start at 3, so 3 to 1 is kept,
	/// while 1 to 2 is ignored.
	/// </summary>
	public void SetStageStar(int stageIndex, int newValue)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "SetStageStar stageIndex ERROR");
		
		if(myDataList[stageIndex].star > newValue)
		{
			myDataList[stageIndex].star = newValue;		
		}
	}
	
	/// <summary>
	/// Keeps the smaller time, or takes any time while the stored one is below 1. E.g. 0 to 45 is
	/// stored, 45 to 50 is ignored and 45 to 40 is stored.
	/// </summary>
	public void SetStageClearTime(int stageIndex, int newValue)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "SetStageClearTime stageIndex ERROR");
		
		if( (myDataList[stageIndex].clearTime > newValue) ||
			(myDataList[stageIndex].clearTime < 1) )
		{
			myDataList[stageIndex].clearTime = newValue;
		}
	}
	
	public void SetStagePirate(int stageIndex, ePIRATESTAGE_STATUS newValue)
	{
		ZDebug.Assert((stageIndex <= MAX_STAGE), "SetStagePirateClear stageIndex ERROR");
		
		myDataList[stageIndex].pirateStatus = (int)newValue;
	}
	
	/// <summary>
	/// Groups stages in chapters of ten and flags a chapter when any stage from minIndex up to
	/// maxIndex-1 is PIRATE_CLEAR. The outer loop repeats the same chapters once per eWORLD value,
	/// so the list holds (int)eWORLD.MAX × 10 entries, and GetChapterPirateStatus reads them by
	/// chapterIndex alone.
	/// </summary>
	private void SetChapterPirateStatus()
	{
		chapterPirateInfo.Clear();
		
		int stageCount = MAX_STAGE / 10;
		
		for(int i = 0; i < (int)eWORLD.MAX; ++i)
		{
			for(int j = 0; j < stageCount; ++j)
			{
				int minIndex = j * 10;
				int maxIndex = minIndex + (10 - 1);
				
				bool chapterClear = false;
				
				for(int k = minIndex; k < maxIndex; ++k)
				{
					if(myDataList[k].pirateStatus == (int)ePIRATESTAGE_STATUS.PIRATE_CLEAR)
					{
						chapterClear = true;
					}
				}
				
				chapterPirateInfo.Add(chapterClear);
			}
		}		
	}
	
	public override void Initialize(ZNetData newNetData)
	{
		isReady = false;	
		myDataList = new System.Collections.Generic.List<StageCleared>();
		// The key includes this world's prefix, which keeps each world's records apart.
		strPrefKey = PrefString.STAGE_CLEAR_DATA + StaticString.STR_STAGE_PREFIX[(int)worldType];
		
		base.Initialize(newNetData);
	}
	
	public override void OnGetValueComplete (SimpleJson.JsonObject result)
    {
        base.OnGetValueComplete (result);
		
		// Runs after the base call so the flags come from the records just loaded.
		SetChapterPirateStatus();
	}
	
    public override void OnGetValError (SimpleJson.JsonObject result)
    {
		Debug.LogError("OnGetValError: " + strPrefKey);
		
        ZCV.NetDataError();
	}

    public override void OnSetValueComplete (SimpleJson.JsonObject result)
    {
		Debug.Log("OnSetValueComplete: " + strPrefKey);
	}

    public override void OnSetValError (SimpleJson.JsonObject result)
    {
		Debug.LogError("OnSetValError: " + strPrefKey);
		
        ZCV.NetDataError();
	}
	
	protected override void Parse(string strData)
	{
		try
		{
			myDataList.Clear();
			
			JSONNode rootNode = JSON.Parse(strData);
			JSONNode node = rootNode[StaticString.STR_DATA_ROOT];
			
			for(int i=0;i<node.Count;++i)
			{
				string[] stageInfo = ZUtil.GetSplitString(node[i], StaticString.STR_SPLIT_COMMA);
		
				ZDebug.Assert (stageInfo.Length == 3, null);
		
				StageCleared sc = new StageCleared();
				// A failed int.TryParse leaves the field at 0.
				int.TryParse (stageInfo[0], out sc.star);
				int.TryParse (stageInfo[1], out sc.clearTime);
				int.TryParse (stageInfo[2], out sc.pirateStatus);
				
				myDataList.Add(sc);
			}

		}
		catch
		{
			FirsttimeLoad();
		}
	}
	
	/// <summary>
	/// Writes records in the same "star,clearTime,pirateStatus" form that Parse reads.
	/// </summary>
	public override SimpleJSON.JSONClass ToJson()
	{
		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		
		SimpleJSON.JSONClass rootData = base.ToJson();
		
		SimpleJSON.JSONArray node = new SimpleJSON.JSONArray();
		
		for (int i=0; i<myDataList.Count; ++i)
		{
			StageCleared sc = myDataList[i];
			
			sb.Length = 0;
			sb.Append(sc.star.ToString());
			sb.Append(StaticString.STR_SPLIT_COMMA);
			sb.Append(sc.clearTime.ToString());
			sb.Append(StaticString.STR_SPLIT_COMMA);
			sb.Append(sc.pirateStatus.ToString());
			
			node.Add(sb.ToString());
		}
		
		rootData[StaticString.STR_DATA_ROOT] = node;
		
		return rootData;
	}
	
	/// <summary>
	/// Each record starts at 3 stars, clear time 0 and PIRATE_CLOSE, and the defaults are saved
	/// right away.
	/// </summary>
	public override void FirsttimeLoad()
	{
		myDataList.Clear();
		
		for(int i=0;i<MAX_STAGE;++i)
		{
			StageCleared sc = new StageCleared();
			sc.star = 3;
			sc.clearTime = 0;
			sc.pirateStatus = (int)ePIRATESTAGE_STATUS.PIRATE_CLOSE;
			
			myDataList.Add(sc);
		}
		
		SaveData();
	}
}

/*
 * Owns one StageClearData component per eWORLD value, each on its own child GameObject, and
 * forwards loads, saves, getters and setters to the one picked by world. Initialize creates any
 * missing children and initializes every one with the same net data. IsReady is true only when all
 * of them report ready. The four network callbacks here only log warnings, since each world's
 * component handles its own results.
 */
using UnityEngine;

public class StageClearDataManager : ZDataManagerBase
{
	/// <summary>
	/// Created with length 3 in Initialize and indexed by (int)eIndex from NORMAL up to MAX; null
	/// until Initialize runs.
	/// </summary>
	StageClearData[] myStageClearData;
	Transform thisTransform;
	
	public bool IsReady()
	{
		// Recomputes the base isReady flag on each call by AND-ing every world's flag.
		isReady = true;
		
		for(eWORLD eIndex = eWORLD.NORMAL; eIndex < eWORLD.MAX; ++eIndex)
		{
			isReady &= myStageClearData[(int)eIndex].isReady;
		}
		
		return isReady;
	}
	
	public override void Initialize(ZNetData newNetData)
	{
		isReady = false;	
		base.Initialize(newNetData);
		
		thisTransform = transform;
		// A second Initialize reuses existing children and only creates the ones that are missing,
		// then reinitializes all of them.
		if (myStageClearData == null)
		{
			myStageClearData = new StageClearData[3];
		}
		
		for(eWORLD eIndex = eWORLD.NORMAL; eIndex < eWORLD.MAX; ++eIndex)
		{
			if (myStageClearData[(int)eIndex] == null)
			{
				GameObject newObj = new GameObject();
				newObj.transform.name = "StageClearData" + StaticString.STR_STAGE_PREFIX[(int)eIndex];
				newObj.transform.parent = thisTransform;
				myStageClearData[(int)eIndex] = newObj.AddComponent<StageClearData>();
				// Set before Initialize because StageClearData builds its pref key from worldType.
				myStageClearData[(int)eIndex].worldType = eIndex;
			}
			myStageClearData[(int)eIndex].Initialize(newNetData);
		}
	}
	
	/// <summary>
	/// onComplete is not forwarded to the per-world loads; each world loads on its own.
	/// </summary>
	public override void LoadData(OnNetCompleteDelegate onComplete = null)
	{
		for(eWORLD eIndex = eWORLD.NORMAL; eIndex < eWORLD.MAX; ++eIndex)
		{
			myStageClearData[(int)eIndex].LoadData();
		}
	}
	
	public override void SaveData(OnNetCompleteDelegate onComplete = null)
	{
		for(eWORLD eIndex = eWORLD.NORMAL; eIndex < eWORLD.MAX; ++eIndex)
		{
			myStageClearData[(int)eIndex].SaveData();
		}
	}
	
	public int GetStageStar(eWORLD worldType, int stageIndex)
	{
		return myStageClearData[(int)worldType].GetStageStar(stageIndex);
	}
	
	public int GetStageClearTime(eWORLD worldType, int stageIndex)
	{
		return myStageClearData[(int)worldType].GetStageClearTime(stageIndex);
	}
	
	public bool GetChapterPirateStatus(eWORLD worldType, int chapterIndex)
	{
		return myStageClearData[(int)worldType].GetChapterPirateStatus(worldType, chapterIndex);
	}
	
	public ePIRATESTAGE_STATUS GetStagePirateClear(eWORLD worldType, int stageIndex)
	{
		return myStageClearData[(int)worldType].GetStagePirateClear(stageIndex);
	}
	
	public void SetStageStar(eWORLD worldType, int stageIndex, int newValue)
	{
		myStageClearData[(int)worldType].SetStageStar(stageIndex, newValue);
	}
	
	public void SetStageClearTime(eWORLD worldType, int stageIndex, int newValue)
	{
		myStageClearData[(int)worldType].SetStageClearTime(stageIndex, newValue);
	}
	
	public void SetStagePirate(eWORLD worldType, int stageIndex, ePIRATESTAGE_STATUS newValue)
	{
		myStageClearData[(int)worldType].SetStagePirate(stageIndex, newValue);
	}

    /// <summary>
    /// Results arrive at each StageClearData, so these overrides only log.
    /// </summary>
    public override void OnGetValueComplete (SimpleJson.JsonObject result)
    {
		Debug.LogWarning("OnGetValueComplete: if you see this, derive from base");
	}

    public override void OnGetValError (SimpleJson.JsonObject result)
    {
		Debug.LogWarning("OnGetValError: if you see this, derive from base");
	}

    public override void OnSetValueComplete (SimpleJson.JsonObject result)
    {
		Debug.LogWarning("OnSetValueComplete: if you see this, derive from base");
	}

    public override void OnSetValError (SimpleJson.JsonObject result)
    {
		Debug.LogWarning("OnSetValError: if you see this, derive from base");
	}
}

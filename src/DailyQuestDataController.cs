/*
 * Tracks the daily quest list and the date it was last reset, on top of QuestDataController's load
 * and save. Initialize sets the pref key and parser name before calling ReadParser. Parse lets the
 * base read the list and then reads the stored date. If that date is before dataTime's day, the
 * parser's list replaces the loaded one, every quest is reset and the data is saved. ToJson writes
 * the date back for the next Parse to compare.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class DailyQuestDataController : QuestDataController
{
	static string STR_PARSER_DAILY = "quest_daily";

	DateTime resetTime;

	public DailyQuestDataController() 
	{
	}

	public int GetSuccessCount()
	{
		int count = 0;
		for (int i = 0; i < myDataList.Count; i++)
		{
			if (myDataList[i].isDone == true)
				count++;
		}

		return count;
	}

	public int GetCollectableCount()
	{
		int count = 0;
		for (int i = 0; i < myDataList.Count; i++)
		{
			if (myDataList[i].isDone == true && myDataList[i].isCollected == false)
				count++;
		}

		return count;
	}

	/// <summary>
	/// An empty list counts as all done.
	/// </summary>
	public bool IsAllDone()
	{
		for (int i = 0; i < myDataList.Count; i++)
		{
			if (myDataList[i].isDone == false)
				return false;
		}

		return true;
	}

	override public void Initialize(ZNetData newNetData)
	{
		myDataList=new List<Quest>();
		strPrefKey = PrefString.QUEST_DAILY_DATA;
		strParser = STR_PARSER_DAILY;
		resetTime = ZUtil.GetDefaultDate();

		myNetData=newNetData;
		ReadParser();
	}

	private void Reset()
	{
		Debug.Log("DailyQuestDataController Reset");
		
		for (int i = 0; i < myDataList.Count; i++)
		{
			myDataList[i].Reset();
		}
		isAllDoneCollected = false;
	}

	override protected void Parse(string strData)
	{		
		base.Parse(strData);
		
		JSONNode data = JSON.Parse(strData);
		string strDate = (string)data[StaticString.STR_DATA_DATE];
		if (string.IsNullOrEmpty(strDate) == false)
		{
			try
			{
				resetTime = DateTime.ParseExact(strDate, StaticString.STR_DATE_FORMAT_YYYYMMDD, null);
			}
			catch
			{
				// An unreadable date falls back to the same default that Initialize uses.
				resetTime = ZUtil.GetDefaultDate();
			}
		}

		DateTime standardDate = dataTime.Date;
		Debug.Log(standardDate + "-> " + resetTime);
		// Only a date strictly before dataTime's calendar day triggers the reset; the same day
		// keeps current progress.
		if (resetTime.CompareTo(standardDate) < 0)
		{
			myDataList.Clear();
			// The list is replaced with a copy of the parser's fresh quest list before Reset clears
			// each quest, and the new date is saved right away.
			myDataList = new List<Quest>(questParser.myDataList);
			resetTime = standardDate;
			Reset();
			SaveData(null);
		}
	}

	override public JSONClass ToJson()
	{
		JSONClass data	= base.ToJson();
		data[StaticString.STR_DATA_DATE] = ZUtil.GetTimeStringYYYYMMDD(resetTime);
		return data;
	}

	override public void FirsttimeLoad()
	{
		// This uses the device clock, while Parse compares against dataTime.
		resetTime = System.DateTime.Now.Date;	// NOTE : Reset Time을 현재 날짜로 생성
		base.FirsttimeLoad();
	}
}

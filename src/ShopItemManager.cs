/*
 * Keeps time-based shop state: a refilling run counter, a double-gold period and a thirty-day
 * membership, all stored through ZCV.m.gameData and measured through ZCV.m.timeController. Each
 * Get method turns a stored time into remaining days or seconds and returns -1 when the truncated
 * amount is zero and no positive time is left. The Set methods extend from that remaining count.
 * InitRun turns elapsed time into run refills, capped at the maximum, and the premium package
 * coroutine gives out two rewards in turn, waiting on a flag that the reward callback sets.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShopItemManager : MonoBehaviour
{
	/// <summary>
	/// Six integers are stored under one PlayerPrefsX key. Initialize loads them with 0 as the
	/// default, and only SaveData writes them back.
	/// </summary>
	private int[] itemTimer;
	readonly string STR_ITEM_TIMER = "ItemManagerKey";
	readonly int SECOND = 60;
  bool isReady = false;

  bool checkPremiumReward = false;

  public void Initialize()
	{
		this.isReady = false;
		itemTimer = new int[6];
		itemTimer = PlayerPrefsX.GetIntArray(STR_ITEM_TIMER, 0, 6);

		Debug.LogWarning("Get_2X_GOLD : " + Get_2X_GOLD());
		Debug.LogWarning("Get_USER_HOOK_30 : " + Get_USER_HOOK_30());
	}
	
	public void SaveData()
	{
		PlayerPrefsX.SetIntArray(STR_ITEM_TIMER, itemTimer);
		PlayerPrefs.Save();
	}

	public void InitRun()
	{
		// A run time of -1 means no refill timer is running, so nothing is added.
		if(ZCV.m.gameData.GetRunTime() == -1)
			return;

		int endTime = ZCV.m.timeController.GetEndTimeValue_EX(ZCV.m.gameData.GetRunTime());
		int rewardTime = (int)(ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunRespawnTime());
		int addRun = 0;
    Debug.Log(endTime);
		// Whole refills earned come from negating the end time and dividing by the interval in
		// seconds, with truncation. With an end time of -1500 and a rewardTime of 10, 1500 / 600
		// gives 2 runs.
		addRun = endTime * -1 / (rewardTime * SECOND) ;

    Debug.Log("addRun : " + addRun);

    int runGap = (int)ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunMax() - ZCV.m.gameData.GetRun();
    Debug.Log("runGap : " + runGap);

    if ( runGap > ZCV.MAIN_INDEX)
		{
			// Refills that would pass the maximum are capped at the gap, and the timer is stopped
			// because the counter is full.
			if(addRun >= runGap)
			{
        ZCV.m.gameData.AddRun(runGap);
        Reset_Player_Run_Time();
			}
			else
			{
				ZCV.m.gameData.AddRun(addRun);
           if(addRun != 0)
           {
					// The timer restarts from the leftover part of an interval. With -1500 and
					// 600, C#'s remainder keeps the sign and passes -300.
					ZCV.m.gameData.SetRunTime(ZCV.m.timeController.GetAddTimeValue(endTime % (rewardTime * SECOND)));
          ZCV.m.gameData.SaveData();
           }
			}
		}
		else
		{
			Reset_Player_Run_Time();
		}
		ZCV.m.gameData.SaveData();
	}

	public void Set_Player_Run_Time()
	{
		int temp =  Get_Player_Run_Time();
		temp++;
	  // The timer starts only when none is running; a running timer keeps its start.
	  if(ZCV.m.gameData.GetRunTime() == -1)
		{
			int runTime = ZCV.m.timeController.GetStandardTime_EX();
			ZCV.m.gameData.SetRunTime(runTime);
			ZCV.m.gameData.SaveData();
		}	
	}

	public void Reset_Player_Run_Time()
	{
		ZCV.m.gameData.SetRunTime(-1);
		ZCV.m.gameData.SaveData();
	}

	/// <summary>
	/// The net result is the end time in seconds, except that zero becomes -1; negative values are
	/// returned unchanged.
	/// </summary>
	public int Get_Player_Run_Time()
	{
		int result = -1;
		int myTime = ZCV.m.gameData.GetRunTime();
		int endTime = ZCV.m.timeController.GetEndTimeValue_EX(myTime);

    System.TimeSpan temp = new System.TimeSpan();
    temp = temp.Add(System.TimeSpan.FromSeconds(endTime));

		result = (int)temp.TotalSeconds;
		if (result == 0 && temp.TotalSeconds < 1)
		{
			result = -1;
		}

		return result;
	}

	/// <summary>
	/// Extends from the remaining days plus one. With no period active (-1), a one-day item gives 1
	/// + 0 days; with 3 whole days left, a seven-day item gives 7 + 4 = 11. Any other item type
	/// stores 0.
	/// </summary>
	public void Set_2X_GOLD(eGENERAL itemType)
	{
		int count = Get_2X_GOLD();
		count++;

		int standardTime = 0;


		if (itemType == eGENERAL.GOLD_2X_01)
		{
			standardTime = ZCV.m.timeController.GetAddTimeValue_Day(1 + count);
		}
		else if (itemType == eGENERAL.GOLD_2X_02)
		{
			standardTime = ZCV.m.timeController.GetAddTimeValue_Day(2 + count);
		}
		else if (itemType == eGENERAL.GOLD_2X_07)
		{
			standardTime = ZCV.m.timeController.GetAddTimeValue_Day(7 + count);
		}

		ZCV.m.gameData.SetGold2xTime(standardTime);
		ZCV.m.gameData.SaveData();

	}

	/// <summary>
	/// Casting TotalDays truncates toward zero, so 90000 seconds reads as 1 day and anything under
	/// a day as 0. The -1 case applies only when no positive time remains, so a period in its last
	/// day still reports 0.
	/// </summary>
	public int Get_2X_GOLD(bool getSecond = false)
	{
		int result = -1;
		int myTime = ZCV.m.gameData.GetGold2xTime();
		int endTime = ZCV.m.timeController.GetEndTimeValue(myTime);

    System.TimeSpan temp = new System.TimeSpan();
    temp = temp.Add(System.TimeSpan.FromSeconds(endTime));

		if (getSecond == false)
		{
			result = (int)temp.TotalDays;
		}
		else
		{
			result = (int)temp.TotalSeconds;
		}


    if (result == 0 && temp.TotalSeconds < 1)
    {
      result = -1;
    }

    return result;
	}

	/// <summary>
	/// Returns true while Get_2X_GOLD is 0 or more. Values below -1, such as -2 from an end time of
	/// -200000 seconds, are replaced by a stored -1 and saved.
	/// </summary>
	public bool IsAbleGoldItem()
	{
		bool result = false;
		if (Get_2X_GOLD() > -1)
		{
			result = true;
		}
		else
    {
      if(Get_2X_GOLD() != -1)
      {
			ZCV.m.gameData.SetGold2xTime(-1);
			ZCV.m.gameData.SaveData();
      }

		}

		return result;
	}

	/// <summary>
	/// Uses the same extension rule as Set_2X_GOLD with 30 days, and also sets the check day to 10.
	/// </summary>
	public void Set_USER_HOOK_30()
	{
		int count = Get_USER_HOOK_30();
		count++;

		int standardTime = ZCV.m.timeController.GetAddTimeValue_Day(30 + count);

		ZCV.m.gameData.SetMembershipTime(standardTime);
		ZCV.m.gameData.SetMembershipCheckDay(10);

		ZCV.m.gameData.SaveData();
	}

	public int Get_USER_HOOK_30(bool isSecond = false)
	{
		int result = -1;
		int myTime = ZCV.m.gameData.GetMembershipTime();
		int endTime = ZCV.m.timeController.GetEndTimeValue(myTime);

    System.TimeSpan temp = new System.TimeSpan();
    temp = temp.Add(System.TimeSpan.FromSeconds(endTime));

		if (isSecond == false)
		{
			result = (int)temp.TotalDays;
		}
		else
		{
			result = (int)temp.TotalSeconds;
		}

    if (result == 0 && temp.TotalSeconds < 1)
    {
       result = -1;
    }

		return result;
	}

	/// <summary>
	/// Returns true when the stored check day equals the current remaining day count, or when the
	/// count is -1 or lower, in which case that count becomes the new check day. Each
	/// Get_USER_HOOK_30 call reads the time again.
	/// </summary>
	public bool Check_USER_HOOK_30()
	{
		bool result = false;
		int checkDay = ZCV.m.gameData.GetMembershipCheckDay();

		if (checkDay == Get_USER_HOOK_30())
		{
			result = true;
		}
		else if(Get_USER_HOOK_30() <= -1)
		{
			ZCV.m.gameData.SetMembershipCheckDay(Get_USER_HOOK_30());
			ZCV.m.gameData.SaveData();
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Returns true when fewer whole days remain than the configured threshold; -1 for no
	/// membership counts as fewer for any threshold of zero or more.
	/// </summary>
	public bool Reup_USER_HOOK_30()
	{
		bool result = false;
		if (Get_USER_HOOK_30() < ZCV.m.xmlManager.GetPlayInfoParser().GetUserHookReup())
		{
			result = true;
		}
		return result;
	}

	public void PremiumPackageBuy()
	{
		// The loading popup is removed only at the end of the coroutine, after both rewards.
		MSing.m.popupManager.AddLoading();

    StartCoroutine(StartPremiumPackage());
	}
  private void CheckPremiumReward(eNETCODE netCode)
  {
    // Only SUCCESS sets the flag; any other code leaves the coroutine waiting.
    if (netCode == eNETCODE.SUCCESS)
    {
      checkPremiumReward = true;

    }
  }
  IEnumerator StartPremiumPackage()
  {
    InventoryData data = new InventoryData();
    data.count = 1;
    data.itemType = eITEM.HERO;
    // Random.Range with int bounds excludes the upper one, so squads 0 to 5 are drawn, and then
    // one three-star hero prefab from that squad.
    eSQUADTYPE tempSquad = (eSQUADTYPE)UnityEngine.Random.Range(0, 6);
    eHEROPREFAB[] prefab = PrefabInfo.GetHeroPrefabList(tempSquad, eHEROSTAR.THREE);
    data.subType = (int)prefab[UnityEngine.Random.Range(0, prefab.Length)];

    ZCV.m.rewardManager.Reward(data, Localization.Get("USER_HOOK_FIRST_REWARD"), null, CheckPremiumReward);

    while (!checkPremiumReward)
    {
      yield return new WaitForEndOfFrame();
    }
    // The flag is cleared before the second reward so that its wait does not pass on the first
    // reward's result.
    checkPremiumReward = false;


    data = new InventoryData();
    data.count = ZCV.m.xmlManager.GetPlayInfoParser().GetPremiumRuby();
    data.itemType = eITEM.RUBY;
    data.subType = ZCV.MAIN_INDEX;
    ZCV.m.rewardManager.Reward(data, Localization.Get("USER_HOOK_FIRST_REWARD"), null, CheckPremiumReward);

    while (!checkPremiumReward)
    {
      yield return new WaitForEndOfFrame();
    }
    checkPremiumReward = false;

    ZCV.m.gameData.SetPremiumItem(true);
    ZCV.m.gameData.SaveData();

    MSing.m.shopLayer.SetTab(eITEM.GENERAL, true);
    MSing.m.popupManager.RemoveLoading();
  }

}

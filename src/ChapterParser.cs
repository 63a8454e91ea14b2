/*
 * Plain data records for chapter stages: loot entries with drop chances, enemy placement, required
 * items and per-stage rewards. Stage turns a play time into a star rating by comparing it with its
 * winTimes thresholds, then uses that rating to pick the gold reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootData : InventoryData
{
	public bool	isShowIcon;
	public float	dropProbabilityFirst;
	public float	dropProbabilityOther;
}

public class StagePirate
{
	public int		rewardGold;
	public eADDON	addon;
}

public class StageEnemyInfo : SquadInfo
{
	public eENEMY				enemyType;
	public int					level;
	public List<Vector2>	randPosition = new List<Vector2>();


	public int GetRandPositionCount ()
	{
		return randPosition.Count;
	}

	/// <summary>
	/// An index outside the list falls back to the first entry, so the list must hold at least one
	/// position.
	/// </summary>
	public Vector2 GetInitPosition (int index)
	{
		if (index >= 0 && index < randPosition.Count)
		{
			return randPosition[index];
		}
		return randPosition[0];
	}
}

public class ReqItemInfo
{
	public int itemIndex;
	public int count;
	public int purchasePrice;

	public ReqItemInfo()
	{
		itemIndex			= -1;
		purchasePrice	=  0;
	}
}

public class Stage
{
	// 기존 ChapterParser의 인터페이스 대체용
	public int						exp;
	public List<eSTAGE>		stageTypes	= new List<eSTAGE>();
	public int[]					rewardGolds;
	public int[]					winTimes;
	public int						friendship;
	public List<InventoryData>	lootList	= new List<InventoryData>();
	public StagePirate			stagePirate;


	public Stage()
	{
		Clear();
	}

	public void Clear()
	{
		exp							= 0;
		rewardGolds			= null;
		winTimes				= null;
		friendship			= 0;
		stageTypes.Clear();
		lootList.Clear();
	}

	/// <summary>
	/// A lower time is better. With winTimes {60, 90, 120}, 50 gives STAR_3, 75 gives STAR_2 and
	/// 130 gives STAR_1; only the first two thresholds are read here.
	/// </summary>
	public eWINTYPE GetWinType (int playTime)
	{
		eWINTYPE winType = eWINTYPE.STAR_1;
		if (playTime <= winTimes[0])
		{
			winType = eWINTYPE.STAR_3;
		}
		else if (playTime <= winTimes[1])
		{
			winType = eWINTYPE.STAR_2;
		}
		return winType;
	}

	public int GetRewardGold (int playTime)
	{
		eWINTYPE winType = GetWinType(playTime);

		return rewardGolds[(int)winType];
	}
}

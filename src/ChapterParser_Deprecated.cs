/*
 * Loads one chapter file and turns each of its top-level entries into a Stage with experience,
 * three gold rewards, three win times, friendship and a loot list. It then answers per-stage
 * queries by reducing a global stage index to its position within the chapter. Parsing is hooked
 * in through Initialize, which registers OnParseDone as the completion handler of the base XML
 * parser. A parse that yields no entries leaves the earlier stage list in place. PrintInfoDetail
 * dumps the parsed data to the log in editor builds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class ChapterParser_Deprecated : XmlParserExt
{
	public const int NUM_OF_STAGE_PER_CHAPTER = 10;

	List<Stage> stageList = new List<Stage>();


	/// <summary>
	/// With ten stages per chapter file, stage 23 maps to slot 3 of the chapter that holds stages
	/// 20 to 29.
	/// </summary>
	public static int GetNormalizedStageIndex (int index)
	{

		int res = index % NUM_OF_STAGE_PER_CHAPTER;  // stage가 변화하면 몫을 리턴해서 한 파일에서 옳바른 데이터를 얻을 수 가 없다.
		return res;
	}


	public Stage GetStage (int index)
	{
		return stageList[GetNormalizedStageIndex(index)];
	}

	public List<eSTAGE> GetStageType (int index)
	{
		return GetStage(index).stageTypes;
	}

	public int GetStageExp (int index)
	{
		return GetStage(index).exp;
	}

	/// <summary>
	/// The integer value of winType indexes the three-entry array read from the file.
	/// </summary>
	public int GetWinTime (int index, eWINTYPE winType)
	{
		return GetStage(index).winTimes[(int)winType];
	}

	public int GetWinGold (int index, eWINTYPE winType)
	{
		return GetStage(index).rewardGolds[(int)winType];
	}

	public List<InventoryData> GetLootList (int index)
	{
		return GetStage(index).lootList;
	}

	public int GetFriendship (int index)
	{
		return GetStage(index).friendship;
	}

	public StagePirate GetPirate (int index)
	{
		return GetStage(index).stagePirate;
	}


	public override void Initialize (string newFileName)
	{
		base.Initialize(newFileName);

		onParseDone = OnParseDone;
	}

	/// <summary>
	/// Stage order follows key order, so slot i of stageList is the i-th entry of the file.
	/// </summary>
	void OnParseDone (XmlParserExt parser)
	{
		if (parser.GetCount() <= 0)
			return;

		// 스테이지 데이터 모두 지우기
		stageList.Clear();

		StringBuilder convertor = new StringBuilder();
		string[] keys = parser.GetKeys();
		ZDebug.Assert(keys != null);

		for (int i = 0; i < keys.Length; ++i)
		{
			Stage stage = new Stage();
			stage.exp = GetIntElementAttribute(i, StaticString.STR_KEY_EXP, 0);

			// Gold and win times come as comma-separated lists; for example "100,200,300" yields
			// three ints, and the asserts require exactly three.
			stage.rewardGolds = ZUtil.GetSplitInt(GetElementAttribute(i, StaticString.STR_KEY_GOLD, string.Empty), ",");
			ZDebug.Assert(stage.rewardGolds.Length == 3);

			stage.winTimes = ZUtil.GetSplitInt(GetElementAttribute(i, StaticString.STR_KEY_WIN_TIME, string.Empty), ",");
			ZDebug.Assert(stage.winTimes.Length == 3);

			stage.friendship = GetIntElementAttribute(i, StaticString.STR_KEY_FRIENDSHIP, 0);

			// Each child element may name a material, license, manual and addon at once. Every
			// non-empty one adds its own loot item, and all of them read the same count attribute.
			int num = parser.GetElementCount(i);
			for (int j = 0; j < num; ++j)
			{
				if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_MATERIAL, string.Empty)))
				{
					InventoryData item = new InventoryData();
					item.itemType = eITEM.MATERIAL;
					// The attribute text is parsed as the enum name and stored as its integer
					// value in subType.
					item.subType = (int)ZUtil.ParseEnum<eMATERIAL>(GetValueAt(i, j, StaticString.STR_KEY_MATERIAL, string.Empty));
					ZDebug.Assert(item.subType >= 0 && item.subType < NUM_OF_STAGE_PER_CHAPTER);
					item.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
					ZDebug.Assert(item.count > 0);
					stage.lootList.Add(item);
				}

				if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_LICENSE, string.Empty)))
				{
					InventoryData item = new InventoryData();
					item.itemType = eITEM.LICENSE;
					item.subType = (int)ZUtil.ParseEnum<eLICENSE>(GetValueAt(i, j, StaticString.STR_KEY_LICENSE, string.Empty));
					ZDebug.Assert(item.subType >= 0 && item.subType < 9);
					item.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
					ZDebug.Assert(item.count > 0);
					stage.lootList.Add(item);
				}

				if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_MANUAL, string.Empty)))
				{
					InventoryData item = new InventoryData();
					item.itemType = eITEM.MANUAL;
					item.subType = (int)ZUtil.ParseEnum<eMANUAL>(GetValueAt(i, j, StaticString.STR_KEY_MANUAL, string.Empty));
					ZDebug.Assert(item.subType >= 0 && item.subType < 1);
					item.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
					ZDebug.Assert(item.count > 0);
					stage.lootList.Add(item);
				}

				if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_ADDON, string.Empty)))
				{
					InventoryData item = new InventoryData();
					item.itemType = eITEM.ADDON;
					item.subType = (int)ZUtil.ParseEnum<eADDON>(GetValueAt(i, j, StaticString.STR_KEY_ADDON, string.Empty));
					ZDebug.Assert(item.subType >= 0 && item.subType < 86);
					item.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
					ZDebug.Assert(item.count > 0);
					stage.lootList.Add(item);
				}
			}
			stageList.Add(stage);
		}
	}

	/// <summary>
	/// The Conditional attribute drops calls to this method from builds where UNITY_EDITOR is not
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintInfoDetail ()
	{
		Debug.LogWarning("<<<< " + this.gameObject.name + " PrintInfoDetail");

		for (int i = 0; i < stageList.Count; ++i)
		{
			bool b = false;
			Stage s = stageList[i];
			string info = i + ") ";
			for (int j = 0; j < s.stageTypes.Count; ++j)
			{
				if (s.stageTypes[j] == eSTAGE.PIRATE)
				{
					b = true;
				}
				info += s.stageTypes[j];
				info += ", ";
			}
			info += s.rewardGolds;
			info += ", ";
			info += s.friendship;
			info += ", ";
			for (int j = 0; j < s.winTimes.Length; ++j)
			{
				info += s.winTimes[j];
				info += ", ";
			}

			// 스테이지 보상들 	이름 , 번호, 갯수 
			for (int j = 0; j < s.lootList.Count; ++j)
			{
				info += s.lootList[j].itemType.ToString();
				info += ":";
				info += s.lootList[j].subType.ToString();
				info += ":";
				info += s.lootList[j].count.ToString();
				info += ", ";
			}

			// Pirate rewards are printed only when one of the stage types is PIRATE.
			if (b)
			{
				info += s.stagePirate.rewardGold;
				info += ", ";
				info += s.stagePirate.addon;
				info += ", ";
			}
			Debug.Log(info);
		}
	}
}

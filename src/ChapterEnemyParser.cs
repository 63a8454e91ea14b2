/*
 * Builds one list of enemy types per chapter from a parsed XML file. Element 0 supplies the stage
 * and chapter counts, and chapter i is read from element i+1. Each row of a chapter element can
 * add an enemy name, a boss name, or both. Initialize registers OnParseDone before the base class
 * starts parsing. GetEnemyList returns data only after OnParseDone has set _isReady.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterEnemyParser : XmlParserExt
{
	public int maxStage = 10;
	public int maxChaper = 10;


	List<List<eENEMY>> chaperEnemyList = new List<List<eENEMY>>();

	public List<eENEMY> GetEnemyList(int chapterIndex)
	{
		// Both bounds are checked because maxChaper comes from the XML and can be larger than the
		// number of lists actually built. Any failure asserts and returns null.
		if (IsReady() && chapterIndex < maxChaper && chapterIndex < chaperEnemyList.Count) {
			return chaperEnemyList[chapterIndex];
		}
		ZDebug.Assert(false);
		return null;
	}

	public override void Initialize (string newFileName)
	{
		// The callback is set before base.Initialize so it is already in place when parsing
		// starts.
		onParseDone = OnParseDone;
		base.Initialize (newFileName);
	}

	void OnParseDone(XmlParserExt parser)
	{
		chaperEnemyList.Clear();

		if (GetCount() <= 0) {
			ZDebug.Assert(false);
			return;
		}
		// Both counts fall back to 10 when element 0 lacks the attribute.
		maxStage = GetIntElementAttribute(0, StaticString.STR_KEY_STAGE, 10);
		maxChaper = GetIntElementAttribute(0, StaticString.STR_KEY_CHAPTER, 10);
		for (int i = 0; i < maxChaper; i++) {
			// Chapter indices are zero-based for callers but one-based in the XML, so chapter 0 is
			// read from element 1.
			int thisChapterIndex = i + 1;
			List<eENEMY> oneChapterEnemyList = new List<eENEMY>();
			int oneChapterCount = parser.GetElementCount(thisChapterIndex);
			for (int j = 0; j < oneChapterCount; j++) {
				string enemyName = GetValueAt(thisChapterIndex, j, StaticString.STR_KEY_ENEMY);
				if(!string.IsNullOrEmpty(enemyName)) {
					eENEMY enemyType = ZUtil.ParseEnum<eENEMY>(enemyName);
					oneChapterEnemyList.Add(enemyType);
				}
				string bossName = GetValueAt(thisChapterIndex, j, StaticString.STR_KEY_BOSS);
				if(!string.IsNullOrEmpty(bossName)) {
					eENEMY bossType = ZUtil.ParseEnum<eENEMY>(bossName);
					oneChapterEnemyList.Add(bossType);
				}
			}
			chaperEnemyList.Add(oneChapterEnemyList);
		}
		_isReady = true;
	}
}

/*
 * Loads per-stage chapter data from an XML file into StageObstacle records and answers lookups on
 * them. Initialize registers OnParseDone with the base parser. OnParseDone rebuilds
 * stageObstacleList from scratch, one record per top-level key. For each key it reads the
 * stage-wide attributes, then walks the child elements, and a single child can add loot, obstacle,
 * boss and enemy entries together. onComplete fires once the list is rebuilt, including when the
 * file has no entries. Every getter maps a stage number to a slot with GetNormalizedStageIndex, so
 * lookups only succeed for slots the parsed file filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterObstacleParser : XmlParserExt
{
    public const int MAX_CHAPTER = 10;
    /// <summary>
    /// Stage slots per chapter; GetNormalizedStageIndex folds any stage number onto the range 0 to
    /// 9 with it.
    /// </summary>
    public const int NUM_OF_STAGE_PER_CHAPTER = 10;

    /// <summary>
    /// Raised at the end of OnParseDone, whether or not any stage was parsed; it may be null and is
    /// checked before each call.
    /// </summary>
    public OnCompelteDelegate onComplete;
    /// <summary>
    /// Filled in key order by OnParseDone and indexed by normalized stage number.
    /// </summary>
    private List<StageObstacle> stageObstacleList = new List<StageObstacle>();	// 스테이지별 장애물 리스트

    public static int GetNormalizedStageIndex(int index)
    {
        // For example, stage 23 gives slot 3 and stage 10 gives slot 0. A negative stage gives a
        // negative remainder in C#, which no list index accepts, so callers must pass non-negative
        // numbers.
        int normalizedStageIndex = (index % NUM_OF_STAGE_PER_CHAPTER);
        return normalizedStageIndex;
    }

    public List<ObstacleInfo> GetStageObstacleList(int stageIndex)
    {
        int listIndex = GetNormalizedStageIndex(stageIndex);
        // This returns the list held by the record, not a copy, so changes made by callers persist
        // in the parsed data.
        return this.stageObstacleList[listIndex].obstacleList;
    }

    public List<StageEnemyInfo> GetEnemyList(int stageIndex)
    {
        int listIndex = GetNormalizedStageIndex(stageIndex);
        return this.stageObstacleList[listIndex].enemyList;
    }

    public List<StageEnemyInfo> GetBossList(int stageIndex)
    {
        int listIndex = GetNormalizedStageIndex(stageIndex);
        return this.stageObstacleList[listIndex].bossList;
    }

    public StageObstacle GetStageObstacle(int stageIndex)
    {
        int listIndex = GetNormalizedStageIndex(stageIndex);
        // Throws if the slot is beyond the parsed count, for instance before parsing has completed
        // or when the file holds fewer than ten stages.
        return this.stageObstacleList[listIndex];
    }

    public int GetStageExp(int stageIndex)
    {
        return this.GetStageObstacle(stageIndex).commanderExp;
    }

    public int GetStageValor(int stageIndex)
    {
        return this.GetStageObstacle(stageIndex).valor;
    }

    public int GetWinTime(int stageIndex, eWINTYPE winType)
    {
        // winType is cast straight to an array index; OnParseDone asserts the array holds
        // eWINTYPE.MAX values, one per win type.
        return this.GetStageObstacle(stageIndex).winTimes[(int)winType];
    }

    public int GetWinGold(int stageIndex, eWINTYPE winType)
    {
        // Same indexing as GetWinTime, over the comma-separated gold values.
        return this.GetStageObstacle(stageIndex).rewardGolds[(int)winType];
    }

    public List<LootData> GetLootList(int stageIndex)
    {
        return this.GetStageObstacle(stageIndex).lootList;
    }

    // 스테이지의 해금 아이템 정보리스트에서 보여지는 아이템 선택
    public LootData GetShowData(int stageIndex)
    {
        List<LootData> lootList = GetLootList(stageIndex);
        LootData showData = null;
        // The loop does not stop at the first match, so when several loot entries are flagged the
        // last one wins; null is returned when none is flagged.
        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].isShowIcon)
            {
                showData = lootList[i];
            }
        }
        return showData;
    }
	
    public override void Initialize(string newFileName)
    {
        // Must be assigned before base.Initialize so the handler is in place when the base parser
        // reports completion through onParseDone.
        onParseDone = OnParseDone;
        base.Initialize(newFileName);
    }

    void OnParseDone(XmlParserExt parser)
    {
        // Clearing first makes a repeat parse replace the stages rather than append to them.
        stageObstacleList.Clear();

        // With no entries the list stays empty, but onComplete still fires, so listeners are told
        // in both cases.
        if( parser.GetCount() <= 0 )
        {
            if( onComplete != null )
                onComplete();

            return;
        }

        // Only the key count is used; each stage's attributes are read by position i, so record
        // order follows key order.
        string [] keys = parser.GetKeys();
        ZDebug.Assert(keys != null);
		
        for (int i = 0; i < keys.Length; i++)
        {
            StageObstacle stageObstacle = new StageObstacle();
            stageObstacle.commanderExp = GetIntElementAttribute(i, StaticString.STR_KEY_EXP, 0);
            stageObstacle.valor = GetIntElementAttribute(i, StaticString.STR_KEY_VALOR, 0);
            stageObstacle.cardgold = GetIntElementAttribute(i, StaticString.STR_KEY_CARDGOLD, 0);
            // Gold and win times are comma-separated integer lists with one value per eWINTYPE in
            // enum order; for example, "300,200,100" puts 300 in slot 0.
            stageObstacle.rewardGolds = ZUtil.GetSplitInt(GetElementAttribute(i, StaticString.STR_KEY_GOLD, string.Empty), ",");
            ZDebug.Assert(stageObstacle.rewardGolds.Length == (int)eWINTYPE.MAX);
            
            stageObstacle.winTimes = ZUtil.GetSplitInt(GetElementAttribute(i, StaticString.STR_KEY_WIN_TIME, string.Empty), ",");
            ZDebug.Assert(stageObstacle.winTimes.Length == (int)eWINTYPE.MAX);

            stageObstacle.friendship = GetIntElementAttribute(i, StaticString.STR_KEY_FRIENDSHIP, 0);

            stageObstacle.transProb  = GetFloatElementAttribute(i, StaticString.STR_KEY_TRANS_PROBABILITY, 0f);
            // Play time falls back to 90 when the attribute is absent; the other stage-wide
            // numbers fall back to 0.
            stageObstacle.playtime   = GetIntElementAttribute(i, StaticString.STR_KEY_PLAYTIME, 90);

            var heroName = GetElementAttribute(i, StaticString.STR_KEY_HERO, string.Empty);
            // An empty or missing hero name leaves heroEncounter at eHEROPREFAB.MAX, the same
            // value the field starts with.
            if(string.IsNullOrEmpty(heroName))
            {
                stageObstacle.heroEncounter = eHEROPREFAB.MAX;
            }
            else
            {
                stageObstacle.heroEncounter = ZUtil.ParseEnum<eHEROPREFAB>(heroName);
            }

            // A child element may carry several of the attributes below, and each check runs
            // independently, so one element can add a loot entry, an obstacle, a boss and an enemy
            // together.
            int count = parser.GetElementCount(i);
            for (int j = 0; j < count; j++)
            {
                string obstacleType = GetValueAt(i, j, StaticString.STR_KEY_OBSTACLE, string.Empty);
                string enemyType    = GetValueAt(i, j, StaticString.STR_KEY_ENEMY, string.Empty);
                string bossType     = GetValueAt(i, j, StaticString.STR_KEY_BOSS, string.Empty);

                // 아이템 리스트
                if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_LOOT, string.Empty)))
                {
                    LootData lootData = new LootData();
                    lootData.itemType = ZUtil.ParseEnum<eITEM>(GetValueAt(i, j, StaticString.STR_KEY_LOOT, string.Empty));

                    int dummy = 0;
                    var subtypeString = GetValueAt(i, j, StaticString.STR_KEY_SUBTYPE, string.Empty);

                    // Subtype text may be a number, taken as is, or an enum name parsed against
                    // the enum that matches the item type. For example, a MANUAL entry with a name
                    // is converted via eMANUAL, and item types outside the four listed get 0.
                    if (int.TryParse(subtypeString, out dummy))
                    {
                        lootData.subType = dummy;
                    }
                    else
                    {
                        switch (lootData.itemType)
                        {
                            // 각각의 타입 별로 String 파싱해서 매칭되는 번호를 변환해둡니다.
                            case eITEM.LICENSE:
                                lootData.subType = ((int)ZUtil.ParseEnum<eLICENSE>(subtypeString));
                                break;
                            case eITEM.MANUAL:
                                lootData.subType = ((int)ZUtil.ParseEnum<eMANUAL>(subtypeString));
                                break;
                            case eITEM.ADDON:
                                lootData.subType = ((int)ZUtil.ParseEnum<eADDON>(subtypeString));
                                break;
                            case eITEM.MATERIAL:
                                lootData.subType = ((int)ZUtil.ParseEnum<eMATERIAL>(subtypeString));
                                break;
                            default:
                                lootData.subType = 0;
                                break;
                        }
                    }

                    // However the subtype was obtained, it must fall inside its enum's range; a
                    // raw number skips the name parse, so only this assert checks it.
                    switch (lootData.itemType)
                    {
                        case eITEM.LICENSE:
                            ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eLICENSE.MAX);
                            break;
                        case eITEM.MANUAL:
                            ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eMANUAL.MAX);
                            break;
                        case eITEM.ADDON:
                            ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eADDON.MAX);
                            break;
                        case eITEM.MATERIAL:
                            ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eMATERIAL.MAX);
                            break;
                        default:
                            break;
                    }
                    

                    // The element's single count attribute is read by this and every loot branch
                    // below, so an element mixing several loot attributes gives each the same
                    // count.
                    lootData.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
                    ZDebug.Assert(lootData.count > 0);

                    // Both drop chances are percentages from 0 to 100, one read from the
                    // first-probability key and one from the other-probability key.
                    lootData.dropProbabilityFirst = GetFloatValueAt(i, j, StaticString.STR_KEY_LOOT_PROBABILITY_FIRST, 0f);
                    ZDebug.Assert(lootData.dropProbabilityFirst >= 0f && lootData.dropProbabilityFirst <= 100f);
                    lootData.dropProbabilityOther = GetFloatValueAt(i, j, StaticString.STR_KEY_LOOT_PROBABILITY_OTHER, 0f);
                    ZDebug.Assert(lootData.dropProbabilityOther >= 0f && lootData.dropProbabilityOther <= 100f);

                    lootData.isShowIcon = GetBoolValueAt(i, j, StaticString.STR_KEY_LOOT_SHOW_ICON, false);

                    stageObstacle.lootList.Add(lootData);
                }

                // The material, license, manual and addon attributes are shorthands for a loot
                // entry of that item type; they set no drop chances or show-icon flag.
                if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_MATERIAL, string.Empty)))    // add material
                {
                    LootData lootData = new LootData();

                    lootData.itemType = eITEM.MATERIAL;
                    lootData.subType = ((int)ZUtil.ParseEnum<eMATERIAL>(GetValueAt(i, j, StaticString.STR_KEY_MATERIAL, string.Empty)));
                    ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eMATERIAL.MAX);

                    lootData.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
                    ZDebug.Assert(lootData.count > 0);

                    stageObstacle.lootList.Add(lootData);
                }
                if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_LICENSE, string.Empty)))    // add license
                {
                    LootData lootData = new LootData();

                    lootData.itemType = eITEM.LICENSE;
                    lootData.subType = ((int)ZUtil.ParseEnum<eLICENSE>(GetValueAt(i, j, StaticString.STR_KEY_LICENSE, string.Empty)));
                    ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eLICENSE.MAX);

                    lootData.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
                    ZDebug.Assert(lootData.count > 0);

                    stageObstacle.lootList.Add(lootData);
                }
                if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_MANUAL, string.Empty)))    // add manual
                {
                    LootData lootData = new LootData();

                    lootData.itemType = eITEM.MANUAL;
                    lootData.subType = ((int)ZUtil.ParseEnum<eMANUAL>(GetValueAt(i, j, StaticString.STR_KEY_MANUAL, string.Empty)));
                    ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eMANUAL.MAX);

                    lootData.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
                    ZDebug.Assert(lootData.count > 0);

                    stageObstacle.lootList.Add(lootData);
                }
                if (!string.IsNullOrEmpty(GetValueAt(i, j, StaticString.STR_KEY_ADDON, string.Empty)))    // add addon
                {
                    LootData lootData = new LootData();

                    lootData.itemType = eITEM.ADDON;
                    lootData.subType = ((int)ZUtil.ParseEnum<eADDON>(GetValueAt(i, j, StaticString.STR_KEY_ADDON, string.Empty)));
                    ZDebug.Assert(lootData.subType >= 0 && lootData.subType < (int)eADDON.MAX);

                    lootData.count = GetIntValueAt(i, j, StaticString.STR_KEY_COUNT, 0);
                    ZDebug.Assert(lootData.count > 0);
                    stageObstacle.lootList.Add(lootData);
                }

                if(!string.IsNullOrEmpty(obstacleType))
                {
                    ObstacleInfo obstacleInfo = new ObstacleInfo();

                    // obstacle 타입
                    obstacleInfo.obstacle = ZUtil.ParseEnum<eOBSTACLE>(GetValueAt(i, j, StaticString.STR_KEY_OBSTACLE, string.Empty));
                    // Obstacle values must lie from eOBSTACLE.LAKE up to, but not including, MAX.
                    ZDebug.Assert((int)obstacleInfo.obstacle >= (int)eOBSTACLE.LAKE && (int)obstacleInfo.obstacle < (int)eOBSTACLE.MAX);                    

                    // A teleport needs two points: the position text holds two bracketed vectors
                    // split with the \| pattern, the first going to position and the second to
                    // subPosition.
                    if( obstacleInfo.obstacle == eOBSTACLE.TELEPORT )
                    {
						string[] positionArray = ZUtil.GetSplitString(GetValueAt(i, j, StaticString.STR_KEY_POSITION, string.Empty), @"\|");
                        ZDebug.Assert( positionArray.Length == 2, "TELE point is not 2" );
                        obstacleInfo.position = ZUtil.GetVector2WithBracket(positionArray[0]);
                        obstacleInfo.subPosition = ZUtil.GetVector2WithBracket(positionArray[1]);
                    }
                    else
                    {
                        obstacleInfo.position  = ZUtil.GetVector2WithBracket(GetValueAt(i, j, StaticString.STR_KEY_POSITION, string.Empty));
                    }

                    // Scale uses the same bracketed vector format as position.
                    obstacleInfo.scale = ZUtil.GetVector2WithBracket(GetValueAt(i, j, StaticString.STR_KEY_SCALE, string.Empty));
                    stageObstacle.obstacleList.Add(obstacleInfo);
                }

                if(!string.IsNullOrEmpty(bossType))
                {
                    StageEnemyInfo bossInfo = new StageEnemyInfo();
                    eENEMY enemy = ZUtil.ParseEnum<eENEMY>(GetValueAt(i, j, StaticString.STR_KEY_BOSS, string.Empty));
                    // Bosses must come from the EnemyInfo boss range. Their squad and star come
                    // from BOSS_DATA_INFO, which is indexed by the raw enum value, while enemies
                    // below subtract EnemySTART first.
                    ZDebug.Assert((int)enemy >= (int)EnemyInfo.BossSTART && (int)enemy < (int)EnemyInfo.BossMAX);
                    bossInfo.enemyType = enemy;

                    var bossData = EnemyInfo.BOSS_DATA_INFO[(int)bossInfo.enemyType];
                    bossInfo.squadType = DataInfo.GetSquadType(bossData.squad);
                    bossInfo.squad     = bossData.squad;
                    // Level is read from the element itself and is 0 when absent; squad and star
                    // come from the boss table.
                    bossInfo.level     = GetIntValueAt(i, j, StaticString.STR_KEY_LEVEL, 0);
                    bossInfo.star      = bossData.star;
                    ZDebug.Assert((int)bossInfo.star >= 0 && (int)bossInfo.star < 5);

                    // Several candidate positions may be given, split with the \| pattern; all are
                    // kept in randPosition.
                    string[] positionArray = ZUtil.GetSplitString(GetValueAt(i, j, StaticString.STR_KEY_POSITION, string.Empty), @"\|");
                    ZDebug.Assert(positionArray.Length > 0);
                    for (int k = 0; k < positionArray.Length; k++)
                    {
                        var boss_pos = ZUtil.GetVector2WithBracket(positionArray[k]);
                        bossInfo.randPosition.Add(boss_pos);
                    }
                    
                    stageObstacle.bossList.Add(bossInfo);
                    // Only boss elements add to stageTypes, one BOSS marker per boss, so the list
                    // stays empty for stages without bosses.
                    stageObstacle.stageTypes.Add(eSTAGE.BOSS);
                }

                if(!string.IsNullOrEmpty(enemyType))
                {
                    StageEnemyInfo levelUnit = new StageEnemyInfo();
                    eENEMY enemy = ZUtil.ParseEnum<eENEMY>(GetValueAt(i, j, StaticString.STR_KEY_ENEMY, string.Empty));
                    ZDebug.Assert((int)enemy >= (int)EnemyInfo.EnemySTART && (int)enemy < (int)EnemyInfo.EnemyMAX);
                    levelUnit.enemyType = enemy;

                    // Enemy data is stored from EnemySTART onward, hence the offset; for example,
                    // the EnemySTART value itself maps to slot 0.
                    var levelData = EnemyInfo.ENEMY_DATA_INFO[(int)levelUnit.enemyType - (int)EnemyInfo.EnemySTART];
                    levelUnit.squadType = DataInfo.GetSquadType(levelData.squad);
                    levelUnit.squad     = levelData.squad;
                    levelUnit.level     = GetIntValueAt(i, j, StaticString.STR_KEY_LEVEL, 0);

                    string[] positionArray = ZUtil.GetSplitString(GetValueAt(i, j, StaticString.STR_KEY_POSITION, string.Empty), @"\|");
                    ZDebug.Assert(positionArray.Length > 0);
                    for (int k = 0; k < positionArray.Length; k++)
                    {
                        var level_pos = ZUtil.GetVector2WithBracket(positionArray[k]);
                        levelUnit.randPosition.Add(level_pos);
                    }

                    stageObstacle.enemyList.Add(levelUnit);
                }
            }
            
            this.stageObstacleList.Add(stageObstacle);
        }

		// Fires after every stage is built, so listeners can query any parsed slot.
		if( onComplete != null )
            onComplete();
    }

    /// <summary>
    /// Calls to this method are compiled only when UNITY_EDITOR is defined, so builds without that
    /// symbol skip it entirely.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintInfoDetail()
    {
		Debug.LogWarning("<<<< " + gameObject.name + " PrintInfoDetail");
        
        string msg = "";
        for( int i = 0; i < stageObstacleList.Count; i++ )
        {
            StageObstacle stageObstacle = stageObstacleList[i];
            // msg restarts for each stage, giving one log entry per stage that lists its obstacles
            // with their position and scale.
            msg = i + ") ";

            for( int j = 0; j < stageObstacle.obstacleList.Count; j++ )
            {
                ObstacleInfo obstacleInfo = stageObstacle.obstacleList[j];
                msg += obstacleInfo.obstacle.ToString();
                msg += ", ";
                msg += obstacleInfo.position;
                msg += ", ";
                msg += obstacleInfo.scale;
                msg += "\n";
            }
            
            Debug.Log(msg);
        }
    }
}

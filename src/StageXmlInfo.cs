/*
 * Component holding per-stage tuning values as serialized fields, plus a loot table keyed by item
 * type and then by sub-type, with a LootData record in each entry. SetLoot creates or overwrites
 * entries and RemoveLoot deletes one. The lookup methods go through Contains, so absent entries
 * give null or zero rather than a KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StageXmlInfo : MonoBehaviour
{
    /// <summary>
    /// 중립 획득 확률
    /// </summary>
    public float transProb;
    public int friendship;
    public int valor;
    public int cardgold;
    /// <summary>
    /// 경험치
    /// </summary>
    public int commnderExp = 300;
    /// <summary>
    /// time scale n배 걸리는 시간 ex) 120초
    /// </summary>
    public int playtime = 120;
    /// <summary>
    /// 승리 보상 스타 3개, 2개, 1개 획득 시간 [40, 60, 90]
    /// </summary>
    public int[] winTime = { 40, 60, 90 };
    /// <summary>
    /// 금화 3개, 2개, 1개 획득 계수 [150, 75, 35]
    /// </summary>
    public int[] gold = { 150, 75, 35 };
    /// <summary>
    /// 필수 소환할 히어로 프리팹 타입
    /// </summary>
    public eHEROPREFAB heroEncounter = eHEROPREFAB.MAX;

    /// <summary>
    /// Static, so these values are shared by every instance rather than set per stage.
    /// </summary>
    public static float PROB_FIRST = 100f;
    public static float PROB_OTHER = 25f;

    // 스테이지 챕터에 따른 드랍 테이블
    Dictionary<eITEM, Dictionary<int, LootData>> lootDict = new Dictionary<eITEM, Dictionary<int, LootData>>(); // sub, lootData
       
	// itemType 키에 완성된 loot dictionary return   
    public Dictionary<int, LootData> GetLootDict( eITEM itemType )
    {
        // Returns the stored inner dictionary itself, so edits by the caller change this table.
        // Returns null when the item type has never been set.
        if( true == Contains( itemType ) )
            return lootDict[itemType];
           
        return null;
    }
    
	// itemType subtype id, 드랍개수, 드랍확률(스테이지 최초, 최초 제외)
    // 최초 클리어에 따라 드랍 확률 달라짐
    public void SetLoot( eITEM itemType, int subType, int count, float probabilityFirst, float probabilityOther, bool isShowIcon )
    {
        // A count of zero or less is ignored outright: an existing entry keeps its old count and
        // probabilities instead of being removed.
        if( count <= 0 ) return;
        
        Dictionary<int, LootData> _dict = null;
        if( true == lootDict.ContainsKey( itemType ) )
        {
            _dict = lootDict[itemType];            
        }
        else
        {
            _dict = new Dictionary<int, LootData>();
            lootDict.Add( itemType, _dict );
        }
        
        LootData newLootData = null;
        // An existing entry is updated in place; itemType and subType are written only when the
        // entry is created.
        if( true == _dict.ContainsKey( subType ) )
        {
            newLootData = _dict[subType];
        }
        else
        {
            newLootData = new LootData();
            _dict.Add( subType, newLootData );
            
            newLootData.itemType = itemType;
            newLootData.subType = subType;
        }
        
        newLootData.count = count;
        newLootData.dropProbabilityFirst = probabilityFirst;
        newLootData.dropProbabilityOther = probabilityOther;
        newLootData.isShowIcon = isShowIcon;
    }

    public void RemoveLoot( eITEM itemType, int subType )
    {
        // Removing the last sub-type leaves an empty inner dictionary, so Contains(itemType) stays
        // true and GetLootDict returns that empty dictionary.
        if( true == Contains( itemType, subType ) )
        {
            lootDict[itemType].Remove( subType );
        }
    }

    public bool Contains( eITEM itemType )
    {
        bool result = false;

        if( true == lootDict.ContainsKey( itemType ) )
        {
            result = true;            
        }

        return result;
    }

    public bool Contains( eITEM itemType, int subType )
    {
        bool result = false;

        if( true == lootDict.ContainsKey( itemType ) &&
             true == lootDict[itemType].ContainsKey( subType ) )
        {
            result = true;      
        }

        return result;
    }

    /// <summary>
    /// An absent item type or sub-type gives 0. The two probability getters below follow the same
    /// rule with 0.0f.
    /// </summary>
    public int GetCount( eITEM itemType, int subType )
    {
        int result = 0;

        if( true == Contains( itemType, subType ) )
        {
            result = lootDict[itemType][subType].count;
        }

        return result;
    }

    public float GetProbabilityFirst( eITEM itemType, int subType )
    {
        float result = 0.0f;

        if( true == Contains( itemType, subType ) )
        {
            result = lootDict[itemType][subType].dropProbabilityFirst;
        }

        return result;
    }
    
    public float GetProbabilityOther( eITEM itemType, int subType )
    {
        float result = 0.0f;

        if( true == Contains( itemType, subType ) )
        {
            result = lootDict[itemType][subType].dropProbabilityOther;
        }

        return result;
    }
}

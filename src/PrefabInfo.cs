/*
 * Turns hero and squad-unit prefab enums into resource-name strings, and reads tier, star, slot
 * index and squad type back out of the enum names. The parsers expect names shaped like "W_03_02":
 * a squad-type letter at position 0, a two-digit tier at positions 2–3 and a two-digit slot at
 * positions 5–6. The list and count helpers walk the nested PREFAB_CATEGORY tables in
 * PrefabInfo_Hero and PrefabInfo_Squad, indexing first by squad type and then by star or tier, so
 * those tables must follow the enum order. Prefab names are an entry of STR_PREFAB_BASE, picked by
 * the eUNIT value, with the enum name added after it.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

//---------------------------------------------------------
//---------------------------------------------------------
//  Static
//---------------------------------------------------------
public static class PrefabInfo
{
    /// <summary>
    /// Indexed by the int value of eUNIT (ALLY, HERO, ENEMY and BOSS are used here), so the order
    /// of these entries must match that enum.
    /// </summary>
    private static string[] STR_PREFAB_BASE    = new string[] { 
        "Unit", "Hero", "Enemy", "Boss" };
    /// <summary>
    /// Indexed by eSQUADTYPE, and GetSquadType scans it up to eSQUADTYPE.MAX, so the order must
    /// match that enum and each letter must match the first character of the prefab enum names.
    /// </summary>
    private static string[] STR_SQUADTYPE_CHAR = new string[] { 
        "W", "G", "R", "H", "M", "C" };
    //88888888888888888888888888888888888888888888888888886=
    //8888 ...   HERO   ...                                8=
    //88888888888888888888888888888888888888888888888888886=
    public static string GetHeroThumbname(eHEROPREFAB prefabIndex)
    {
        // Appending an enum appends its name, so W_03_02 gives "HERO_W_03_02".
        StringBuilder sb = new StringBuilder();

        sb.Length = 0;
        sb.Append("HERO_");
        sb.Append(prefabIndex);

        return sb.ToString();
    }
    public static List<eHEROPREFAB> GetHeroPrefabListOrdered(eSQUADTYPE squadType)
    {
        List<eHEROPREFAB> returns = new List<eHEROPREFAB>();

        // FIVE + 1 makes the loop include FIVE; the result is flattened by star first, then by
        // table order within each star row.
        for (eHEROSTAR star = eHEROSTAR.ONE; star < eHEROSTAR.FIVE + 1; ++star) {
            eHEROPREFAB[] prefabList = 
                GetHeroPrefabList(squadType, star);

            for (int i = 0; i < prefabList.Length; ++i) {
                returns.Add(prefabList[i]);
            }
        }

        return returns;
    }
    public static eHEROPREFAB[][] GetHeroPrefabList(eSQUADTYPE squadType)
    {
        // Returns the static table's own inner array, so changing the result changes the shared
        // table.
        return PrefabInfo_Hero.PREFAB_CATEGORY[(int) squadType];
    }
    public static eHEROPREFAB[] GetHeroPrefabList(eSQUADTYPE squadType, eHEROSTAR star)
    {
        return PrefabInfo_Hero.PREFAB_CATEGORY[(int) squadType][(int) star];
    }
    public static int GetHeroPrefabCount(eSQUADTYPE squadType)
    {
        int count = 0;
        for (eHEROSTAR star = eHEROSTAR.ONE; star < eHEROSTAR.FIVE + 1; ++star)
            count += GetHeroPrefabCount(squadType, star);
        return count;
    }
    public static int GetHeroPrefabCount(eSQUADTYPE squadType, eHEROSTAR star)
    {
        return PrefabInfo_Hero.PREFAB_CATEGORY[(int) squadType][(int) star].Length;
    }
    /// <summary>
    /// An index out of range at any level throws IndexOutOfRangeException; the catch logs it and
    /// returns the W_01_00 default in its place.
    /// </summary>
    public static eHEROPREFAB GetHeroprefabEnum(eSQUADTYPE squadType, eHEROSTAR star, int index)
    {
        eHEROPREFAB returns = eHEROPREFAB.W_01_00;

        try {
            returns = PrefabInfo_Hero.PREFAB_CATEGORY[(int) squadType][(int) star][index];
        }
        catch {
            Debug.LogError("GetHeroprefabEnum Error " + squadType + ", " + star + ", " + index);
        }

        return returns;
    }
    //88888888888888888888888888888888888888888888888888886=
    //8888 ...   SQUAD   ...                               8=
    //88888888888888888888888888888888888888888888888888886=
    public static List<eUNITPREFAB> GetSquadPrefabListOrdered(eSQUADTYPE squadType)
    {
        List<eUNITPREFAB> returns = new List<eUNITPREFAB>();

        for (eTIER tier = eTIER.ONE; tier < eTIER.FIVE + 1; ++tier) {
            eUNITPREFAB[] prefabList = 
                GetSquadPrefabList(squadType, tier);

            for (int i = 0; i < prefabList.Length; ++i) {
                returns.Add(prefabList[i]);
            }
        }

        return returns;
    }
    public static eUNITPREFAB[][] GetSquadPrefabList(eSQUADTYPE squadType)
    {
        return PrefabInfo_Squad.PREFAB_CATEGORY[(int) squadType];
    }
    public static eUNITPREFAB[] GetSquadPrefabList(eSQUADTYPE squadType, eTIER tier)
    {
        return PrefabInfo_Squad.PREFAB_CATEGORY[(int) squadType][(int) tier];
    }
    public static string GetSquadPrefabname(eSQUAD type)
    {
        // Adds a leading underscore before the squad name, so W2_WARRIOR becomes the ALLY base
        // followed by "_W2_WARRIOR".
        return GetPrefabname("_" + type.ToString(), eUNIT.ALLY);
    }

    public static string GetHeroPrefabname(eHEROPREFAB type)
    {
        // Uses no separator, so W_03_02 becomes the HERO base string followed directly by
        // "W_03_02".
        return GetPrefabname(type.ToString(), eUNIT.HERO);
    }

    /// <summary>
    /// Only chooses between the BOSS and ENEMY base strings and never appends the type, so every
    /// non-boss enemy gets the same name.
    /// </summary>
    public static string GetEnemyPrefabname(eENEMY type)
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        if (EnemyInfo.IsBoss(type))
            sb.Append(STR_PREFAB_BASE[(int)eUNIT.BOSS]);
        else
            sb.Append(STR_PREFAB_BASE[(int)eUNIT.ENEMY]);
        return sb.ToString();
    }
    public static string GetPrefabname(string strEnum, eUNIT unitType)
    {
        StringBuilder sb = new StringBuilder();

        sb.Length = 0;

        sb.Append(STR_PREFAB_BASE[(int)unitType]);
        sb.Append(strEnum.ToString());

        return sb.ToString();
    }
    /// <summary>
    /// Turns the one-based tier in the name into a zero-based value: "W_03_02" gives 3, which
    /// becomes 2 and then (eHEROSTAR)2, the row index in PREFAB_CATEGORY. A parse failure gives 0,
    /// which stays 0.
    /// </summary>
    public static eHEROSTAR GetStar(eHEROPREFAB type)
    {
        int tier = GetTier(type.ToString(), eUNIT.HERO);
        if (tier > 0)
            --tier;

        eHEROSTAR returns = (eHEROSTAR) tier;
        return returns;
    }
    /// <summary>
    /// Reads characters 2–3 of the name; TryParse leaves 0 if they aren't digits, and a name
    /// shorter than 4 characters makes Substring throw.
    /// </summary>
    public static int GetTier(string strEnum, eUNIT unitType)
    {
        string tierstr = strEnum.Substring(2, 2);
        int tierint = 0;
        int.TryParse(tierstr, out tierint);
        return tierint;
    }
    public static int GetIndex(eHEROPREFAB type)
    {
        return GetIndex(type.ToString());
    }
    public static int GetIndex(eUNITPREFAB type)
    {
        return GetIndex(type.ToString());
    }
    /// <summary>
    /// Reads characters 5–6, so "W_03_02" gives 2; a name shorter than 7 characters makes Substring
    /// throw, and digits that won't parse give 0.
    /// </summary>
    public static int GetIndex(string strEnum)
    {
        string indexstr = strEnum.Substring(5, 2);
        int indexint = 0;
        int.TryParse(indexstr, out indexint);
        return indexint;
    }
    public static eSQUADTYPE GetSquadType(eHEROPREFAB type)
    {
        return GetSquadType(type.ToString());
    }
    public static eSQUADTYPE GetSquadType(eUNITPREFAB type)
    {
        return GetSquadType(type.ToString());
    }
    /// <summary>
    /// Matches the first character against STR_SQUADTYPE_CHAR: "R_02_01" matches at position 2 and
    /// returns (eSQUADTYPE)2. A letter with no match falls back to WARRIOR.
    /// </summary>
    public static eSQUADTYPE GetSquadType(string strEnum)
    {
        eSQUADTYPE returns = eSQUADTYPE.WARRIOR;
        string squadStr = strEnum.Substring(0, 1);
        for (int i = 0; i < (int) eSQUADTYPE.MAX; ++i) {
            if (squadStr.CompareTo(PrefabInfo.STR_SQUADTYPE_CHAR[i]) == 0) {
                returns = (eSQUADTYPE) i;
                break;
            }
        }

        return returns;
    }
    public static string GetSquadTypeChar(eSQUADTYPE squadType)
    {
        return STR_SQUADTYPE_CHAR[(int) squadType];
    }
    /// <summary>
    /// Looks up by the enum's int value, so PREFAB_SQUAD_INFO must list squads in eUNITPREFAB
    /// order.
    /// </summary>
    public static eSQUAD GetSquad(eUNITPREFAB type)
    {
        return PrefabInfo_Squad.PREFAB_SQUAD_INFO[(int) type];
    }
}

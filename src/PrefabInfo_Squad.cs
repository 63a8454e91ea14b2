/*
 * Holds two position-based lookup tables for squad-unit prefabs, both listed in W, G, R, H, M, C
 * squad order with five tiers in each. PREFAB_SQUAD_INFO maps an eUNITPREFAB, through its int
 * value, to its eSQUAD for PrefabInfo.GetSquad, while PREFAB_CATEGORY groups the unit prefabs
 * [squad type][tier][slot] for PrefabInfo's squad list methods. Lookups go by position and never
 * by name, so reordering either table without the matching enum changes every result.
 */
using UnityEngine;

public static class PrefabInfo_Squad
{ 
    /// <summary>
    /// Holds 30 entries, five tiers for each of the six squad letters in ascending tier order. If
    /// eUNITPREFAB counts from 0 in the same order as PREFAB_CATEGORY, then R_03_00 would be value
    /// 12, and position 12 here is R3_NINJA. An entry added here without the matching enum value
    /// shifts every squad after it.
    /// </summary>
    public static eSQUAD[] PREFAB_SQUAD_INFO = 
    {
        eSQUAD.W1_PAWN,
        eSQUAD.W2_WARRIOR,
        eSQUAD.W3_GLADIATOR, 
        eSQUAD.W4_BERSERKER, 
        eSQUAD.W5_SLAYER,
        eSQUAD.G1_SQUIRE,
        eSQUAD.G2_GUARD,
        eSQUAD.G3_KNIGHT,
        eSQUAD.G4_TEMPLAR,
        eSQUAD.G5_PALADIN,
        eSQUAD.R1_THIEF,
        eSQUAD.R2_ROGUE,
        eSQUAD.R3_NINJA,
        eSQUAD.R4_ASSASSIN,
        eSQUAD.R5_SHADOW,
        eSQUAD.H1_ARCHER,
        eSQUAD.H2_HUNTER,
        eSQUAD.H3_RANGER,
        eSQUAD.H4_MUSKETEER,
        eSQUAD.H5_SNIPER,
        eSQUAD.M1_APPRENTICE,
        eSQUAD.M2_MAGE,
        eSQUAD.M3_SORCERER,
        eSQUAD.M4_SAGE,
        eSQUAD.M5_WIZARD,
        eSQUAD.C1_ACOLYTE,
        eSQUAD.C2_CLERIC,
        eSQUAD.C3_PRIEST,
        eSQUAD.C4_BISHOP,
        eSQUAD.C5_SAINT,
    };
    /// <summary>
    /// Unlike the hero table, each tier row holds exactly one prefab, always at slot 00, so
    /// GetSquadPrefabListOrdered returns five entries per squad type in tier order. Each name's
    /// tier digits equal its row index plus one, which keeps PrefabInfo.GetTier consistent with
    /// where the entry sits. Rows are read only from tier ONE through FIVE, so a sixth row would
    /// never reach the ordered lists. The arrays are public and mutable, and GetSquadPrefabList
    /// hands out references to them.
    /// </summary>
    public static eUNITPREFAB[][][] PREFAB_CATEGORY = 
    {
        //====================================
        // eSQUADTYPE.WARRIOR
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.W_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.W_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.W_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.W_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.W_05_00,              
            },
        },

        //====================================
        // eSQUADTYPE.GUARD
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.G_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.G_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.G_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.G_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.G_05_00,              
            },
        },

        //====================================
        // eSQUADTYPE.ROGUE
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.R_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.R_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.R_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.R_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.R_05_00,              
            },
        },

        //====================================
        // eSQUADTYPE.HUNTER
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.H_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.H_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.H_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.H_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.H_05_00,              
            },
        },

        //====================================
        // eSQUADTYPE.MAGE
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.M_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.M_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.M_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.M_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.M_05_00,              
            },
        },

        //====================================
        // eSQUADTYPE.CLERIC
        //====================================
        new eUNITPREFAB[][] 
        { 
            new eUNITPREFAB[] {
                eUNITPREFAB.C_01_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.C_02_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.C_03_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.C_04_00,              
            },
            new eUNITPREFAB[] {
                eUNITPREFAB.C_05_00,              
            },
        },
    }; 

}

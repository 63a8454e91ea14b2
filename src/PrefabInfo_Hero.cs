/// <summary>
/// Holds the hero prefab table as a jagged array indexed [squad type][star][slot], which
/// PrefabInfo's hero list, count and lookup methods read. The outer level has six groups, in the
/// order warrior, guard, rogue, hunter, mage, cleric, the same order as the STR_SQUADTYPE_CHAR
/// letters. Each group has five star rows, and their lengths differ: the warrior rows hold 1, 2, 5,
/// 2 and 2 entries (12 in all), while the cleric rows hold 1, 2, 4, 2 and 1 (10 in all). Each
/// entry's tier digits equal its row plus one and its last digits equal its slot, so (int)GetStar
/// and GetIndex on an entry give back its row and its slot.
/// </summary>
public static class PrefabInfo_Hero
{
    public static eHEROPREFAB[][][] PREFAB_CATEGORY = 
    {
        //====================================
        // eSQUADTYPE.WARRIOR
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.W_01_00,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.W_02_00,
                eHEROPREFAB.W_02_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.W_03_00,
                eHEROPREFAB.W_03_01,
                eHEROPREFAB.W_03_02,
                eHEROPREFAB.W_03_03,
                eHEROPREFAB.W_03_04,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.W_04_00,
                eHEROPREFAB.W_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.W_05_00,
                eHEROPREFAB.W_05_01,
            },
        },

        //====================================
        // eSQUADTYPE.GUARD
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.G_01_00,              
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.G_02_00,
                eHEROPREFAB.G_02_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.G_03_00,
                eHEROPREFAB.G_03_01,
                eHEROPREFAB.G_03_02,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.G_04_00,
                eHEROPREFAB.G_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.G_05_00,
                eHEROPREFAB.G_05_01,
            },
        },

        //====================================
        // eSQUADTYPE.ROGUE
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.R_01_00,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.R_02_00,
                eHEROPREFAB.R_02_01,
                eHEROPREFAB.R_02_02,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.R_03_00,
                eHEROPREFAB.R_03_01,
                eHEROPREFAB.R_03_02,
                eHEROPREFAB.R_03_03,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.R_04_00,
                eHEROPREFAB.R_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.R_05_00,
                eHEROPREFAB.R_05_01,
            },
        },

        //====================================
        // eSQUADTYPE.HUNTER
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.H_01_00,              
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.H_02_00,
                eHEROPREFAB.H_02_01,
                eHEROPREFAB.H_02_02,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.H_03_00,
                eHEROPREFAB.H_03_01,
                eHEROPREFAB.H_03_02,
                eHEROPREFAB.H_03_03,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.H_04_00,
                eHEROPREFAB.H_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.H_05_00,
                eHEROPREFAB.H_05_01,
            },
        },

        //====================================
        // eSQUADTYPE.MAGE
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.M_01_00,              
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.M_02_00,
                eHEROPREFAB.M_02_01,
                eHEROPREFAB.M_02_02,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.M_03_00,
                eHEROPREFAB.M_03_01,
                eHEROPREFAB.M_03_02,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.M_04_00,
                eHEROPREFAB.M_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.M_05_00,
                eHEROPREFAB.M_05_01,
            },
        },

        //====================================
        // eSQUADTYPE.CLERIC
        //====================================
        new eHEROPREFAB[][] 
        { 
            new eHEROPREFAB[] {
                eHEROPREFAB.C_01_00,              
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.C_02_00,
                eHEROPREFAB.C_02_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.C_03_00,
                eHEROPREFAB.C_03_01,
                eHEROPREFAB.C_03_02,
                eHEROPREFAB.C_03_03,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.C_04_00,
                eHEROPREFAB.C_04_01,
            },
            new eHEROPREFAB[] {
                eHEROPREFAB.C_05_00,
            },
        },
    };
}

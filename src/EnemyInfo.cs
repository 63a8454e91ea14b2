/*
 * Static lookup tables and helpers that map eENEMY values and enemy name strings to squad data.
 * Boss types occupy the half-open range BossSTART to BossMAX and index BOSS_DATA_INFO by their raw
 * enum value. Regular types start at EnemySTART and index ENEMY_DATA_INFO by their offset from it.
 * GetSquad uses IsBoss to pick the table, and GetSquadType hands the resulting squad to DataInfo.
 * The name lookups return -1 cast to eENEMY when nothing matches.
 */
using UnityEngine;

/// <summary>
/// Enemy의 정보를 표현하는 클래스
/// </summary>
public static class EnemyInfo
{
    public static eENEMY BossSTART = eENEMY.Fenrir;
    /// <summary>
    /// BossMAX is excluded from the boss range and equals EnemySTART, so the boss and regular
    /// ranges meet without overlapping.
    /// </summary>
    public static eENEMY BossMAX = eENEMY.DemonCleric;		// 보스 최대 타입


    public static eENEMY EnemySTART = eENEMY.DemonCleric;
    public static eENEMY EnemyMAX = eENEMY.MAX;				// 최대값
    /// <summary>
    /// Counts the regular types from EnemySTART up to, but not including, MAX.
    /// </summary>
    public static int EnemyMAXCount = ((int)EnemyMAX - (int)EnemySTART);

    /// <summary>
    /// Row order must follow the boss enum order, because GetBossType and GetSquad both treat a row
    /// index and a raw eENEMY value as the same number.
    /// </summary>
    public static SpawnSquadData[] BOSS_DATA_INFO = new SpawnSquadData[] {
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Fenrir", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.R1_THIEF, "Arouraios", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.H1_ARCHER, "Kobalo", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Lycaeon", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Arachanai", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.G1_SQUIRE, "Velorakk", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Karcasiss", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.M1_APPRENTICE, "Priscus", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Grukktgash", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.M1_APPRENTICE, "Lamia", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.W1_PAWN, "Murahkan", eHEROSTAR.ONE),
        new SpawnSquadData(25, eSQUAD.G1_SQUIRE, "Klein",eHEROSTAR.THREE),
        new SpawnSquadData(25, eSQUAD.G1_SQUIRE, "Klaus",eHEROSTAR.THREE),
        new SpawnSquadData(25, eSQUAD.G1_SQUIRE, "Carriage",eHEROSTAR.TWO),
    };

    /// <summary>
    /// Row i describes the type EnemySTART + i, so entries must stay in enum order; for example,
    /// the value seven past EnemySTART reads the GoblinHunter row.
    /// </summary>
    public static SpawnSquadData[] ENEMY_DATA_INFO = new SpawnSquadData[] {
        new SpawnSquadData(41, eSQUAD.C5_SAINT, "DemonCleric"),
        new SpawnSquadData(41, eSQUAD.H5_SNIPER, "DemonHunter"),
        new SpawnSquadData(41, eSQUAD.M5_WIZARD, "DemonMage"),
        new SpawnSquadData(41, eSQUAD.G5_PALADIN, "DemonGuard"),
        new SpawnSquadData(40, eSQUAD.G4_TEMPLAR, "ElementGolemGuard"),
        new SpawnSquadData(40, eSQUAD.R4_ASSASSIN, "ElementRogue"),
        new SpawnSquadData(40, eSQUAD.C4_BISHOP, "ElementWaterCleric"),
        new SpawnSquadData(20, eSQUAD.H2_HUNTER, "GoblinHunter"),
        new SpawnSquadData(20, eSQUAD.M2_MAGE, "GoblinMage"),
        new SpawnSquadData(20, eSQUAD.W2_WARRIOR, "GoblinWarrior"),
        new SpawnSquadData(30, eSQUAD.C3_PRIEST, "LizardCleric"),
        new SpawnSquadData(30, eSQUAD.G3_KNIGHT, "LizardGuard"),
        new SpawnSquadData(40, eSQUAD.H4_MUSKETEER, "OrcHunter"),
        new SpawnSquadData(40, eSQUAD.M4_SAGE, "OrcMage"),
        new SpawnSquadData(40, eSQUAD.W4_BERSERKER, "OrcWarrior"),
        new SpawnSquadData(10, eSQUAD.C1_ACOLYTE, "RatCleric"),
        new SpawnSquadData(10, eSQUAD.G1_SQUIRE, "RatGuard"),
        new SpawnSquadData(30, eSQUAD.H3_RANGER, "SkeletonHunter"),
        new SpawnSquadData(30, eSQUAD.M3_SORCERER, "SkeletonMage"),
        new SpawnSquadData(30, eSQUAD.W3_GLADIATOR, "SkeletonWarrior"),
        new SpawnSquadData(30, eSQUAD.H3_RANGER, "SpiderHunter"),
        new SpawnSquadData(30, eSQUAD.M3_SORCERER, "SpiderMage"),
        new SpawnSquadData(30, eSQUAD.W3_GLADIATOR, "SpiderWarrior"),
        new SpawnSquadData(20, eSQUAD.C2_CLERIC, "WerewolfCleric"),
        new SpawnSquadData(20, eSQUAD.G2_GUARD, "WerewolfGuard"),
        new SpawnSquadData(20, eSQUAD.W2_WARRIOR, "WerewolfWarrior"),
        new SpawnSquadData(10, eSQUAD.W1_PAWN, "WolfWarrior"),
        new SpawnSquadData(41, eSQUAD.R5_SHADOW, "WyvernRogue"),
        new SpawnSquadData(41, eSQUAD.W5_SLAYER, "WyvernWarrior"),

        new SpawnSquadData(10, eSQUAD.R1_THIEF, "Pirate01"),
        new SpawnSquadData(10, eSQUAD.R1_THIEF, "Pirate02"),
        new SpawnSquadData(10, eSQUAD.R1_THIEF, "Bandit01"),
        new SpawnSquadData(10, eSQUAD.R1_THIEF, "Bandit02"),
    };


    /// <summary>
    /// 넘겨진 Enemy의 정보가 Boss인지 여부 체크
    /// </summary>
    public static bool IsBoss( eENEMY enemyType )
    {
        // The lower bound is inclusive and the upper bound exclusive, so BossMAX itself, the first
        // regular type, returns false.
        if ( enemyType >= BossSTART && enemyType < BossMAX )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 어떤 타입의 Enemy인지 알려준다.(boss몬스터인 경우)
    /// </summary>
    public static eENEMY GetBossType( string strEnemyName )
    {
        for ( int iIndex = 0; iIndex < BOSS_DATA_INFO.Length; iIndex++ )
        {
            // Compares whole names; the first matching row wins, and its index is returned
            // directly as the enum value.
            if ( BOSS_DATA_INFO[iIndex].strName.CompareTo( strEnemyName ) == 0 )
            {
                return ( eENEMY )iIndex;
            }
        }

        // The -1 result falls outside both data tables, so callers must check for it before
        // passing it to GetSquad.
        return ( eENEMY )( -1 );
    }

    /// <summary>
    /// 주어진 이름으로 Enemy 타입 검사
    /// </summary>
    public static eENEMY GetEnemyType( string strEnemyName )
    {
        // Scans every type from Fenrir up to MAX in declaration order and accepts a substring
        // match, so a longer name that embeds a type name still resolves; if several type names
        // occur in the string, the earliest in enum order wins.
        for ( eENEMY iEnemy = eENEMY.Fenrir; iEnemy < eENEMY.MAX; iEnemy++ )
        {
            string strEnemy = iEnemy.ToString();

            if ( strEnemyName.Contains( strEnemy ) )
            {
                return iEnemy;
            }
        }

        return ( eENEMY )( -1 );
    }

    public static eSQUAD GetSquad( eENEMY enemyType )
    {
        if ( IsBoss( enemyType ) )
        {
            int iIndex = ( int )enemyType;
            // Boss rows are indexed by the raw enum value, not by its offset from BossSTART.
            return BOSS_DATA_INFO[iIndex].squad;
        }

        // DemonCleric gives offset 0 and therefore the C5_SAINT squad.
        int iIndex2 = ( int )enemyType - ( int )EnemySTART;
        return ENEMY_DATA_INFO[iIndex2].squad;
    }

    public static eSQUADTYPE GetSquadType( eENEMY enemyType )
    {
        // Only converts the squad from GetSquad, so the same indexing rules and range limits
        // apply.
        return DataInfo.GetSquadType( GetSquad( enemyType ) );
    }

    public static eHEROSTAR GetStar( eENEMY enemyType )
    {
        // Returns ONE for every type; the star values in BOSS_DATA_INFO are not read here.
        return eHEROSTAR.ONE;

    }


}

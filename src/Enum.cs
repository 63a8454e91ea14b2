using UnityEngine;
using AnimationOrTween;

/// <summary>
/// NONE is 0, so a default-initialised field reads as "no layer"; MAX counts NONE too.
/// </summary>
public enum eLAYER
{
	NONE,

	MAIN,				//메인
	GOLD_RUBY_RUN,		//가진 화폐
	WORLDMAP,			//월드맵
	STAGEMAP,			//스테이지 맵
	BATTLE_READY,		//전투 준비
	INDUCTION_CENTER,	//모병소
	SHOP,				//상점
	HEROZONE,			//영웅 구역
	MYHERO,				//내 영웅리스트
	HUD,				//전투할 때 보여지는 곳

	MY_SQUAD_LIST,			//나의 부대 리스트 보여지는 곳
	MY_HERO_LIST,			//영웅 목록 리스트
	MY_SQUAD,				//나의 부대진영
	SQUAD_STORE,			//나의 부대 목록 선택

	MANAGE_MY_SQUAD,		//부대원 관리
	INVENTORY_LIST,			//인벤토리리스트
	MANAGE_SQUAD_LIST,		//장비 착용중인 부대원 리스트
	PASSIVE_LEVEL_UP,		//스킬 강화

	PRISON,
	PRISONER_LIST,			//포로 목록

	MISSION,
	PVP,
	PVP_MATCH,
	TOWER,

	CHART,

	OLYMPIC,

	INBOX,
	FRIENDS,

	MAX
}

/// <summary>
/// MAX in each enum equals the number of entries before it, so adding an entry just above MAX keeps
/// it a valid count.
/// </summary>
public enum ePOPUP
{
	LOADING,
	LOADING_SMALL,
	POPUP1,
	POPUP2,
	UNITDETAIL_HERO,
	UNITDETAIL_SQUAD,
	ADDONINFO,
	EXIT,
	LINK_DEVICE,
	LINK_TYPE,

	MAX
}

public enum ePOPUPTYPE
{
	NORMAL,
	MOST_TOP,
	
	MAX
}

/// <summary>
/// The WAIT_FOR_* states come first, so they hold the lowest values.
/// </summary>
public enum eGAMESTATE
{
	WAIT_FOR_DATA,
	WAIT_FOR_STAGE_INFO_DATA,
	WAIT_FOR_ENEMY_DATA,
	INIT,
	OPENING,
	WAIT_FOR_START,
	PLAYING,
	PAUSE,
	GAMEOVER,
	TUTORIAL,
	TUTORIALBOSS,

	MAX
}

public enum eITEM
{
	GENERAL,
	LICENSE,
	MANUAL,
	ADDON,

	// for Server
	MATERIAL,
	COMMANDER_SKILL,
	GOLD,
	RUBY,
	RUN,
	VALOR,
	HERO,

	MAX,

	// shop and IAP only, never in the inventory
	PREMIUM,
	OTHER,
}

public enum eMATERIAL
{
	METAL,				// 브론즈메달 실버메달 골드메달
	LEATHER,

	CLOTH,				// 청직물 적직물 흑직물

	WOOD,				// 참나무 자작나무 물푸레나무

	DRAGON_SCALE,				// 청비늘 적비늘 흑비늘

	ADAMANTINE_SHELL,			// 청광물 적광물 흑광물

	ELVEN_CHARM,				// 엘븐 코팅 버서커스 코팅

	BLOODY_SHIV,				// 피묻은 단검 피묻은 도끼

	MYSTICAL_TOME,				// 신비한 탐 지식책

	DIVINE_ROSARY,				// 중형묵주 대형묵주 

	MAX,

	// shop only, never in the inventory
	STIMED_S,
	STIMED_M,
	STIMED_L,
	PROMOTE,
}

public enum eHEROSTAR
{
	ONE,
	TWO,
	THREE,
	FOUR,
	FIVE,

	MAX
}

public enum eADDON
{
	W_DULL_1,				// 무딘 (Tier 1)

	W_STEEL_1,
	W_STEEL_2,

	W_MYTHRIL_1,
	W_MYTHRIL_2,

	W_ANCIENT_1,
	W_ANCIENT_2,

	W_DIAMOND_1,
	W_DIAMOND_2,

	W_RUNIC_1,
	W_RUNIC_2,

	W_PLATINUM_1,
	W_PLATINUM_2,
	W_PLATINUM_3,

	W_CHAOS_1,
	W_CHAOS_2,
	W_CHAOS_3,

	W_ETHEREAL_1,
	W_ETHEREAL_2,
	W_ETHEREAL_3,

	W_CELESTIAL_1,
	W_CELESTIAL_2,
	W_CELESTIAL_3,
	W_CELESTIAL_4,

	A_IRON_ARMOR_1,			// Iron (Tier 1)

	A_BRONZE_CHAIN_1,
	A_BRONZE_CHAIN_2,

	A_SILVER_MAIL_1,			// 은 사슬 갑옷
	A_SILVER_MAIL_2,			// 강화된 은 사슬갑옷

	A_GOLDEN_PROTECTOR_1,		// 금 사슬갑옷 
	A_GOLDEN_PROTECTOR_2,		// 강화된 금 사슬갑옷

	A_PLATINUM_CARAPACE_1,	// 플래티넘 가슴받이
	A_PLATINUM_CARAPACE_2,	// 강화된 플래티넘 가슴받이

	A_ADAMANTIUM_PLATE_1,	// 아다만티움 풀 플레이트 아머
	A_ADAMANTIUM_PLATE_2,	// 강화된 아다만티움 풀 플레이트 아머
	
	A_VANGUARD_DEFENDER_1,	// 방패보루의 수호병 
	A_VANGUARD_DEFENDER_2,
	A_VANGUARD_DEFENDER_3,

	A_RUDRA_GUARD_1,
	A_RUDRA_GUARD_2,
	A_RUDRA_GUARD_3,

	A_MAGNUS_AEGIS_1,
	A_MAGNUS_AEGIS_2,
	A_MAGNUS_AEGIS_3,		

	A_MAXIMILIAN_1,
	A_MAXIMILIAN_2,
	A_MAXIMILIAN_3,
	A_MAXIMILIAN_4,

	T_CHEAP_AMULET_1,		// 싸구려 수호부(Tier 1)

	T_SOLDIERS_BRAID_1,
	T_GUARDS_BROOCH_1,

	T_KNIGHTS_MOMENTO_1,
	T_CHIEF_TALISMAN_1,
	T_VETERANS_MEDALLION_1,

	T_OCEAN_CREST_1,
	T_OCEAN_CREST_2,
	T_OCEAN_CREST_3,

	T_STARFIRE_EMBLEM_1,
	T_STARFIRE_EMBLEM_2,
	T_STARFIRE_EMBLEM_3,

	T_STORM_INSIGNIA_1,
	T_STORM_INSIGNIA_2,
	T_STORM_INSIGNIA_3,

	T_KAISER_REGALIA_1,
	T_KAISER_REGALIA_2,
	T_KAISER_REGALIA_3,
	T_KAISER_REGALIA_4,

	R_DUSTY_TOME_1,			// 작은 고서(Tier 1)

	R_OLD_REMNANT_1,
	R_AGED_SHARD_1,

	R_ANTIQUE_MEMOIR_1,
	R_SACRED_TEXT_1,
	R_ANCIENT_ORNAMENT_1,

	R_BLESSED_SCRIPTURE_1,
	R_BLESSED_SCRIPTURE_2,
	R_BLESSED_SCRIPTURE_3,

	R_HOLY_CHALICE_1,
	R_HOLY_CHALICE_2,
	R_HOLY_CHALICE_3,

	R_DIVINE_GRAIL_1,
	R_DIVINE_GRAIL_2,
	R_DIVINE_GRAIL_3,

	R_TEARS_OF_MERCY_1,
	R_TEARS_OF_MERCY_2,
	R_TEARS_OF_MERCY_3,

	R_TEARS_OF_MERCY_4,

	MAX
}

// 부대 배치를 위한 순서
enum eADDONSLOT
{
	WEAPON,
	/// <summary>
	/// Gear slots run GEAR_START to GEAR_03, that is 1 to 3.
	/// </summary>
	GEAR_START,
	GEAR_01 = GEAR_START,
	GEAR_02,
	GEAR_03,
	MAX = 4,
}

/// <summary>
/// These values match eADDONSLOT (WEAPON 0, GEAR_01 1 to GEAR_03 3, MAX 4), so a cast between the
/// two keeps the slot. Keep both in step.
/// </summary>
public enum eADDONTYPE
{
	WEAPON,
	GEAR_01,
	GEAR_02,
	GEAR_03,

	MAX = 4,
}

public enum eCOMMANDER_SKILL
{
	SMITE,
	HEAL,
	COMMANDER_RAGE,
	MIND_CONTROL,

	MAX
}

public enum eTIER
{
	ONE,
	TWO,
	THREE,
	FOUR,
	FIVE,

	MAX
}

/// <summary>
/// Groups differ in size (W has 12 entries, C has 10), so no index arithmetic maps these to eSQUAD.
/// </summary>
public enum eHEROPREFAB
{
	W_01_00,
	W_02_00,
	W_02_01,
	W_03_00,
	W_03_01,
	W_03_02,
	W_03_03,
	W_03_04,
	W_04_00,
	W_04_01,
	W_05_00,
	W_05_01,

	G_01_00,
	G_02_00,
	G_02_01,
	G_03_00,
	G_03_01,
	G_03_02,
	G_04_00,
	G_04_01,
	G_05_00,
	G_05_01,

	R_01_00,
	R_02_00,
	R_02_01,
	R_02_02,
	R_03_00,
	R_03_01,
	R_03_02,
	R_03_03,
	R_04_00,
	R_04_01,
	R_05_00,
	R_05_01,

	H_01_00,
	H_02_00,
	H_02_01,
	H_02_02,
	H_03_00,
	H_03_01,
	H_03_02,
	H_03_03,
	H_04_00,
	H_04_01,
	H_05_00,
	H_05_01,

	M_01_00,
	M_02_00,
	M_02_01,
	M_02_02,
	M_03_00,
	M_03_01,
	M_03_02,
	M_04_00,
	M_04_01,
	M_05_00,
	M_05_01,

	C_01_00,
	C_02_00,
	C_02_01,
	C_03_00,
	C_03_01,
	C_03_02,
	C_03_03,
	C_04_00,
	C_04_01,
	C_05_00,

	MAX
}

public enum eHEROACTIVESKILL
{
	SIDEWINDER,
	SHOCKWAVE,
	IGNITION,
	BULWARK,
	CONVALESCENCE,
	STALWART,
	TWINSTRIKE,
	TEAR_GAS,
	MIRROR_SLICE,
	COUNTER_SHOT,
	RICOCHET,
	GRAVITY_BULLET,
	SEAFROST,
	TERRAFLARE,
	SKYFURY,
	RECONCILE,
	PENANCE,
	SANCTUARY,

	MAX
}

public enum ePASSIVESKILL
{
	RAGE,
	PROVOKE,
	RAID,
	BARRAGE,
	SHATTER,
	MEND,
	EVISCERATE,
	RETRIBUTION,
	PHANTASM,
	PULSE_TRIGGER,
	ETHER_BLAST,
	SALVATION,

	MAX
}

/// <summary>
/// The grouping comments split triggered, one-shot and over-time conditions. Adding an entry inside
/// a group shifts the values of all later groups.
/// </summary>
public enum eCONDITION
{
	// triggered
	BARRIER,		// barrier
	INVINCIBLE,

	WARD,			// ward
	STEALTH,		// stealth
	BLOCK,			// block
	BLESSED,		// blessed
	DEFLECT,		// deflect
	STABLE,

	// direct & once
	HASTE,

	// over time
	REGEN,			// regen
	CLEANSE,		// cleanse
	
	STUN,			
	POISON,			
	BLEED,			
	BURN,			
	WOUND,			
	BLIND,			
	DISARM,			
	PENETRATE,		
	DISPEL,			

	ATTACK,

	MAX
}

public enum eEMOTION
{
	IDLE,

	MAX
}

enum eCHART_MAIN
{
	UNIT,
	GEAR,
	MAX,
}

enum eCHART_SUB
{
	HERO,
	SQUAD,
	MONSTER,
	MAX,
}

public enum eLICENSE
{
	NOVICE,

	// 중급
	ADVANCE,

	// 상급
	EXPERT,

	// 마스터
	MASTER,

	// 그랜드 마스터
	GRANDMASTER,

	EXPRESS_02,
	EXPRESS_03,
	EXPRESS_04,
	EXPRESS_05,

	MAX,

	// shop only, never in the inventory
	COMMANDER_FREE,
	MEMBERSHIP_FREE,
	MEMBERSHIP,
	PREMIUM_FREE,
	PREMIUM,
}

/// <summary>
/// The values are given explicitly, so reordering the names does not change the numbers.
/// </summary>
public enum eWORLD
{
	NORMAL = 0,
	MASTER = 1,
	HELLKEEPER = 2,
	MAX = 3,
}

public enum eSTAGE
{
	PIRATE,
	BOSS,
	
	MAX,
}

/// <summary>
/// Value = y * 5 + x on a 5x3 grid. For example, POS_X_2_Y_1 = 1 * 5 + 2 = 7, and MAX is 15.
/// </summary>
public enum eSTAGEPOSITION
{
	POS_X_0_Y_0,
	POS_X_1_Y_0,
	POS_X_2_Y_0,
	POS_X_3_Y_0,
	POS_X_4_Y_0,

	POS_X_0_Y_1,
	POS_X_1_Y_1,
	POS_X_2_Y_1,
	POS_X_3_Y_1,
	POS_X_4_Y_1,

	POS_X_0_Y_2,
	POS_X_1_Y_2,
	POS_X_2_Y_2,
	POS_X_3_Y_2,
	POS_X_4_Y_2,

	MAX
}

public enum eSTAGETYPE
{
	stage,
	pirate,
	trans,
	tower,

	MAX
}

// 배경
public enum eBACKGROUND
{
	STAGE_01_GROUND,
	STAGE_02_WETLAND,
	STAGE_03_QUARRY,
	STAGE_04_MOONLIGHT,
	STAGE_05_DESERT,
	STAGE_06_RUIN,
	STAGE_07,
	STAGE_08,
	STAGE_09,
	STAGE_10,

	MAX
}

// 배경
enum eBG_PIRATE
{
	PIRATE,
	BANDIT,

	MAX
}

public enum ePIRATESTAGE_STATUS
{
	PIRATE_CLOSE,			// STAGE CLEAR 전
	PIRATE_OPEN,			// STAGE CLEAR 후 해적출몰
	PIRATE_CLEAR,			// STAGE CLEAR 후 해적 전멸

	PIRATE_FIRST_OPEN,		// 처음 만난 해적(데이터 변경없는 타입)

	MAX
}

public enum eQUEST : int
{
	// 스테이지 진행
	STAGE ,
	// PVP하기
	PVP,
	// Tower 일정 수 진행
	TOWER,
	
	// Level up
	LEVELUP,
	// Heart 보내기
	HEART,
	// 별 3개
	STAR3,
	// 미니게임 클리어
	MINIGAME,
	
	// Stage Clear
	STAGE_CLEAR,
	// Stage 별 3개 클리어
	STAR3_CLEAR,
	// 영웅 Tier 올렸을 경우
	TIER_UP,
	// 영웅 Tier 재련 했을 경우
	RE_TIER_UP,
	// 지도자 레벨 업
	COMMANDER_LEVEL,	
	COMMANDER_SKILL,
	ACTIVE_LEVELUP,
	// 영웅 고용하기
	HERO_HIRE,
	// 별 3개 고용하기
	HERO_HIRE_3_STAR,
	USE_EXPRESS,	
	PVP_WIN,
	PVP_REALM,
	PVP_3_STAR,
	PVP_DEFENSE,
	TOWER_CLEAR,
	STAGE_WIN,
	// 누적 루비 사용
	USE_GEM,
	// 누적 루비 구입
	BUY_GEM,
	SLOT,
	SLOT_EXT,

	MAX,
}

public enum eQUEST_CATEGORY : int
{
	CLEAR = 0,		//완수
	HUNT,			//사냥
	PVP,			//투쟁
	SHOP,			//상점
	SOCIAL,			//사교
	UPGRADE,		//강화

	MAX
}

public enum eUNIT
{
	ALLY,
	HERO,
	ENEMY,
	BOSS,
	MAX,
}

public enum eSQUADTYPE
{
	WARRIOR,
	GUARD,
	ROGUE,
	HUNTER,
	MAGE,
	CLERIC,
	MAX,
}

/// <summary>
/// There are five tiers per class, in eSQUADTYPE order. Class = value / 5 and tier = value % 5 + 1.
/// For example, R3_NINJA = 12 gives 12 / 5 = 2 (ROGUE) and tier 3. Inserting an entry breaks this
/// for every later entry.
/// </summary>
public enum eSQUAD
{
	W1_PAWN,	// 전사
	W2_WARRIOR,
	W3_GLADIATOR,
	W4_BERSERKER,
	W5_SLAYER,

	G1_SQUIRE,	// 경비
	G2_GUARD,
	G3_KNIGHT,
	G4_TEMPLAR,
	G5_PALADIN,

	R1_THIEF,	// 도적
	R2_ROGUE,
	R3_NINJA,
	R4_ASSASSIN,
	R5_SHADOW,

	H1_ARCHER,	// 사냥꾼
	H2_HUNTER,
	H3_RANGER,
	H4_MUSKETEER,
	H5_SNIPER,

	M1_APPRENTICE,	// 견습생
	M2_MAGE,
	M3_SORCERER,
	M4_SAGE,
	M5_WIZARD,

	C1_ACOLYTE,	// 시종
	C2_CLERIC,
	C3_PRIEST,
	C4_BISHOP,
	C5_SAINT,

	MAX
}

public enum eSQUAD_FILE
{
	SQUAD,
	MANUAL,

	MAX
}

// 상점리스트에서 사용. 각 병종의 Tier 1 Unit
public enum eSQUAD_STORE
{
	W1_PAWN,	// 전사
	G1_SQUIRE,	// 경비
	R1_THIEF,	// 도적
	H1_ARCHER,	// 사냥꾼
	M1_APPRENTICE,	// 견습생
	C1_ACOLYTE,	// 시종

	MAX
}

/// <summary>
/// This uses the same five-per-class layout as eSQUAD, so eSQUAD and eUNITPREFAB values line up one
/// to one.
/// </summary>
public enum eUNITPREFAB
{
	W_01_00,
	W_02_00,
	W_03_00,
	W_04_00,
	W_05_00,

	G_01_00,
	G_02_00,
	G_03_00,
	G_04_00,
	G_05_00,

	R_01_00,
	R_02_00,
	R_03_00,
	R_04_00,
	R_05_00,

	H_01_00,
	H_02_00,
	H_03_00,
	H_04_00,
	H_05_00,

	M_01_00,
	M_02_00,
	M_03_00,
	M_04_00,
	M_05_00,

	C_01_00,
	C_02_00,
	C_03_00,
	C_04_00,
	C_05_00,

	MAX
}

public enum eSPAWNTYPE {
	DEFAULT,

	MAX
}

public enum eMANUAL
{
	MANUAL_ALL,

	MAX,
}

public enum eSERVERRARE
{
	NONE,
	RARE_01,
	RARE_50,

	MAX,
}

public enum eREALMGAUGE
{
	DOWN,	// 강등
	STAY,	// 잔류
	UP,		// 진급
	CHAPION,// 챔피언
	MAX,
}

// 적군을 상대방 플레이어로 대치 할 경우 적군 변수만 대치 해주면 됨.
public enum eENEMY
{
	// Stage
	Fenrir = 0,			// 숲속 공터
	Arouraios = 1,		// 지하 갱도
	Kobalo = 2,			// 폭포의 땅
	Lycaeon = 3,		// 채석장
	Arachanai = 4,		// 두개골 계곡
	Velorakk = 5,		// 하늘섬
	Karcasiss = 6,		// 사막
	Priscus = 7,		// 무덤
	Grukktgash = 8,		// 여름풀 평원
	Lamia = 9,			// 고대도시
	Murahkan = 10,		// 어두운숲
	Klein = 11,			// 운무의 늪
	Klaus = 12,			// 티르미나스 
	Carriage = 13,		// 아이리스 마차

	/// <summary>
	/// BossReserveMax is 14, one past the last stage boss. It is not the enum's count.
	/// </summary>
	BossReserveMax,

	// Pirate
	DemonCleric = 100,	// 악마 성직자
	DemonHunter,		// 악마 사냥꾼
	DemonMage,			// 악마 마법사
	DemonGuard,			// 경비병
	ElementGolemGuard,	// 골렘 경비병
	ElementRogue,		// 골렘 도적
	ElementWaterCleric, // 물의 정령 사제
	GoblinHunter,		// 고블린 사냥꾼
	GoblinMage,			// 고블린 마법사
	GoblinWarrior,		// 고블린 전사
	LizardCleric,		// 리자드맨 사제
	LizardGuard,		// 리자드맨 경비병
	OrcHunter,			// 오크 사냥꾼
	OrcMage,			// 오크 마법사
	OrcWarrior,			// 오크 전사
	RatCleric,			// 쥐인간 사제
	RatGuard,			// 쥐인간 경비병
	SkeletonHunter,		// 해골 궁수
	SkeletonMage,		// 해골 마법사
	SkeletonWarrior,	// 해골 전사
	SpiderHunter,		// 스파이더 사냥꾼
	SpiderMage,			// 스파이더 마법사
	SpiderWarrior,		// 스파이더 전사
	WerewolfCleric,		// 늑대인간 사제
	WerewolfGuard,		// 늑대인간 경비병
	WerewolfWarrior,	// 늑대인간 전사
	WolfWarrior,		// 늑대 전사
	WyvernRogue,		// 와이번 도적
	WyvernWarrior,		// 와이번 전사

	Bandit01,
	Bandit02,
	Pirate01,
	Pirate02,

	// Hell mode
	Hell_DemonCleric,	// 악마 성직자
	Hell_DemonHunter,		// 악마 사냥꾼
	Hell_DemonMage,		// 악마 마법사
	Hell_DemonGuard,		// 경비병
	Hell_ElementGolemGuard,	// 골렘 경비병
	Hell_ElementRogue,		// 골렘 도적
	Hell_ElementwaterCleric, // 물의 정령 사제
	Hell_GoblinHunter,		// 고블린 사냥꾼
	Hell_GoblinMage,		// 고블린 마법사
	Hell_GoblinWarrior,		// 고블린 전사
	Hell_LizardCleric,		// 리자드맨 사제
	Hell_LizardGuard,		// 리자드맨 경비병
	Hell_OrcHunter,		// 오크 사냥꾼
	Hell_OrcMage,			// 오크 마법사
	Hell_OrcWarrior,		// 오크 전사
	Hell_RatCleric,		// 쥐인간 사제
	Hell_RatGuard,		// 쥐인간 경비병
	Hell_SkeletonHunter,	// 해골 궁수
	Hell_SkeletonMage,	// 해골 마법사
	Hell_SkeletonWarrior,	// 해골 전사
	Hell_SpiderHunter,	// 스파이더 사냥꾼
	Hell_SpiderMage,		// 스파이더 마법사
	Hell_SpiderWarrior,	// 스파이더 전사
	Hell_WerewolfCleric,	// 늑대인간 사제
	Hell_WerewolfGuard,	// 늑대인간 경비병
	Hell_WerewolfWarrior,	// 늑대인간 전사
	Hell_WolfWarrior,		// 늑대 전사
	Hell_WyvernRogue,		// 와이번 도적
	Hell_WyvernWarrior,	// 와이번 전사

	/// <summary>
	/// MAX follows Hell_WyvernWarrior (161), so it is 162, not an entry count.
	/// </summary>
	MAX
}

public enum eRANDON_STAT
{
	TECH,
	SPEED,
	RANGE,

	MAX,
}

public enum eOBSTACLE
{
	LAKE = 0,
	LAKE_BIG,
	LAKE_BIG_BRIDGE,
	ROCK,

	// 일회성
	BOMB,
	BOMB_TRAP_TREE,	
	SPIKE,	
	BUSH,
	SAND_PIT,
	LUSH_GRASS,
	TELEPORT,
	
	MAX
}

/// <summary>
/// STAR_3 is 0, so a lower value means more stars.
/// </summary>
public enum eWINTYPE
{
	STAR_3,
	STAR_2,
	STAR_1,
	MAX
}

public enum eRUBY
{
	RUBY_01,
	RUBY_02,
	RUBY_03,
	RUBY_04,
	RUBY_05,

	MAX,
}

public enum eGOLD
{
	GOLD_01,
	GOLD_02,
	GOLD_03,
	GOLD_04,
	GOLD_05,

	MAX,
}

public enum eRUN
{
	RUN_01,
	RUN_02,
	RUN_03,
	RUN_04,

	MAX,
}

public enum eGENERAL
{
	GOLD_2X_01,
	GOLD_2X_02,
	GOLD_2X_07,
	USER_HOOK_30,
	USER_HOOK_FIRST,
	RUN_EX,

	MAX
}

public enum eLOGIAP
{
	TRY,
	PURCHASE,
	CONSUME,

	MAX
}

public enum ePVPRESULT
{
	NONE,
	RESULT_01,
	RESULT_02,
	RESULT_03,

	MAX
}

public enum eRECORD
{
	PLAYCOUT,
	PVP_WIN,
	PVP_LOST,

	MAX
}

public enum eCHARTSCROLL
{
	HERO,
	SQUAD,
	ENEMY,
	ADDON,
	MAX
}

//PACKET
public enum eNETCODE
{
	/// <summary>
	/// INVAID is -1 and NONE is 0, both below every success or error code.
	/// </summary>
	INVAID = -1,	
	
	// generic result codes
	NONE,
	/// <summary>
	/// The codes are explicit and sparse. MAX ends up as 21009, so it cannot be used as a count or
	/// array size.
	/// </summary>
	SUCCESS		= 200,
	FAIL		= 500,
	NOMORELEFT	= 1000,

	// Server DataBase
	DATA_EXIST = 1001,
	DATA_BAD = 1002,

	/// <summary>
	/// The names carry their numeric value, so the name and the number must change together.
	/// </summary>
	IAP_21000 = 21000,
	IAP_21002 = 21002,
	IAP_21003 = 21003,
	IAP_21004 = 21004,
	IAP_21005 = 21005,
	IAP_21006 = 21006,
	IAP_21007 = 21007,
	IAP_21008 = 21008,

	MAX
}

public enum eNETCHAT
{
	send,

	MAX
}

public enum eNETDATA
{
	NONE,
	GETVALUE,
	SETVALUE,

	SETUNIQUE,
	WITHDRAW,
	
	GETTIME,
	GETVALUE_FRIEND,
	GET_VISIT_DATA,
	// PVP 데이터
	ADD_PVP_DEFENSE,
	GET_PVP_MATCH,
	GET_LEADERBOARD,
	// INBOX(우편) 송부
	SEND_INBOX,		
	// INBOX(우편) 삭제
	REMOVE_INBOX,		
	INBOX_COUNT,
	FIND_USERNAME,
	FIND_RECOMMEND,
	FRIEND_REQ,
	FRIEND_ADD,
	FRIEND_DEL,
	FRIEND_HEART,
	GET_RARE_COUNT,
	GET_RARE,

	LOG,
	LOGIAP,

	// 계정성
	LINK_INFO,
	LINK_DEVICE,
	LINK_DISCONNECT_OTHER,

	MAX
}



public enum eNET_GAMEDATA
{
	GOLD,
	RUBY,
	RUN,
	VALOR,

	FRIENDSHIP,		// 우정 포인트
	COMMAND_LEVEL,
	COMMAND_EXP,
	AP,
	SLOT,	 
	WORLD,
	STAGE_NORMAL,
	STAGE_MASTER,
	STAGE_HELLKEEPER,
	TOWER_STAGE_NORMAL,
	TOWER_STAGE_MASTER,
	TOWER_STAGE_HELLKEEPER,
	TOWER_STAGE_NORMAL_BEST,
	TOWER_STAGE_MASTER_BEST,
	TOWER_STAGE_HELLKEEPER_BEST,

	// 고급장비 착용여부.
	HIGH_TIER_WARRIOR,
	HIGH_TIER_GUARD,
	HIGH_TIER_ROGUE,
	HIGH_TIER_HUNTER,
	HIGH_TIER_MAGE,
	HIGH_TIER_CLERIC,
	
	TUTORIAL_STATUS,

	PREMIUM_PACK_BUY,
	GOLD_2X_TIME,
	MEMBERSHIP_30_TIME,
	MEMBERSHIP_30_CHECK,

	RUNTIME_INFO,
	MARKET_SCORE_REWARD,
	FACEBOOK_LIKE_REWARD,

	MAX
}

public enum eNET_FIGHTRECORD
{
	ID,
	USERNAME,
	MYHERO,
	ISWIN,
	FIGHTSEC,
	FIGHTDATE,
	PRIZE,

	MAX
}

public enum eNET_SQUADDATA
{
	TECH,
	SPEED,
	RANGE,
	STAR,
	LEVEL,
	SQUAD,
	EXP,
	PASSIVELEVEL,
	PREFABINDEX,

	HERO_COOLTIME,
	HERO_MAINSELECTED,
	
	MAX
}

// 중복되면 안됨.
public enum eNET_INBOX
{
	MAILNUM,
	INBOXTYPE,
	REWARD_TYPE,
	REWARD_SUBTYPE,
	REWARD_COUNT,
	MESSAGE,
	
	MAX
}

// 중복되면 안됨.
public enum eNET_QUEST
{
	ROOTID,
	ID,
	TYPE,
	GOAL,
	GOALTYPE,
	REWARD_ITEM,
	REWARD_SUBTYPE,
	REWARD_COUNT,
	ACHIVEVALUE,
	ISDONE,
	ISCOLLECT,
	MAX
}

// 중복되면 안됨.
public enum eNET_PRISONER
{
	IsSET,
	IsTOWERSET,
	WORLD,
	ENEMY,
	LEVEL,
	MAX
}

/// <summary>
/// CONT holds the amount, matching REWARD_COUNT in eNET_INBOX and eNET_QUEST.
/// </summary>
public enum eNET_REWARD
{
	TYPE,
	SUBTYPE,
	CONT,
	MAX
}

public enum eNET_RECORD
{
	PVP_WIN,
	PVP_LOST,
	MAX
}

public enum eNET_PVP
{
	WIN,
	LOST,
	MAX
}

public enum eNETADMIN
{
	ADMINDATA,
	INBOX_NOTICE,
	INBOX_ITEM,

	MAX
}

public enum eINBOX
{
	NOITCE,
	ITEM,
	GIFT,
	MAX
}

public enum eFRIENDLIST
{
	MYFRIEND,
	REQUEST,
	RECOMMEND,
	SEARCH,
	MAX
}

public enum eINPUT
{
	TOUCH_BEGAN,
	TOUCH_MOVED,
	TOUCH_ENDED,
	MAX
}

public enum eXMLDATA
{
	PLAYINFO,
	COMMANDER,
	CONDITION,
	ADDON_WEAPON,
	ADDON_GEAR,

	OBSTACLE,
	SCRIPT,
	IAP,
	MAX,
}

public enum eXMLDATAExt
{
	SHOP,
	LICENSE,
	HERO_OLYMPIC,
	MAX,
}

public enum eLONGSHOTMANGER
{
	HEALERFIREBALL,
	ARROW,
	BULLET,
	BULLET_HERO,	
	BOMB_BOSS,
	FIREBALL,

	FIREBALL_HERO,
	FIREBALL_BOSS,
	CHAINRECOVERY,
	MAX
}

/// <summary>
/// static string.
/// 자주 참조되는 문자열, 고정되는 값들의 중복피하기 위한 정적 문자열.
/// 추가되는 건 상관없으나 삭제하면 중복되는 문자열을 찾아 일일이 변경해줘야 한다.
/// </summary>
public class StaticString
{
	/// <summary>
	/// 일반 정수로 처리하고 있는 값들은 이름 붙여두자.
	/// default date : for caching update target date
	/// </summary>
	public static readonly string STR_DEFAULT_DATE = "20140521";

	/// <summary>
	/// Date Setting
	/// </summary>
	public static readonly string STR_DATE_FORMAT = "yyyyMMdd_HHmmss";
	/// <summary>
	/// Holds only the date part of STR_DATE_FORMAT, so a value written with this format keeps no
	/// time of day.
	/// </summary>
	public static readonly string STR_DATE_FORMAT_YYYYMMDD = "yyyyMMdd";
	public static readonly string STR_SPLIT_COMMA = ",";

	/// <summary>
	/// keys.
	/// </summary>
	public static readonly string STR_KEY_GOLD = "gold";
	public static readonly string STR_KEY_RUBY = "ruby";
	public static readonly string STR_KEY_RUN = "run";
	public static readonly string STR_KEY_SELLPRICE = "sellprice";

	public static readonly string STR_KEY_AP = "ap";
	public static readonly string STR_KEY_HP = "hp";
	public static readonly string STR_KEY_POWER = "power";
	public static readonly string STR_KEY_EXP = "exp";
	public static readonly string STR_KEY_VALOR = "valor";
	public static readonly string STR_KEY_CARDGOLD = "cardgold";

	public static readonly string STR_KEY_TYPE = "type";
	public static readonly string STR_KEY_SQUAD = "squad";
	public static readonly string STR_KEY_HERO = "hero";
	public static readonly string STR_KEY_SQUAD_TUTORIAL = "tutorial_squad";
	public static readonly string STR_KEY_HERO_TUTORIAL = "tutorial_hero";

	public static readonly string STR_KEY_SELECT = "select";
	public static readonly string STR_KEY_STAR = "star";
	public static readonly string STR_KEY_PASSIVE = "passive";
	public static readonly string STR_KEY_ADDON = "addon";
	public static readonly string STR_KEY_CLASS = "class";
	public static readonly string STR_KEY_ACTIVE = "active";
	public static readonly string STR_KEY_TOTAL_RAND_STAT = "total_rand_stat";

	public static readonly string STR_KEY_TECH = "tech";
	public static readonly string STR_KEY_SPEED = "speed";
	public static readonly string STR_KEY_RANGE = "range";
	public static readonly string STR_KEY_PASSIVE_CHANCE = "passive_chance";
	public static readonly string STR_KEY_PASSIVE_CONDITION = "passive_condition";
	public static readonly string STR_KEY_PASSIVE_PERCENT = "passive_percent";
	public static readonly string STR_KEY_PASSIVE_SECOND = "passive_sec";
	public static readonly string STR_KEY_PASSIVE_VALUE = "passive_value";
	public static readonly string STR_KEY_CONDITION = "condition";
	public static readonly string STR_KEY_DAMAGE = "damage";
	public static readonly string STR_KEY_SEC = "sec";
	public static readonly string STR_KEY_VALUE = "value";
	public static readonly string STR_KEY_COOLTIME = "cooltime";
	public static readonly string STR_KEY_CHECK = "check";

	public static readonly string STR_KEY_WIN_TIME = "win_time";

	public static readonly string STR_KEY_ENEMY = "enemy";
	public static readonly string STR_KEY_BOSS = "boss";
	public static readonly string STR_KEY_LEVEL = "level";
	public static readonly string STR_KEY_POSITION = "position";

	public static readonly string STR_KEY_MATERIAL = "material";
	public static readonly string STR_KEY_COUNT = "count";
	public static readonly string STR_KEY_LICENSE = "license";
	public static readonly string STR_KEY_MANUAL = "manual";
	public static readonly string STR_KEY_FRIENDSHIP = "friendship";
	public static readonly string STR_KEY_TRANS_PROBABILITY = "transprob";

	public static readonly string STR_KEY_PLAYTIME = "playtime";

	// 용병단 등급, 키 (class)
	public static readonly string STR_KEY_PIRATE_GOLD = "pirate_gold";

	public static readonly string STR_KEY_PIRATE_ADDON = "pirate_addon";

	/// <summary>
	/// item에 대한 키.
	/// itemtype으로 material인지 license인지 구분.
	/// subtype으로 각각 material, license에 따른 식별자를 따로 분류하고 있다.
	/// </summary>
	public static readonly string STR_KEY_ITEMTYPE = "itemtype";
	public static readonly string STR_KEY_SUBTYPE = "subtype";

	/// <summary>
	/// 루팅 아이템(장비 이외의 아이템을 의미) 관련 정보 key.
	/// </summary>
	public static readonly string STR_KEY_LOOT = "loot";
	/// <summary>
	/// Unlike most keys in this class these use camel case, so matching against the data must keep
	/// their exact case.
	/// </summary>
	public static readonly string STR_KEY_LOOT_PROBABILITY_FIRST = "probFirst";
	public static readonly string STR_KEY_LOOT_PROBABILITY_OTHER = "probOther";
	public static readonly string STR_KEY_LOOT_SHOW_ICON = "showicon";

	/// <summary>
	/// 슬롯 아이템 확률
	/// </summary>
	public static readonly string STR_KEY_SLOT_PROB = "slot_prob";
	public static readonly string STR_KEY_SLOT = "slot";

	/// <summary>
	/// 월드 스트링 시작.
	/// </summary>
	public static readonly string STR_KEY_WORLD = "world";
	public static readonly string STR_KEY_STAGE = "stage";
	public static readonly string STR_KEY_CHAPTER = "chapter";

	/// <summary>
	/// This array and the fields below that omit readonly can be reassigned or altered at runtime,
	/// so every reader of them sees the change; the prefix entries can also be overwritten in
	/// place.
	/// </summary>
	public static string[] STR_STAGE_PREFIX = new string[]{"_norm_", "_mast_", "_hell_"};

	/// <summary>
	/// 스테이지 장애물에서 사용하는 키들
	/// </summary>
	public static readonly string STR_KEY_OBSTACLE = "obstacle";
	public static readonly string STR_KEY_SCALE = "scale";
	public static readonly string STR_KEY_SUB_POSITION = "sub_position";
	/// <summary>
	/// Mostly read together with a Uid key.
	/// </summary>
	public static readonly string STR_KEY_ID = "id"; // 대부분 Uid 키와 같이 쓰인다.

	/// <summary>
	/// quest에 대한 xml name
	/// </summary>
	public static readonly string STR_KEY_QUEST = "quest";
	public static readonly string STR_KEY_GOAL = "goal";
	public static readonly string STR_KEY_GOALTYPE = "goaltype";
	public static readonly string STR_KEY_GOALTYPE2 = "goaltype2";
	public static readonly string STR_KEY_REWARD = "reward";

	/// <summary>
	/// Desc 포스트
	/// </summary>
	public static readonly string STR_DESC_POST = "_DESC";

	/// <summary>
	/// Stat 포스트
	/// </summary>
	public static readonly string STR_STAT_POST = "_STAT";

	/// <summary>
	/// 파일 앞에 붙는 숫자 Format
	/// </summary>
	public static readonly string STR_FILE_NUM_FORMAT = "{0:0000}";
	public static readonly string STR_FILE_NUM_FORMAT_2 = "{0:00}";

	/// <summary>
	/// user_info xml name
	/// </summary>
	public static string STR_HERO_FILE_FORMAT = "_{0}_{1:00}";
	public static string STR_USER_UID = "uid";
	public static string STR_USER_FID = "fid";
	public static string STR_USER_USERNAME = "username";

	//! save data node name
	public static string STR_DATA_ROOT = "0";
	public static string STR_DATA_INFO = "i";
	public static string STR_DATA_SET = "set";
	public static string STR_DATA_PVP_SET = "pvpset";
	/// <summary>
	/// Shares the text "position" with STR_KEY_POSITION and STR_DATA_SQUAD shares "squad" with
	/// STR_KEY_SQUAD; changing one field leaves the other as it was.
	/// </summary>
	public static string STR_DATA_POSITION = "position";
	public static string STR_DATA_PVP_POSITION = "pvppos";
	public static string STR_DATA_SQUAD = "squad";
	public static string STR_DATA_ADDON = "addon";
	public static string STR_DATA_DATE = "date";
	public static string STR_DATA_TIME = "time";

	/// <summary>
	/// price 가격
	/// </summary>
	public static readonly string STR_KEY_PRICE = "price";
	public static string STR_PRICE_WON = "won";
	public static string STR_PRICE_DOLLAR = "dollar";
	/// <summary>
	/// The unit is copied from STR_PRICE_DOLLAR once, when the class is initialised; assigning
	/// STR_PRICE_DOLLAR or STR_PRICE_WON later does not change this field.
	/// </summary>
	public static string STR_PRICE_UNIT = STR_PRICE_DOLLAR;

	/// <summary>
	/// 기기 구분 postfix
	/// </summary>
	public static string STR_DEVICE_POST = "_a";
	public static string STR_XML_EXTENSION = ".xml";

	/// <summary>
	/// 공방에서 사용되는 용어들
	/// </summary>
	public static readonly string STR_KEY_FIGHT = "fight";
	public static readonly string STR_KEY_CHANGE = "change";

	public static readonly string STR_KEY_PLAYCOUNT = "playcount";

	/// <summary>
	/// 로그 기록 tag
	/// </summary>
	public static readonly string STR_LOG_TIME = "time";

	public static readonly string STR_LOG_GAME_START = "start";
	public static readonly string STR_LOG_GAME_PAUSE = "pause";
	public static readonly string STR_LOG_GAME_RESUME = "resume";
	public static readonly string STR_LOG_GAME_END = "end";
	public static readonly string STR_LOG_RESULT = "result";
	public static readonly string STR_LOG_PRODUCT = "product";
	public static readonly string STR_LOG_MESSAGE = "msg";
	public static readonly string STR_LOG_CRASH = "crash";
}

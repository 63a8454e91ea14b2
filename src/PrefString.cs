/*
 * Gathers in one place the string keys under which the game's saved data is stored and looked up,
 * grouped by area such as squads, stages, PVP, friends and quests.
 */
using UnityEngine;

public static class PrefString
{
    /// <summary>
    /// MyUserInfo.Initialize takes this as its strPrefKey, so its JSON results are read under
    /// "username".
    /// </summary>
    public static string USERNAME = "username";
    public static string GAME_DATA = "GAME_DATA";

    public static string SQUAD_DATA = "SQUAD_DATA";
    public static string HERO_DATA = "HERO_DATA";
    public static string MY_HERO = "MY_HERO";

    public static string INVENTORY_DATA = "INVENTORY_DATA";
    public static string PRISONER_DATA = "PRISONER_DATA";

    public static string STAGE_CLEAR_DATA = "STAGE_CLEAR_DATA";
    /// <summary>
    /// Static initializers run in declaration order, so STAGE_CLEAR_DATA must stay above these
    /// lines. With that order the hell key comes out as "STAGE_CLEAR_DATA_hell_". If the base key
    /// were declared later, it would still be null here and the key would be just "_hell_".
    /// </summary>
    public static string STAGE_CLEAR_DATA_hell_ = STAGE_CLEAR_DATA + "_hell_";
    public static string STAGE_CLEAR_DATA_norm_ = STAGE_CLEAR_DATA + "_norm_";
    public static string STAGE_CLEAR_DATA_mast_ = STAGE_CLEAR_DATA + "_mast_";

    public static string BATTLE_SET = "BATTLE_SET";

    public static string PVP_SET = "PVP_SET";
    public static string PVP_DEFENSE_SET = "PVP_DEFENSE_SET";
    public static string PVP_GRADE = "PVP_GRADE";
    public static string PVP_POINT = "PVP_POINT";
    public static string PVP_DATA = "PVP_DATA";
    public static string PVP_RECORD_ATTACK = "PVP_RECORD_ATTACK";
    public static string PVP_RECORD_DEFENSE = "PVP_RECORD_DEFENSE";
    public static string PVP_ENABLE = "PVP_ENABLE";

    public static string FRIEND_LIST = "FRIEND_LIST";
    public static string FRIEND_REQ = "FRIEND_REQ";

    public static string QUEST_DATA = "QUEST_DATA";
    public static string QUEST_DAILY_DATA = "QUEST_DAILY_DATA";

    public static string RECORD_DATA = "RECORD_DATA";

    public static string INBOX_DATA = "INBOX_DATA";

    public static string TUTORIAL = "TUTORIAL";

    public static string PUSHID = "PUSHID";

    public static string SPEED_10X = "SPEED_10X";

    public static string AUTO_SKILL = "AUTO_SKILL";

    public static string AUTO_LOGIN = "AUTO_LOGIN";
}

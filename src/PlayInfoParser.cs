using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InitPosition
{
    public eSQUADTYPE squadType;
    public int xPos;
    public int yPos;
}

public class PlayInfo
{
    public List<InitPosition> initPosition;
    // 미니게임 관련
    public List<float> pirate_bar_norm = new List<float>();
    public List<float> pirate_bar_mast = new List<float>();
    public List<float> pirate_bar_hell = new List<float>();
    public List<int> loading_tip_value = new List<int>();
    public List<int> herozone_Normal = new List<int>();
    public List<int> herozone_Paid = new List<int>();
    public List<int> reward_captured = new List<int>();
    public PlayInfo()
    {
        initPosition = new List<InitPosition>();
    }
}

public class PlayInfoParser : XmlParser
{
    public PlayInfo playInfo = new PlayInfo();

    StringBuilder strKey = new StringBuilder();

    #region Variable String.
    static readonly string STR_KEY_PLAY_TIME = "play_time";
    static readonly string STR_KEY_INIT_POSITION = "init_pos";

    static readonly string STR_KEY_ACTIVESKILL_START_GAP = "activeskill_start_gap";
    static readonly string STR_KEY_ACTIVESKILL_SPAWN_GAP = "activeskill_spawn_gap";
    static readonly string STR_KEY_ACTIVESKILL_COOLTIME_GAP = "activeskill_cooltime_gap";

    static readonly string STR_KEY_HERO_ACTIVESKILL_START_GAP = "hero_activeskill_start_gap";
    static readonly string STR_KEY_HERO_ACTIVESKILL_SPAWN_GAP = "hero_activeskill_spawn_gap";
    static readonly string STR_KEY_CRITICAL_ATTACK_VALUE = "critical_attack_value";
    
    static readonly string STR_KEY_CLEAR_STAGE_COMMANDER_EXP = "clear_stage_exp";
    static readonly string STR_KEY_PIRATE_MINIGAME_BAR_NORM = "pirate_bar_norm";
    static readonly string STR_KEY_PIRATE_MINIGAME_BAR_MAST = "pirate_bar_mast";
    static readonly string STR_KEY_PIRATE_MINIGAME_BAR_HELL = "pirate_bar_hell";

    static readonly string STR_KEY_USER_HOOK_REUP = "user_hook_reup";

    static readonly string STR_KEY_PLAYER_RUN_MAX = "player_run_max";
    static readonly string STR_KEY_PLAYER_RUN_RESPAWN_TIME = "player_run_respawn_time";

    static readonly string STR_KEY_LOADING_TIP_VALUE = "loading_tip_value";
    static readonly string STR_KEY_TOWER_BUFF = "tower_buff";

    static readonly string STR_KEY_HEROZONE_REFRESH_MIN = "herozone_refresh_min";
    static readonly string STR_KEY_HEROZONE_REFRESH_RUBY = "herozone_refresh_ruby";
    static readonly string STR_KEY_HEROZONE_REFRESH_FAME = "herozone_refresh_fame";
    static readonly string STR_KEY_HEROZONE_REFRESH_GOLD = "herozone_refresh_gold";
    static readonly string STR_KEY_HEROZONE_NORMAL = "herozone_normal";
    static readonly string STR_KEY_HEROZONE_PAID = "herozone_paid";

    static readonly string STR_KEY_HEART_USE_STAGE = "heart_use_stage";
    static readonly string STR_KEY_HEART_USE_PVP = "heart_use_pvp";
    static readonly string STR_KEY_HEART_USE_TOWER = "heart_use_tower";
    static readonly string STR_KEY_HEART_USE_MINIGAME = "heart_use_minigame";
    
    static readonly string STR_KEY_REWARD_CAPTURED_SQUAD = "reward_captured_squad_rate";
    static readonly string STR_KEY_REWARD_CAPTURED_WEIGHT_BOSS = "reward_captured_weight_boss";
    static readonly string STR_KEY_REWARD_CAPTURED_WEIGHT = "reward_captured_weight";

    static readonly string STR_KEY_SMITE_SKILL_VALUE = "smite_skill_value";
    static readonly string STR_KEY_HEAL_SKILL_VALUE = "heal_skill_value";
    static readonly string STR_KEY_HEAL_SKILL_SECOND = "heal_skill_second";
    static readonly string STR_KEY_RAGE_SKILL_VALUE = "rage_skill_value";
    static readonly string STR_KEY_RAGE_SKILL_SECOND = "rage_skill_second";

    static readonly string STR_KEY_REBIRTH_HERO_PRICE = "rebirth_ruby_price_hero";
    static readonly string STR_KEY_REBIRTH_SQUAD_PRICE = "rebirth_ruby_price_squad";
    
    static readonly string STR_KEY_TOWER_RESET_PRICE = "tower_reset_price";

    static readonly string STR_KEY_MEMBERSHIP_REWARD_RUBY = "membership_reward_ruby";
    static readonly string STR_KEY_PREMIUM_REWARD_RUBY = "premium_reward_ruby";

    static readonly string STR_KEY_HEART_COOLTIME = "heart_cooltime";
    static readonly string STR_KEY_HEART_COUNT = "heart_count";


    static readonly string STR_KEY_MARKET_SCORE_REWARD = "market_score_reward";
    static readonly string STR_KEY_SUPPORT_URL = "support_url";
    static readonly string STR_KEY_MARKET_URL_ANDROID = "market_android_url";
    static readonly string STR_KEY_MARKET_URL_IOS = "market_ios_url";

    static readonly string STR_KEY_MAX_FRIEND_LIST_COUNT = "max_friend_count";

    static readonly string STR_KEY_PVP_HP_BOOST = "pvp_user_hp_boost";
    static readonly string STR_KEY_PVP_REFRESH_TYPE = "pvp_refresh_type";
    static readonly string STR_KEY_PVP_REFRESH_VALUE = "pvp_refresh_value";

    static readonly string STR_KEY_MAX_HERO_COUNT = "max_hero_count";
    static readonly string STR_KEY_MAX_SQUAD_COUNT = "max_squad_count";
    static readonly string STR_KEY_MAX_PRISONER_COUNT = "max_prisoner_count";
    static readonly string STR_KEY_MAX_INVENTORY_COUNT = "max_inventory_count";

    static readonly string STR_KEY_FACEBOOK_REWARD_COUNT = "facebook_feed_reward";
    static readonly string STR_KEY_FACEBOOK_LIKE_REWARD_COUNT = "facebook_like_reward";
    static readonly string STR_KEY_FACEBOOK_DEEPLINK_AOS = "deep_link_facebook_aos";
    static readonly string STR_KEY_FACEBOOK_DEEPLINK_IOS = "deep_link_facebook_ios";


    #endregion

    public Vector2 GetInitPosition(eSQUADTYPE whatSquad)
    {
        Vector2 initPos = Vector2.zero;
        if(whatSquad >= eSQUADTYPE.WARRIOR &&
           whatSquad <= eSQUADTYPE.CLERIC)
        {
            initPos.x = GetInitPositionX(whatSquad);
            initPos.y = GetInitPositionY(whatSquad);
        }
        return initPos;
    }

    public int GetInitPositionX(eSQUADTYPE whatSquad)
    {
        if (whatSquad >= eSQUADTYPE.WARRIOR &&
           whatSquad <= eSQUADTYPE.CLERIC)
        {
            return playInfo.initPosition[(int)whatSquad].xPos;
        }
        return 0;
    }

    public int GetInitPositionY(eSQUADTYPE whatSquad)
    {
        if (whatSquad >= eSQUADTYPE.WARRIOR &&
           whatSquad <= eSQUADTYPE.CLERIC)
        {
            return playInfo.initPosition[(int)whatSquad].yPos;
        }
        return 0;
    }

    public float GetCriticalAttackValue()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_CRITICAL_ATTACK_VALUE, 0);
    }

    public float GetActiveSkillCooltimeGap()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_ACTIVESKILL_COOLTIME_GAP, 0);
    }

    public float GetUserHookReup()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_USER_HOOK_REUP, 0);
    }
     
    public float GetPlayTime()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_PLAY_TIME, 0);
    }

    public float GetPlayerRunMax()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_PLAYER_RUN_MAX, 0);
    }

    public float GetPlayerRunRespawnTime()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_PLAYER_RUN_RESPAWN_TIME, 0);
    }

    public float GetActiveSkillStartGap()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_ACTIVESKILL_START_GAP, 0);
    }

    public float GetActiveSkillSpawnGap()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_ACTIVESKILL_SPAWN_GAP, 0);
    }

    public float GetClearCommanderExp()
    {
        ZDebug.Assert(IsReady());
        float exp = 0f;
        exp = _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_CLEAR_STAGE_COMMANDER_EXP, 0);
        return exp;
    }

    public float GetHeroActiveSkillStartGap()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_HERO_ACTIVESKILL_START_GAP, 0);
    }

    public float GetHeroActiveSkillSpawnGap()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_HERO_ACTIVESKILL_SPAWN_GAP, 0);
    }

    public float GetPirateBarSpeed(eWORLD world, int stageIndex )
    {
        float ret = 0;
        int tmpStageIndex = stageIndex / 10;
        if (world == eWORLD.NORMAL)
        {
            ret = playInfo.pirate_bar_norm[tmpStageIndex];
        }
        else if (world == eWORLD.MASTER)
        {
            ret = playInfo.pirate_bar_mast[tmpStageIndex];
        }
        else if (world == eWORLD.HELLKEEPER)
        {
            ret = playInfo.pirate_bar_hell[tmpStageIndex];
        }

        ZDebug.Assert(ret != 0, "GetPirateBarSpeed Error");
        
        return ret;
    }

    public float GetTowerBuff()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_TOWER_BUFF, 0);
    }

    public int GetHerozoneRefresh_Min()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_REFRESH_MIN, 0);
    }


    public int GetHerozoneRefresh_Ruby()
    {
        ZDebug.Assert(IsReady());
        return ZUtil.SetValue( _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_REFRESH_RUBY, 0) );
    }

    public int GetFacebookReward_Ruby()
    {
        ZDebug.Assert( IsReady() );
        return ZUtil.SetValue( _infoParser.GetIntValueAt( ZCV.MAIN_INDEX, STR_KEY_FACEBOOK_REWARD_COUNT, 0 ) );
    }

    public int GetFacebookReward_Like()
    {
        ZDebug.Assert( IsReady() );
        return ZUtil.SetValue( _infoParser.GetIntValueAt( ZCV.MAIN_INDEX, STR_KEY_FACEBOOK_LIKE_REWARD_COUNT, 0 ) );
    }

    public int GetHerozoneRefresh_Fame()
    {
        ZDebug.Assert(IsReady());
        return ZUtil.SetValue( _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_REFRESH_FAME, 0) );
    }

    public int GetHerozoneRefresh_Gold()
    {
        ZDebug.Assert(IsReady());
        return ZUtil.SetValue( _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_REFRESH_GOLD, 0) );
    }

    public int GetHeartUseStage()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_USE_STAGE, 0);
    }

    public int GetHeartUsePVP()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_USE_PVP, 0);
    }

    public int GetHeartUseTower()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_USE_TOWER, 0);
    }

    public int GetHeartUseMinigame()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_USE_MINIGAME, 0);
    }
    

    public int GetReward_Squad_Rate()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_REWARD_CAPTURED_SQUAD, 0);
    }

    public int GetReward_Weight_Boss()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_REWARD_CAPTURED_WEIGHT_BOSS, 0);
    }
        

    public float GetSmiteSkillValue()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_SMITE_SKILL_VALUE, 0);
    }

    public float GetHealSkillValue()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_HEAL_SKILL_VALUE, 0);
    }

    public float GetHealSkillSecond()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_HEAL_SKILL_SECOND, 0);
    }

    public float GetRageSkillValue()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_RAGE_SKILL_VALUE, 0);
    }

    public float GetRageSkillSecond()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_RAGE_SKILL_SECOND, 0);
    }

    public int GetRebirthPrice_Hero()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_REBIRTH_HERO_PRICE, 0);
    }

    public int GetRebirthPrice_Squad()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_REBIRTH_SQUAD_PRICE, 0);
    }


    public int GetTowerResetPrice()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_TOWER_RESET_PRICE, 0);
    }

    public int GetMembershipRuby()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MEMBERSHIP_REWARD_RUBY, 0);
    }

    public int GetPremiumRuby()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_PREMIUM_REWARD_RUBY, 0);
    }

    public int GetHeartCooltime()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_COOLTIME, 0);
    }

    public int GetHeartCount()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_HEART_COUNT, 0);
    }

    public int GetMarketReward()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MARKET_SCORE_REWARD, 0);
    }

    public string GetSupportUrl()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetValueAt(ZCV.MAIN_INDEX, STR_KEY_SUPPORT_URL, string.Empty);
    }

    public string GetMarketUrl()
    {
        ZDebug.Assert(IsReady());
        string strURL = string.Empty;

#if UNITY_ANDROID
#if OLD_MARKET
        strURL = _infoParser.GetValueAt(ZCV.MAIN_INDEX, STR_KEY_MARKET_URL_ANDROID, string.Empty);
#else
        strURL = _infoParser.GetValueAt(ZCV.MAIN_INDEX, STR_KEY_MARKET_URL_ANDROID, string.Empty);
#endif        
#elif UNITY_IPHONE        
        strURL = _infoParser.GetValueAt(ZCV.MAIN_INDEX, STR_KEY_MARKET_URL_IOS, string.Empty);
#endif

        return strURL;
    }

    public string GetDeeplinkFBUrl()
    {
        ZDebug.Assert( IsReady() );
        string strURL = string.Empty;

        #if UNITY_ANDROID
            strURL = _infoParser.GetValueAt( ZCV.MAIN_INDEX, STR_KEY_FACEBOOK_DEEPLINK_AOS, string.Empty );
        #endif

        return strURL;
    }

    public int GetMaxFriendListCount()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MAX_FRIEND_LIST_COUNT, 0);
    }

    public float GetPVPHpBoost()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetFloatValueAt(ZCV.MAIN_INDEX, STR_KEY_PVP_HP_BOOST, 0);
    }

    public eNET_GAMEDATA GetPVPRefreshType()
    {
        ZDebug.Assert(IsReady());
        return ZUtil.ParseEnum< eNET_GAMEDATA >( _infoParser.GetValueAt(ZCV.MAIN_INDEX, STR_KEY_PVP_REFRESH_TYPE, string.Empty) );        
    }

    public int GetPVPRefreshValue()
    {
        ZDebug.Assert(IsReady());
        return _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_PVP_REFRESH_VALUE, 0);
    }

    public int GetMaxHeroCount()
    {
        ZDebug.Assert(IsReady());        
        int retVal = _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MAX_HERO_COUNT, 0);
        if (retVal <= 0) retVal = 50;
        return retVal;
    }

    public int GetMaxSquadCount()
    {
        ZDebug.Assert(IsReady());        
        int retVal = _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MAX_SQUAD_COUNT, 0);
        if (retVal <= 0) retVal = 50;
        return retVal;
    }

    public int GetMaxPrisonerCount()
    {
        ZDebug.Assert(IsReady());
        int retVal = _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MAX_PRISONER_COUNT, 0);
        if (retVal <= 0) retVal = 100;
        return retVal;
    }

    public int GetMaxInventoryCount()
    {
        ZDebug.Assert(IsReady());        
        int retVal = _infoParser.GetIntValueAt(ZCV.MAIN_INDEX, STR_KEY_MAX_INVENTORY_COUNT, 0);
        if (retVal <= 0) retVal = 100;
        return retVal;
    }          

    public override void Initialize(string newFileName)
    {
        base.Initialize(newFileName);
        onParseDone = OnParseDone;            
    }

    private void OnParseDone(XmlParser parser)
    {
        string[] splitFirst = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, STR_KEY_INIT_POSITION, string.Empty), ",");
        for (int i = 0; i < splitFirst.Length; ++i)
        {
            string[] splitSecond = ZUtil.GetSplitString(splitFirst[i], @"\|");
            ZDebug.Assert(splitSecond.Length == 2);
            InitPosition pos = new InitPosition();
            pos.squadType = ZUtil.ParseEnum<eSQUADTYPE>(splitSecond[0]);
            string[] splitThird = ZUtil.GetSplitString(splitSecond[1], @"\.");
            ZDebug.Assert(splitThird.Length == 2);
            int.TryParse(splitThird[0], out pos.xPos);
            ZDebug.Assert(pos.xPos >= 0 && pos.xPos < 57);
            int.TryParse(splitThird[1], out pos.yPos);
            ZDebug.Assert(pos.yPos >= 0 && pos.yPos < 15);
            playInfo.initPosition.Add(pos);
        }

        splitFirst = ZUtil.GetSplitString( GetValueAt( ZCV.MAIN_INDEX, STR_KEY_PIRATE_MINIGAME_BAR_NORM, string.Empty), "," );
        for( int i = 0 ; i < splitFirst.Length ; ++i )
        {
            playInfo.pirate_bar_norm.Add( float.Parse( splitFirst[i], System.Globalization.CultureInfo.InvariantCulture ) );
        }

        splitFirst = ZUtil.GetSplitString( GetValueAt( ZCV.MAIN_INDEX, STR_KEY_PIRATE_MINIGAME_BAR_MAST, string.Empty), "," );
        for( int i = 0 ; i < splitFirst.Length ; ++i )
        {
            playInfo.pirate_bar_mast.Add( float.Parse( splitFirst[i], System.Globalization.CultureInfo.InvariantCulture ) );
        }

        splitFirst = ZUtil.GetSplitString( GetValueAt( ZCV.MAIN_INDEX, STR_KEY_PIRATE_MINIGAME_BAR_HELL, string.Empty), "," );
        for( int i = 0 ; i < splitFirst.Length ; ++i )
        {
            playInfo.pirate_bar_hell.Add( float.Parse( splitFirst[i], System.Globalization.CultureInfo.InvariantCulture ) );
        }

        splitFirst = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, STR_KEY_LOADING_TIP_VALUE, string.Empty), ",");
        for (int i = 0; i < splitFirst.Length; ++i)
        {
            playInfo.loading_tip_value.Add(int.Parse(splitFirst[i]));
        }

        splitFirst = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_NORMAL, string.Empty), ",");
        for (int i = 0; i < splitFirst.Length; ++i)
        {
            playInfo.herozone_Normal.Add(int.Parse(splitFirst[i]));
        }

        splitFirst = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, STR_KEY_HEROZONE_PAID, string.Empty), ",");
        for (int i = 0; i < splitFirst.Length; ++i)
        {
            playInfo.herozone_Paid.Add(int.Parse(splitFirst[i]));
        }

        splitFirst = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, STR_KEY_REWARD_CAPTURED_WEIGHT, string.Empty), ",");
        for (int i = 0; i < splitFirst.Length; ++i)
        {
            playInfo.reward_captured.Add(int.Parse(splitFirst[i]));
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintInfoDetail()
    {        
        Debug.LogWarning( "<<<< " + gameObject.name + " PrintInfoDetail");
        for (int i = 0; i < playInfo.initPosition.Count; ++i)
        {
            string str = playInfo.initPosition[i].squadType.ToString() + ") ";
            str += playInfo.initPosition[i].xPos;
            str += ".";
            str += playInfo.initPosition[i].yPos;
            Debug.Log( str );
        }
    }
}

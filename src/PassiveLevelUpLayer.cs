/*
 * Shows a passive skill's current and next-level stats and lets the player pay to raise its level,
 * for either a hero or a squad unit. Initialize drops the HUD, registers this layer on the layer
 * controller and simulates a Hero tab click, which shows the hero scroll. SetInfo takes the
 * selected unit and builds before and after stat strings by skill type. It sets the level-up
 * button state and cost, and keeps the unit and its next-level condition. Level Up charges that
 * kept cost in gold or ruby, raises and saves the level, then calls SetInfo again to refresh the
 * view. The Squad tab swaps the hero scroll for the squad-management co-layer.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Passive level up layer.
/// 패시브 레벨업 레이어
/// </summary>
public class PassiveLevelUpLayer : ZLayer 
{
	// 정보 발동 시 (00B700)이라는 글씨는 빼세요
	private const string STR_COLOR_SKILL_DESC_STAT			=  "00B700";
	//스킬정보 발동조건 5F00FF
	private const string STR_COLOR_SKILL_DESC_CONDITION		=  "5F00FF";
	//스킬 정보 수치
	private const string STR_COLOR_STAT_BEFORE				=  "00B700";
	/// <summary>
	/// The before and after colour codes are passed as format argument 1 into the localized stat
	/// string.
	/// </summary>
	private const string STR_COLOR_STAT_AFTER				=  "0100FF";

	public UILabel itemCount;
	public UILabel skillTitle;
	public UILabel skillDesc;
	public UILabel skillLevel_Before;
	public UILabel skillStats_Before;
	public UILabel skillLevel_After;
	public UILabel skillStats_After;
	public UILabel skill_Upgrade_Require;
	public UILabel skill_Upgrade_Cost;
	public UISprite passiveIcon;
	public UIButton button_Levelup;
	public UIButton button_Hero;
	public UIButton button_Squad;
	
	
	public MyHeroScroll myHeroScroll;
	/// <summary>
	/// Level Up reads this and afterPassiveCondition, so both are meaningful only after SetInfo has
	/// run.
	/// </summary>
	private MySquadInfo squadInfo;
	private PassiveCondition afterPassiveCondition;
	/// <summary>
	/// Selects heroData or squadData for both the level-up check and the level-up itself.
	/// </summary>
	bool isHeroFlag = false;
	
	public override void Initialize ()
	{
		base.Initialize ();

		_layerController.RemoveCoLayer(eLAYER.HUD);

		_layerController.passiveLevelUpLayer = this;
		// Selects the Hero tab on open through the normal click handler, which also plays the
		// click sound and adds a loading overlay.
		OnButtonClick( button_Hero.gameObject);

	}
	public void SetInfo( MySquadInfo mySquad, bool isHero =false )
	{
		isHeroFlag = isHero;
		
		squadInfo = mySquad;
		
		int beforeLevel = squadInfo.squad.passiveLevel;
		// For example, passive level 3 compares level 3 with level 4 and prices the step to level
		// 4.
		int afterLevel = beforeLevel + 1;
		
		if( isHero )
		{
			// Hero conditions are looked up by type and star; squad conditions by type only.
			afterPassiveCondition = ZCV.m.xmlManager.GetHeroParser( squadInfo.squad.squadType , squadInfo.squad.star ).GetPassiveCondition( afterLevel );
		}
		else
		{
			afterPassiveCondition = ZCV.m.xmlManager.GetSquadParser( squadInfo.squad.squadType ).GetPassiveCondition( afterLevel );
		}
		
		// The skill's internal name gives the title key and, through ZUtil, the keys for the stat
		// format and the description.
		string skillInternalName = DataInfo.GetPassiveSkillStr(squadInfo.squad.passive);
		string key = Localization.Get(ZUtil.GetStatKey(skillInternalName));
		string descKey = Localization.Get(ZUtil.GetDescKey(skillInternalName));

		// 이전 값
		StringBuilder before = new StringBuilder();
		before.Length = 0;

		// 이후 값
		StringBuilder after= new StringBuilder();
		after.Length = 0;


		// 초기 쓰던 디스크립션
		StringBuilder desc = new StringBuilder(DataInfo.GetPassiveSkillDescStr( squadInfo.squad.passive, beforeLevel ));

		// The icon array is indexed by the passive enum's integer value.
		passiveIcon.spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)mySquad.squad.passive];

		SkillParser skillParser = ZCV.m.xmlManager.GetPassiveSkillParser(squadInfo.squad.passive);

		SkillData mainSkill = skillParser.GetMainSkill();
		// Each case fills the localized format with GetDamage or GetValue for the level as
		// argument 0 and the colour as argument 1. RETRIBUTION also passes the damage as argument
		// 2. Unlisted skills hit the assert and leave both strings empty.
		switch (squadInfo.squad.passive)
		{
			case ePASSIVESKILL.RAGE:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.PROVOKE:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.RAID:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel )  , STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel )   , STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.BARRAGE:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.SHATTER:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.MEND:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.EVISCERATE:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.RETRIBUTION:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE , skillParser.GetDamage( beforeLevel ));
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER , skillParser.GetDamage( afterLevel ));
				break;
			case ePASSIVESKILL.PHANTASM:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.PULSE_TRIGGER:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.ETHER_BLAST:
				before.AppendFormat(key, skillParser.GetDamage( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetDamage( afterLevel ), STR_COLOR_STAT_AFTER);
				break;
			case ePASSIVESKILL.SALVATION:
				before.AppendFormat(key, skillParser.GetValue( beforeLevel ), STR_COLOR_STAT_BEFORE);
				after.AppendFormat(key, skillParser.GetValue( afterLevel ), STR_COLOR_STAT_AFTER);
				break;

			default:
				ZDebug.Assert(false,"You Shit, Passive Skill Stat UI Didn't implement");
				break;
		}

		// Apply To UI
		skillStats_Before.text = "[000000]" + before.ToString();
		skillStats_After.text = "[000000]" + after.ToString();
		skillTitle.text = Localization.Get( skillInternalName );
		skillDesc.text = "[000000]" + desc ;
		skillLevel_Before.text = "Lv. " + squadInfo.squad.passiveLevel.ToString();

		bool canLevelUp = false;

		// The permission comes from the data store chosen by isHeroFlag, indexed by the unit's
		// index.
		if( isHeroFlag) 
		{
			canLevelUp = ZCV.m.heroData.CanAddPassiveLevelAt( mySquad.index);
		}
		else
		{
			canLevelUp = ZCV.m.squadData.CanAddPassiveLevelAt( mySquad.index);
		}


		if( canLevelUp )
		{
			// Both normalSprite and the UISprite name are set so that the enabled or disabled look
			// persists after hover or press.
			button_Levelup.isEnabled = true;
			button_Levelup.normalSprite = "LvUpBtn";
			button_Levelup.GetComponent<UISprite>().spriteName = "LvUpBtn";
			skill_Upgrade_Require.text = Localization.Get("PASSIVE_UPGRADE_REQUIRE_OK");
		}
		else
		{
			button_Levelup.isEnabled = false;
			button_Levelup.normalSprite = "LvUpBtn_Disable";
			button_Levelup.GetComponent<UISprite>().spriteName = "LvUpBtn_Disable";

			skill_Upgrade_Require.text = Localization.Get("PASSIVE_UPGRADE_REQUIRE_FAIL");
		}

		// Level 10 is handled as the cap: the next-level label is cleared and the requirement text
		// is overwritten with the max-level message, whatever canLevelUp produced.
		if( squadInfo.squad.passiveLevel < 10 )
		{
			skillLevel_After.text = "Lv. " + ( squadInfo.squad.passiveLevel + 1 ).ToString();
		}
		else
		{
			skillLevel_After.text = string.Empty;
			skill_Upgrade_Require.text = Localization.Get("PASSIVE_UPGRADE_MAX_LEVEL");
		}

		// Formatted with thousands separators, so 12500 shows as 12,500.
		skill_Upgrade_Cost.text = string.Format("{0:#,##0}", ZUtil.GetValue( afterPassiveCondition.priceInfo.price ));
	}
	
	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );

		base.OnButtonClick (senderObject);
		if( senderObject.name == "Button_back") 
		{
			// Back removes the squad-management co-layer that the Squad tab may have added.
			_layerController.RemoveCoLayer( eLAYER.MANAGE_SQUAD_LIST );
		}
		else if( senderObject.name == "Button_Levelup") 
		{
			eNET_GAMEDATA type = eNET_GAMEDATA.GOLD;
			// Gold is the default; ruby is used when the price info is not gold.
			if( afterPassiveCondition.priceInfo.isGold == false ) type = eNET_GAMEDATA.RUBY;

			// The charge comes first, and the level rises only if BuyProcess returns true.
			if( MSing.m.layerController.goldRubyRunLayer.BuyProcess( type, ZUtil.GetValue(afterPassiveCondition.priceInfo.price)) )
			{
				if( isHeroFlag) 
				{
					ZCV.m.heroData.AddPassiveLevelAt( squadInfo.index);
					ZCV.m.heroData.SaveData(  );
				}
				else
				{
					ZCV.m.squadData.AddPassiveLevelAt( squadInfo.index);
					ZCV.m.squadData.SaveData(  );
				}

				// Re-running SetInfo loads the next level's condition, so the next press charges
				// the new price.
				SetInfo( squadInfo ,isHeroFlag);
				// Saved after the unit data above; the currency display is refreshed afterwards.
				ZCV.m.gameData.SaveData();
				
				MSing.m.layerController.goldRubyRunLayer.UpdateValue();

				MSing.m.popup_Toast.SetToast("Passive Skill Leveled Up.");
			}
			
		}
		else if( senderObject.name == "Button_Hero") 
		{
			MSing.m.popupManager.AddLoading();
			
			button_Hero.normalSprite = "Tab_Hero_Down";
			button_Hero.GetComponent<UISprite>().spriteName = "Tab_Hero_Down";
			button_Squad.normalSprite = "Tab_Squad_Nor";
			button_Squad.GetComponent<UISprite>().spriteName = "Tab_Squad_Nor";

			// The squad co-layer is removed before the hero scroll is shown, so only one list is
			// visible at a time.
			_layerController.RemoveCoLayer( eLAYER.MANAGE_SQUAD_LIST );
			myHeroScroll.gameObject.SetActive(true);
			myHeroScroll.Initialize();
		}
		else if( senderObject.name == "Button_Squad") 
		{
			MSing.m.popupManager.AddLoading();
			
			button_Hero.normalSprite = "Tab_Hero_Nor";
			button_Hero.GetComponent<UISprite>().spriteName = "Tab_Hero_Nor";
			button_Squad.normalSprite = "Tab_Squad_Down";
			button_Squad.GetComponent<UISprite>().spriteName = "Tab_Squad_Down";

			// The hero scroll is hidden before the squad co-layer is added, mirroring the Hero
			// tab.
			myHeroScroll.gameObject.SetActive(false);
			_layerController.AddCoLayer( eLAYER.MANAGE_SQUAD_LIST );
		}
	}
}

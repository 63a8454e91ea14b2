/*
 * Runs the hero detail screen. Initialize hides the skill popup, fills the hero scroll and shows
 * the hero count. SetInfo takes a hero and its index in heroData and fills the labels and icons.
 * It also stores heroRealIndex and heroParser, which the later sell, main-hero and skill clicks
 * read, so SetInfo must run before those buttons do anything meaningful. SetHero replaces the
 * displayed model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class MyHeroLayer : ZLayer
{		
	#region Static Vars
	
	public MyHeroScroll myHeroScroll;
	public Popup_Skill_DESC skillDesc;
	
	public UIButton btn_Sell;
	
	public UILabel lbl_heroCount;
	
	public UIButton btn_MainHero;
	
	public UILabel lbl_Title;
	public UILabel lbl_Hp;
	public UILabel lbl_Power;
	public UILabel lbl_Tech;
	public UILabel lbl_Speed;
	public UILabel lbl_Range;
	public UILabel lbl_Level;
	public UILabel lbl_Price;
	
	public UISlider slider_Exp;
	public UISprite sprite_Passive;
	public UISprite sprite_ActiveSkill_0;
	public UISprite sprite_ActiveSkill_1;
	public UISprite sprite_Class;
	public UISprite sprite_Star;
	
	public Transform heroPosition;
	#endregion
	
	#region Local Variables
	
	HeroParser heroParser;
	/// <summary>
	/// Only two active skill icon slots exist, so at most two parser skills are shown.
	/// </summary>
	readonly int MAX_ACTIVE_SKILL = 2;
	
	/// <summary>
	/// Index into heroData set by SetInfo; selling, main-hero selection and the skill descriptions
	/// all read it.
	/// </summary>
	int heroRealIndex;
	
	#endregion
	
	#region Init
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		_layerController.RemoveCoLayer(eLAYER.HUD);
		skillDesc.gameObject.SetActive(false);
		
		myHeroScroll.Initialize();
		
		SetHeroCount(ZCV.m.heroData.Count);
	}
	
	public void SetHeroCount( int count )
	{
		// For example, 7 heroes with a maximum of 30 shows "7 / 30".
		lbl_heroCount.text = string.Format( "{0:0} / {1:0}", count, ZCV.m.xmlManager.GetPlayInfoParser().GetMaxHeroCount() );
	}
	
	public void SetInfo(MySquadInfo mySquadInfo, int realIndex)
	{
		// The hero at index 0 cannot be sold. SellProcess hands the main flag and the selections
		// to index 0, so that hero must remain.
		btn_Sell.isEnabled = !(realIndex == 0);
		
		heroRealIndex = realIndex;
	
		heroParser = ZCV.m.xmlManager.GetHeroParser ( mySquadInfo.squad.squadType, mySquadInfo.squad.star );
		
		lbl_Title.text 	= Localization.Get ( ((eHEROPREFAB)mySquadInfo.squad.prefabIndex).ToString() );
		lbl_Hp.text 	= mySquadInfo.squad.hp.ToString();
		lbl_Level.text 	= mySquadInfo.squad.level.ToString();
		lbl_Power.text 	= mySquadInfo.squad.damage.ToString();
		lbl_Price.text 	= heroParser.GetSellPrice().ToString();		
		
		// Range is shown times ten with at most one decimal: 1.25 becomes "12.5", and a value of
		// 1234.56 would show as "1,234.6".
		lbl_Range.text 	= string.Format("{0:#,##0.#}", (mySquadInfo.squad.range * 10) );
		lbl_Speed.text 	= string.Format("{0:#,##0.#}", mySquadInfo.squad.speed);	
		lbl_Tech.text 	= string.Format("{0:#,##0.#}", mySquadInfo.squad.tech);	
		
		sprite_Class.spriteName = HerozoneController.STR_CLASSICON_BIG [ (int)mySquadInfo.squad.squadType ];
		// The star value is used as an index into the atlas's sprite list. A value past the list
		// leaves the previous star sprite unchanged.
		BetterList<string> spriteNameList = sprite_Star.atlas.GetListOfSprites();
		if( (int)mySquadInfo.squad.star < spriteNameList.size ) {
			sprite_Star.spriteName 	= spriteNameList[ (int)mySquadInfo.squad.star ];
		}
		
		slider_Exp.value = mySquadInfo.squad.GetExpRatio();
		
		sprite_Passive.GetComponent<UIButton>().normalSprite = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)mySquadInfo.squad.passive];
		sprite_Passive.spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)mySquadInfo.squad.passive];
		
		List<eHEROACTIVESKILL> heroActiveSkillArr = heroParser.GetHeroActiveSkill();
		// Each of the two slots is shown if the parser lists a skill for it and hidden otherwise.
		// With one skill, slot 0 shows and slot 1 is hidden.
		for (int count = 0; count < MAX_ACTIVE_SKILL; ++count)
		{
			if( count < heroActiveSkillArr.Count)
			{
				if( count == 0 )
				{
					sprite_ActiveSkill_0.gameObject.SetActive(true);
					sprite_ActiveSkill_0.GetComponent<UIButton>().normalSprite = HeroActiveSkillButton.STR_HEROSKILL_ICON [ (int)heroActiveSkillArr[count] ];
					sprite_ActiveSkill_0.spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON [ (int)heroActiveSkillArr[count] ];
				}else {
					sprite_ActiveSkill_1.gameObject.SetActive(true);
					sprite_ActiveSkill_1.GetComponent<UIButton>().normalSprite = HeroActiveSkillButton.STR_HEROSKILL_ICON [ (int)heroActiveSkillArr[count] ];
					sprite_ActiveSkill_1.spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON [ (int)heroActiveSkillArr[count] ];
				}
			}else {
				if( count == 0 )
				{
					sprite_ActiveSkill_0.gameObject.SetActive(false);
				}else {
					sprite_ActiveSkill_1.gameObject.SetActive(false);
				}
			}
		}
		
		SetMainSprite(IsMainHero(heroRealIndex));
	}
	
	
	/// <summary>
	/// Sets heroMainSelected to 1 only on the given index and to 0 on every other hero. It then
	/// calls UpdateMyHero and refreshes the gold and ruby layer's sprite.
	/// </summary>
	void SetMainHero( int index )
	{
		for( int i = 0; i < ZCV.m.heroData.Count; ++i )
		{
			if( i == index ) {
				ZCV.m.heroData.GetMySquadInfo(i).squad.heroMainSelected = 1;
			}else {
				ZCV.m.heroData.GetMySquadInfo(i).squad.heroMainSelected = 0;
			}
		}
		ZCV.m.heroData.UpdateMyHero();
		_layerController.goldRubyRunLayer.RefreshSprite();
	}
	
	bool IsMainHero(int index)
	{
		bool bResult = false;
		
		// An index past the list returns false instead of reading a hero.
		if( index < ZCV.m.heroData.Count ) {
			bResult = ( ZCV.m.heroData.GetMySquadInfo(index).squad.heroMainSelected > 0 );
		}
		return bResult;
	}
	
	void SetMainSprite( bool isSelected )
	{
		// The disabled look is used when this hero is already the main one.
		if( isSelected == false )
		{
			btn_MainHero.normalSprite = "Hero_Select";
			btn_MainHero.GetComponent<UISprite>().spriteName 	= "Hero_Select";
		}else {
			btn_MainHero.normalSprite = "Hero_SelectDisable";
			btn_MainHero.GetComponent<UISprite>().spriteName 	= "Hero_SelectDisable";
		}
	}
	#endregion
	
	#region set Hero
	
	public void SetHero(GameObject cloneObject)
	{
		// Children are destroyed from last to first because DestroyImmediate removes each one from
		// the child list at once; counting down keeps the remaining indices valid.
		if( heroPosition.childCount != 0 )
		{
			for( int i = heroPosition.childCount - 1; i >= 0; --i )
			{
				GameObject.DestroyImmediate(heroPosition.GetChild(i).gameObject); 
			}
		}
		
		GameObject go = GameObject.Instantiate(cloneObject) as GameObject;
		go.transform.parent = heroPosition;
		go.transform.localPosition = Vector3.zero; 
		// The negative x scale mirrors the model horizontally.
		go.transform.localScale = heroScale;
	}
	#endregion
	
	Vector3 heroScale = new Vector3(-85, 85, 0);
	
	/// <summary>
	/// On confirm, a main hero first passes the main flag to hero 0. Any of the three squad or PVP
	/// selection slots held by this hero pass to hero 0, done while heroRealIndex still refers to
	/// it. The hero is then removed and saved, and gold equal to the parser's sell price from
	/// SetInfo is added and saved. Last, the count label and the scroll are refreshed.
	/// </summary>
	private void SellProcess( GameObject go, int close  )
	{	
		if( close > 0 )
		{					
			if( IsMainHero(heroRealIndex) ) {
				SetMainHero(0);
			}
			
			for( int i = 0 ; i < 3 ; ++i )
			{
				if( ZCV.m.heroData.GetSelect(heroRealIndex, i) )
					ZCV.m.heroData.SetSelect(0, i, true);
				
				if(ZCV.m.heroData.GetPvPSelect(heroRealIndex, i))
					ZCV.m.heroData.SetPVPSelect(0, i, true);
			}
			
			ZCV.m.heroData.RemoveAt(heroRealIndex);
			ZCV.m.heroData.SaveData();
			
			ZCV.m.gameData.AddGold(heroParser.GetSellPrice());
			ZCV.m.gameData.SaveData();
			
			_layerController.goldRubyRunLayer.UpdateValue();
			
			SetHeroCount(ZCV.m.heroData.Count);
			
			myHeroScroll.Reload();	
		}
	}
	
	public override void OnButtonClick (GameObject senderObject)
	{
		if( senderObject.name == "btn_Sell" )
		{
			// Confirms that the index stored by SetInfo is still inside the hero list before
			// offering the sale.
			if( heroRealIndex < ZCV.m.heroData.Count ){
				MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, string.Format(Localization.Get("SELL_SQUAD"), lbl_Title.text, heroParser.GetSellPrice()), SellProcess);
				
			}
			
			
		}else if( senderObject.name == "btn_MainHero" )
		{
			// Pressing it on the current main hero does nothing.
			if( IsMainHero(heroRealIndex) == false )
			{
				SetMainHero(heroRealIndex);
				SetMainSprite(true);
				myHeroScroll.SetMainHero();
			}
			
		}else if( senderObject.name == "Button_back" )
			
		{
			ZCV.m.heroData.SaveData();
		}else if( senderObject.name == "Sprite_PassiveSkill" )
		{
			// Builds a red title followed by the passive description at the hero's passive level.
			// "[FF0000]" and "[-]" are NGUI colour tags around the title.
			StringBuilder desc = new StringBuilder();
			desc.Length = 0;
			desc.Append("[FF0000]");
			desc.Append( Localization.Get ( DataInfo.GetPassiveSkillStr( ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.passive ) ) );
			desc.Append("[-]\n");
			desc.Append( DataInfo.GetPassiveSkillDescStr( ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.passive, ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.passiveLevel) );
			skillDesc.SetDescLabel(desc.ToString());
			
		}else if( senderObject.name == "Sprite_ActiveSkill_0" ){
			// Slot 0 needs at least one entry in activeList and slot 1 needs at least two, so an
			// empty slot shows no description.
			if(ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.activeList.Count > 0)
			{
				string tmpStr = DataInfo.GetHeroActiveSkillStr((eHEROACTIVESKILL)ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.activeList[0].skillIndex);
				StringBuilder desc = new StringBuilder();
				desc.Length = 0;
				desc.Append("[FF0000]");
				desc.Append( Localization.Get( tmpStr ) );
				desc.Append("[-]\n");
				desc.Append( Localization.Get( ZUtil.GetDescKey(tmpStr) ) );
				skillDesc.SetDescLabel(desc.ToString());
			}
		}else if( senderObject.name == "Sprite_ActiveSkill_1"){
			if(ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.activeList.Count > 1)
			{
				string tmpStr = DataInfo.GetHeroActiveSkillStr((eHEROACTIVESKILL)ZCV.m.heroData.GetMySquadInfo(heroRealIndex).squad.activeList[1].skillIndex);
				StringBuilder desc = new StringBuilder();
				desc.Length = 0;
				desc.Append("[FF0000]");
				desc.Append( Localization.Get( tmpStr ) );
				desc.Append("[-]\n");
				desc.Append( Localization.Get( ZUtil.GetDescKey(tmpStr) ) );
				skillDesc.SetDescLabel(desc.ToString());
			}
		}
		
		// The base handler runs after this layer's own handling.
		base.OnButtonClick (senderObject);
	}
}

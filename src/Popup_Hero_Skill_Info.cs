/*
 * Shows a hero's stats and skills in a popup and places a sprite model of the unit under a UI
 * anchor. Popup_SkillSet(eHEROPREFAB) builds a top-level SquadInfo for a hero type and passes it
 * to the SquadInfo overload. That overload fills the status labels and the passive and active
 * skill slots, then instantiates the unit from Resources through MakeUnit. Popup_SkillSet_HeroZone
 * instead clones a given hero object, always shows the top-level stat ranges, and writes the price
 * into the hero zone layer. Both paths store their model in heroCloneObject, which ClosePopup
 * destroys before hiding the popup.
 */
#define DEBUG

using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class Popup_Hero_Skill_Info : MonoBehaviour
{
	/// <summary>
	/// Indices into skillIcon_Squad, skillTitle, skillDesc and skillLevel. The two active slots
	/// come first so the active-skill loop index i lines up with them, and PASSIVE is index 2.
	/// </summary>
	public enum eSETNUMBER : int
	{
		ACTIVE_00,
		ACTIVE_01,
		PASSIVE,
		MAX
	}

	/// <summary>
	/// Indices into unitStatus, so the label array must be ordered TITLE through LEVEL in the
	/// inspector.
	/// </summary>
	public enum eSTATUSNUMBER : int
	{
		TITLE,
		HP,
		STR,
		TEC,
		SPD,
		RNG,
		AP,
		LEVEL,
		MAX
	}

	/// <summary>
	/// Base sorting order for the hero zone clone's sprites, offset per sprite by its depth.
	/// </summary>
	private const int HEROZONE_SORTING_ORDER = 25;

	public Transform herozonePosition;
	public UISprite[] 	skillIcon_Squad;
	public UISprite		classIcon;
	public UISprite		classIcon_Big;
	public UISprite		starIcon;
	public UILabel		lbl_MaxLevel;
	public UILabel 		lbl_Price;

	public UILabel[] 	skillTitle;
	public UILabel[] 	skillDesc;
	public UILabel[] 	unitStatus;
	public UILabel[]	skillLevel;

	public GameObject[] ActiveSkillGameobject;

	public UIProgressBar expBar;

	/// <summary>
	/// Filled once in Start from the child buttons; the null guard keeps the click handlers from
	/// being added twice.
	/// </summary>
	private UIButton[] btnList;

	// herozone Clone Object
	private GameObject	heroCloneObject;

	/// <summary>
	/// Parent for the model built by MakeUnit; herozonePosition is the parent used by the hero zone
	/// path instead.
	/// </summary>
	public Transform unitPosTras;
	
	/// <summary>
	/// Loads the prefab at GS.STR_PREFAB_UNIT_BASE plus the hero prefab name and instantiates it
	/// under unitPosTras at 100x scale. Every SpriteRenderer, including inactive ones, is moved to
	/// layer "2DGUI" and sorting layer "UI_Unit" so the model draws with the UI.
	/// </summary>
	private void MakeUnit( eHEROPREFAB type )
	{
		StringBuilder prefabName = new StringBuilder( PrefabInfo.GetHeroPrefabname( type ) );
		StringBuilder path = new StringBuilder( );
		
		path.Length = 0;
		path.Append( GS.STR_PREFAB_UNIT_BASE );
		path.Append( prefabName );
		
		GameObject prefab = Resources.Load( path.ToString( ), typeof( GameObject ) ) as GameObject;
		GameObject pooledItem = Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
		
		// A kinematic Rigidbody2D is not moved by physics such as gravity, so the displayed model
		// stays in place.
		pooledItem.rigidbody2D.isKinematic = true;
		pooledItem.transform.parent = unitPosTras;
		pooledItem.transform.localScale = Vector3.one * 100;
		pooledItem.transform.localPosition = Vector3.zero;
		
		SpriteRenderer[] contents = pooledItem.GetComponentsInChildren<SpriteRenderer>( true );
		for( int i=0; i<contents.Length; i++ )
		{
			contents[i].gameObject.layer = LayerMask.NameToLayer( "2DGUI" );
			if( contents[i].GetComponent<SpriteRenderer>( ) != null )
			{
				var child = contents[i];
				child.sortingLayerName = "UI_Unit";
				// Order comes from world z after parenting: z = 0 gives 1, z = 0.5 gives (int)(-5)
				// + 1 = -4, so lower z draws on top.
				child.sortingOrder = (int)(child.transform.position.z * -10) + 1;
			}
		}
		
		// Kept so ClosePopup can destroy this instance.
		this.heroCloneObject = pooledItem;
		
		
	}

	public void ClosePopup( )
	{
		DestroyImmediate( this.heroCloneObject );
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Shows a hero type at its top level. Squad type and star come from PrefabInfo, and the
	/// parser's last entry (GetMaxLevel() - 1, so indices are zero-based) supplies the SquadInfo.
	/// Stats are shown as ranges.
	/// </summary>
	public void Popup_SkillSet( eHEROPREFAB type )
	{
		eSQUADTYPE type_ = PrefabInfo.GetSquadType( type );
		eHEROSTAR star = PrefabInfo.GetStar( type );

		HeroParser parser = ZCV.m.xmlManager.GetHeroParser( type_, star );
		SquadInfo squadInfo = parser.GetSquadInfo( parser.GetMaxLevel( ) - 1 );

		// Set so the title lookup and MakeUnit in the overload use this hero type.
		squadInfo.prefabIndex = (int)type;

		Popup_SkillSet( squadInfo, true );
	}

	/// <summary>
	/// With isShowRangeStat, TEC, SPD and RNG show the parser's random-stat range as "min~max";
	/// otherwise they show the squad's own values truncated to int. Each call ends by instantiating
	/// a new model.
	/// </summary>
	public void Popup_SkillSet( SquadInfo squadInfo, bool isShowRangeStat = false)
	{
		HeroParser parser = ZCV.m.xmlManager.GetHeroParser( squadInfo.squadType, squadInfo.star	);

		gameObject.SetActive( true );
		
		// The localization key for the title is the eHEROPREFAB enum name of prefabIndex.
		unitStatus[(int)eSTATUSNUMBER.TITLE].text = Localization.Get(((eHEROPREFAB)squadInfo.prefabIndex).ToString());
		unitStatus[(int)eSTATUSNUMBER.HP].text	= ((int)squadInfo.hp).ToString( );
		unitStatus[(int)eSTATUSNUMBER.STR].text	= ((int)squadInfo.damage).ToString( );

		if( isShowRangeStat )
		{
			StringBuilder sb = new StringBuilder( );

			float minStat = 0;
			float maxStat = 0;

			minStat = parser.GetMinRandStat( eRANDON_STAT.TECH );
			maxStat = parser.GetMaxRandStat( eRANDON_STAT.TECH );
			
			// The builder is reused for each stat and cleared with Length = 0; a min of 3 and a
			// max of 7 give "3~7".
			sb.Length = 0;
			sb.Append( minStat );
			sb.Append( "~" );
			sb.Append( maxStat );
			
			unitStatus[(int)eSTATUSNUMBER.TEC].text	= sb.ToString( );
			
			minStat = parser.GetMinRandStat( eRANDON_STAT.SPEED );
			maxStat = parser.GetMaxRandStat( eRANDON_STAT.SPEED );
			
			sb.Length = 0;
			sb.Append( minStat );
			sb.Append( "~" );
			sb.Append( maxStat );
			
			unitStatus[(int)eSTATUSNUMBER.SPD].text	= sb.ToString( );
			
			minStat = parser.GetMinRandStat( eRANDON_STAT.RANGE );
			maxStat = parser.GetMaxRandStat( eRANDON_STAT.RANGE );
			
			sb.Length = 0;
			sb.Append( minStat );
			sb.Append( "~" );
			sb.Append( maxStat );
			
			unitStatus[(int)eSTATUSNUMBER.RNG].text	= sb.ToString( );
		}
		else
		{
			unitStatus[(int)eSTATUSNUMBER.TEC].text	= ((int)squadInfo.tech).ToString( );
			unitStatus[(int)eSTATUSNUMBER.SPD].text	= ((int)squadInfo.speed).ToString( );
			// Range is scaled by 10 before truncation, so a range of 1.25 shows as 12.
			unitStatus[(int)eSTATUSNUMBER.RNG].text	= ((int)(squadInfo.range * 10)).ToString( );
		}
		
		unitStatus[(int)eSTATUSNUMBER.AP].text	= squadInfo.ap.ToString( );


		unitStatus[(int)eSTATUSNUMBER.LEVEL].text	= squadInfo.level.ToString( );
		
		expBar.value = squadInfo.GetExpRatio( );
		
		
		{
			// passive skill
			string skillStr = DataInfo.GetPassiveSkillStr( squadInfo.passive );
			skillTitle[(int)eSETNUMBER.PASSIVE].text = Localization.Get( skillStr );
			skillDesc[(int)eSETNUMBER.PASSIVE].text = DataInfo.GetPassiveSkillDescStr( squadInfo.passive, squadInfo.passiveLevel );
			// The passive icon is picked by using the passive enum value as an array index.
			skillIcon_Squad[(int)eSETNUMBER.PASSIVE].spriteName =  ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)squadInfo.passive];

		skillLevel[(int)eSETNUMBER.PASSIVE].text = squadInfo.passiveLevel.ToString( );
			
		}
		
		{
			
			// active skill
		List<eHEROACTIVESKILL> skills = ZCV.m.xmlManager.GetHeroParser( squadInfo.squadType, squadInfo.star ).GetHeroActiveSkill( );
		
			// Slots past the hero's skill count are hidden; with one active skill and two slot
			// objects, slot 0 is filled and slot 1 is hidden.
			for (int i = 0; i < ActiveSkillGameobject.Length; i++)
			{
				if(i < skills.Count)
				{
					ActiveSkillGameobject[i].SetActive(true);
					string skillStr = DataInfo.GetHeroActiveSkillStr( skills[i] );
				skillIcon_Squad[i].spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON[ (int)skills[i] ];
					skillTitle[i].text = Localization.Get( skillStr );
					// The description key is derived from the title key by ZUtil.GetDescKey.
					skillDesc[i].text = Localization.Get( ZUtil.GetDescKey(skillStr) );
				}
				else
				{
					ActiveSkillGameobject[i].SetActive(false);
				}
				
			}
			
		}
		
		classIcon.spriteName = InbattleClassIcon.GetClassIconSmall(squadInfo.squadType);
		
		MakeUnit( (eHEROPREFAB)squadInfo.prefabIndex );
	}

	/// <summary>
	/// Whatever level the given squad has, it is replaced with the parser's top-level record, and
	/// only prefabIndex is carried over. The model is a copy of heroClone at 80x scale under
	/// herozonePosition, and the price is taken from the parser.
	/// </summary>
	public void Popup_SkillSet_HeroZone( SquadInfo squadInfo, GameObject heroClone)
	{
		gameObject.SetActive( true );

		if( lbl_MaxLevel != null ){
			lbl_MaxLevel.gameObject.SetActive(true);
		}
		lbl_MaxLevel.text = Localization.Get( "HERO_MAXLEVEL" );

		// Saved before squadInfo is replaced and restored afterwards, so the title uses the
		// caller's hero type.
		int prefabIndexTemp = squadInfo.prefabIndex;
		HeroParser parser = ZCV.m.xmlManager.GetHeroParser( squadInfo.squadType, squadInfo.star	);
		squadInfo = parser.GetSquadInfo( parser.GetMaxLevel( ) - 1 );
		squadInfo.prefabIndex = prefabIndexTemp;
		// A copy is used so the caller's object stays as it is and only this copy is destroyed by
		// ClosePopup.
		GameObject heroCloneTemp = (GameObject)Instantiate( heroClone );
		
		SpriteRenderer[] spriteList = heroCloneTemp.GetComponentsInChildren<SpriteRenderer>( true );
		for( int i = 0 ; i < spriteList.Length ; i++ )
		{
			if( spriteList[i].GetComponent<SpriteRenderer>( ) != null )
			{
				var child = spriteList[i];
				// Computed from the copy's z before it is reparented; z = 0 gives 25 and z = 1
				// gives 20.
				child.sortingOrder = (int)(spriteList[i].transform.position.z * -5) + HEROZONE_SORTING_ORDER;
			}
		}
		// The price is stored in the hero zone layer through ZUtil.SetValue and read back through
		// ZUtil.GetValue for the label.
		MSing.m.herozoneLayer.totalPrice = ZUtil.SetValue( parser.GetPrice().price );
		lbl_Price.text = ZUtil.GetValue( MSing.m.herozoneLayer.totalPrice ).ToString();

		heroCloneTemp.transform.parent = herozonePosition;
		heroCloneTemp.transform.localPosition = Vector2.zero;

		
		heroCloneTemp.transform.localScale = Vector2.one * 80;
		
		
		this.heroCloneObject = heroCloneTemp;
		
		
		StringBuilder prefabName = new StringBuilder( );
		prefabName.Length = 0;
		prefabName.Append( squadInfo.squadType.ToString( ) );
		prefabName.AppendFormat( "_{0:00}", (int)squadInfo.star + 1 );
		
		unitStatus[(int)eSTATUSNUMBER.TITLE].text = Localization.Get( ((eHEROPREFAB)squadInfo.prefabIndex).ToString() );
		
		unitStatus[(int)eSTATUSNUMBER.HP].text	= squadInfo.hp.ToString( );
		unitStatus[(int)eSTATUSNUMBER.STR].text	= squadInfo.damage.ToString( );
		
		StringBuilder sb = new StringBuilder( );
		
		float minStat = 0;
		float maxStat = 0;
		
		// Unlike the other overload, this path always shows the random-stat ranges.
		minStat = parser.GetMinRandStat( eRANDON_STAT.TECH );
		maxStat = parser.GetMaxRandStat( eRANDON_STAT.TECH );
		
		sb.Length = 0;
		sb.Append( minStat );
		sb.Append( "~" );
		sb.Append( maxStat );
		
		unitStatus[(int)eSTATUSNUMBER.TEC].text	= sb.ToString( );
		
		minStat = parser.GetMinRandStat( eRANDON_STAT.SPEED );
		maxStat = parser.GetMaxRandStat( eRANDON_STAT.SPEED );
		
		sb.Length = 0;
		sb.Append( minStat );
		sb.Append( "~" );
		sb.Append( maxStat );
		
		unitStatus[(int)eSTATUSNUMBER.SPD].text	= sb.ToString( );
		
		minStat = parser.GetMinRandStat( eRANDON_STAT.RANGE );
		maxStat = parser.GetMaxRandStat( eRANDON_STAT.RANGE );
		
		sb.Length = 0;
		sb.Append( minStat );
		sb.Append( "~" );
		sb.Append( maxStat );
		
		unitStatus[(int)eSTATUSNUMBER.RNG].text	= sb.ToString( );
		
		// The big class icon and the star icon are looked up by using the squad type and star enum
		// values as indices.
		classIcon_Big.spriteName = (string)HerozoneController.STR_CLASSICON_BIG[ (int)squadInfo.squadType ];
		starIcon.spriteName = (string)HerozoneController.STR_STARICON[(int)squadInfo.star ];
		
		{
			// passive skill
			string skillStr = DataInfo.GetPassiveSkillStr( squadInfo.passive );
			skillTitle[(int)eSETNUMBER.PASSIVE].text = Localization.Get( skillStr );
			skillDesc[(int)eSETNUMBER.PASSIVE].text = DataInfo.GetPassiveSkillDescStr( squadInfo.passive, squadInfo.passiveLevel );
			skillIcon_Squad[(int)eSETNUMBER.PASSIVE].spriteName =  ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)squadInfo.passive];
		}
		
		{
			// active skill
			List<eHEROACTIVESKILL> skills = parser.GetHeroActiveSkill( );

			for (int i = 0; i < ActiveSkillGameobject.Length; i++)
			{
				if(i < skills.Count)
				{
					ActiveSkillGameobject[i].SetActive(true);
					string skillStr = DataInfo.GetHeroActiveSkillStr( skills[i] );
					skillIcon_Squad[i].spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON[ (int)skills[i] ];
					skillTitle[i].text = Localization.Get( skillStr );
					skillDesc[i].text = Localization.Get( ZUtil.GetDescKey(skillStr) );
				}
				else
				{
					ActiveSkillGameobject[i].SetActive(false);
				}
				
			}
			
		}
		
		// Here the small class icon comes from ActiveSkill_Button_Controller.STR_CLASSICON instead
		// of InbattleClassIcon.
		classIcon.spriteName = ActiveSkill_Button_Controller.STR_CLASSICON[ (int)squadInfo.squadType ];
		
	}




	
	// Use this for initialization
	void Start( ) 
	{
		if ( btnList == null )
		{
			btnList = transform.GetComponentsInChildren<UIButton>( );

			for( int i=0; i<btnList.Length; i++ )
			{
				// Every child button is routed here, but OnButtonClick acts only on
				// "Button_Close".
				UIEventListener.Get( btnList[i].gameObject ).onClick += OnButtonClick;
			}
		}
	}


	
	private void OnButtonClick( GameObject senderObject )
	{
		// Buttons are told apart by GameObject name.
		if ( senderObject.name == "Button_Close" )
		{
			ClosePopup( );
		}
	}
}

/*
 * Shows one squad's details on the squad management screen and routes its buttons.
 * Popup_SkillSet_Unit must run first. It stores the squad and makes this popup's squadObject the
 * MSing.m.squadObjects that the upgrade popup copies from. It also builds five clones of the unit
 * and fills the stats, skills, rank, exp, price and item slots. UpdateStats and Refresh_ItemSlot
 * are public so the item info popup can redraw after an addon is detached. OnButtonClick
 * dispatches by button name to the close, sell, level-up, next-class, item slot and skill
 * description actions.
 */
using UnityEngine ;

using System.Text ;
using System.Collections ;


public class Popup_Manage_Unit_Info : MonoBehaviour
{
	/// <summary>
	/// Base sorting order; the five unit clones draw at 6 to 10 above it.
	/// </summary>
	private const int POPUP_SORTING_ORDER = 5 ;

	/// <summary>
	/// Slot indices for the four item buttons: 0 is the weapon and 1 to 3 are armour.
	/// </summary>
	private enum eITEMINFO
	{
		WEAPON = 0 ,
		ARMOR01 ,
		ARMOR02 ,
		ARMOR03 ,
		MAX ,
	}

	public enum eSETNUMBER
	{
		ACTIVE_00 = 0 ,
		PASSIVE ,
		MAX ,
	}

	/// <summary>
	/// Indices into unitStatus; Refresh_ItemSlot uses 1 and 2 directly, which are the HP and STR
	/// labels.
	/// </summary>
	public enum eSTATUSNUMBER
	{
		TITLE = 0 ,
		HP ,
		STR ,
		TEC ,
		SPD ,
		RNG ,
		LEVEL ,
		AP ,
		MAX ,
	}

	public Popup_Skill_DESC popup_Skill_Desc ;
	
	private UIButton[] btnList ;

	private MyManageSquadListLayer myManageSquadListLayer ;

	public GameObject squadObject ;

	public Transform[] unitPosition ;
	private GameObject[] unitCloneObject ;


	public UISprite[] skillIcon_Squad ; 
	public UISprite classIcon ; 
	public UILabel[] skillTitle ;
	public UILabel[] skillDesc ;

	public UILabel[] unitStatus ;
	public UILabel[] skillLevel ;
	
	public UILabel lbl_unitPrice ;
	public UILabel lbl_Rank;

	
	public UIButton[] itemInfo ;
	public UISprite itemInfoCheckSprite ;

	public GameObject btn_NextClass;

	public UIProgressBar expBar ;

	private MySquadInfo mysquadInfo ;

	void Start()
	{
		if( this.btnList == null )
		{
			this.btnList = this.transform.GetComponentsInChildren<UIButton>() ;
			for( int i = 0 ; i < this.btnList.Length ; i++ ) 
			{
				UIEventListener.Get( this.btnList[i].gameObject ).onClick += this.OnButtonClick ;
			}
		}
		
		this.GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER ;
	}

	/// <summary>
	/// Runs each time the popup opens. It hides any skill description left open and fetches the
	/// list layer that the close, level-up and next-class buttons call.
	/// </summary>
	void OnEnable()
	{
		this.popup_Skill_Desc.gameObject.SetActive( false ) ;
		this.myManageSquadListLayer = MSing.m.layerController.GetLayerRef( eLAYER.MANAGE_MY_SQUAD ) as MyManageSquadListLayer ;
	}

	public static string[] STR_ITEM_SPRITE = new string[]
	{

	} ;

	public void Popup_SkillSet_Unit( MySquadInfo mysquadInfo_ , GameObject unitClone )
	{
		this.gameObject.SetActive( true ) ;

		this.mysquadInfo = mysquadInfo_ ;

		MSing.m.squadObjects = this.squadObject ;

		// Clones from the previous call are destroyed before new ones replace them.
		if( this.unitCloneObject != null )
		{
			for( int i = 0 ; i < this.unitCloneObject.Length ; i++ ) 
			{
				DestroyImmediate( this.unitCloneObject[i] ) ;
			}
		}

		this.unitCloneObject = new GameObject[this.unitPosition.Length] ;
		
		Vector3 tempScale ;
		
		tempScale = unitClone.transform.localScale ;
		
		// Always makes five clones, so unitPosition needs at least five transforms. Each clone
		// keeps unitClone's scale, sits at its position's origin, and draws at sorting order 6 +
		// i.
		for( int i = 0 ; i < 5 ; i++ ) 
		{
			GameObject obj = Instantiate( unitClone ) as GameObject ;
			SpriteRenderer[] sprite = obj.GetComponentsInChildren<SpriteRenderer>( true ) ;
			int length = sprite.Length ;
			for( int j = 0 ; j < length ; j++ )
			{
				if( sprite[j].GetComponent<SpriteRenderer>() != null )
				{
					SpriteRenderer squadSprite = sprite[j] ;
					squadSprite.sortingOrder = POPUP_SORTING_ORDER + 1 + i ;
				}
			}
			
			obj.transform.parent = this.unitPosition[i] ;
			obj.transform.localPosition = Vector2.zero ;
			obj.transform.localScale = tempScale ;
			
			this.unitCloneObject[i] = obj ;
		}

		this.tempAnimator = this.squadObject.GetComponentsInChildren<Animator>() ;
		this.StartCoroutine( this.UnitAnimGap() ) ;

		this.UpdateStats();

		this.skillIcon_Squad[1].spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[( int )mysquadInfo.squad.passive] ;
		this.skillLevel[1].text = mysquadInfo.squad.passiveLevel.ToString() ;
		this.skillIcon_Squad[0].spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[mysquadInfo.squad.activeList[0].skillIndex] ;
		this.skillLevel[0].text = mysquadInfo.squad.activeList[0].level.ToString() ;
		this.classIcon.spriteName = ActiveSkill_Button_Controller.STR_CLASSICON[(int)mysquadInfo.squad.squadType] ;
		this.lbl_Rank.text = ( DataInfo.GetTierLevel( mysquadInfo.squad.squad ) + 1 ).ToString() ;

		this.expBar.value = mysquadInfo.squad.GetExpRatio() ;
		this.lbl_unitPrice.text = ZCV.m.xmlManager.GetSquadParser(mysquadInfo.squad.squadType).GetSellPrice().ToString();


		Refresh_ItemSlot();

	}

	[SerializeField] Animator[] tempAnimator ;

	/// <summary>
	/// Halts each animator in turn for its own random 0 to 0.3 s and then resumes it, so the units'
	/// animations drift out of step instead of playing in unison.
	/// </summary>
	IEnumerator UnitAnimGap()
	{
		for( int i = 0 ; i < this.tempAnimator.Length ; i++ ) 
		{
			this.tempAnimator[i].speed = 0.0f ;
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.0f , 0.3f ) ) ;
			this.tempAnimator[i].speed = 1.0f ;
		}
		
		yield break;
	}
	/// <summary>
	/// Stat values are truncated to int, and range is shown times ten, so 1.25 becomes 12. The item
	/// info popup calls this again after an addon is detached.
	/// </summary>
	public void UpdateStats()
	{
		unitStatus[(int)eSTATUSNUMBER.TITLE].text = Localization.Get(this.mysquadInfo.squad.squad.ToString());
		unitStatus[(int)eSTATUSNUMBER.HP].text = ((int)this.mysquadInfo.squad.GetTotalHP()).ToString();
		unitStatus[(int)eSTATUSNUMBER.STR].text = ((int)this.mysquadInfo.squad.GetTotalDamage()).ToString();
		
		unitStatus[(int)eSTATUSNUMBER.TEC].text = ((int)this.mysquadInfo.squad.tech).ToString();
		unitStatus[(int)eSTATUSNUMBER.SPD].text = ((int)this.mysquadInfo.squad.speed).ToString();
		unitStatus[(int)eSTATUSNUMBER.RNG].text = ((int)(this.mysquadInfo.squad.range * 10)).ToString();

		unitStatus[(int)eSTATUSNUMBER.LEVEL].text = ((int)this.mysquadInfo.squad.level).ToString();
		unitStatus[(int)eSTATUSNUMBER.AP].text = this.mysquadInfo.squad.ap.ToString();


	}

	/// <summary>
	/// Colour for the STR label when the weapon slot holds an addon, and for the HP label when any
	/// other slot does.
	/// </summary>
	private Color slotLabelColor = new Color(0,0.67058825f,0.03137255f);

	/// <summary>
	/// A slot within the slot count is enabled at 0.8 scale. It shows the addon's sprite, or a
	/// fallback when the atlas lacks that sprite, or a dummy icon when empty (eADDON.MAX). A slot
	/// beyond the count is disabled at full scale with a cover sprite. The HP and STR colours are
	/// reset to black first, so only filled slots colour them.
	/// </summary>
	public void Refresh_ItemSlot()
	{
		unitStatus[2].color = Color.black;
		unitStatus[1].color = Color.black;

		for( int i = 0 ; i < this.itemInfo.Length ; i++ )
		{
			if( i < this.mysquadInfo.squad.GetSlotCount() )
			{
				itemInfo[i].transform.localScale = Vector3.one * 0.8f;
				if( this.mysquadInfo.squad.GetSlotAddon(i) == eADDON.MAX )
				{
					this.itemInfo[i].normalSprite = "ClassIcon_Dummy";
				}
				else
				{
					if(i==0) unitStatus[2].color = slotLabelColor;
					else unitStatus[1].color = slotLabelColor;

					string spriteKey = this.mysquadInfo.squad.GetSlotAddon(i).ToString();
					if(this.itemInfoCheckSprite.atlas.GetSprite(spriteKey) != null)
					{
						this.itemInfo[i].normalSprite = this.mysquadInfo.squad.GetSlotAddon(i).ToString();
					}
					else
					{
						this.itemInfo[i].normalSprite = "DummyIcon128x128";
					}
				}
				this.itemInfo[i].isEnabled = true ;
			}
			else
			{
				itemInfo[i].transform.localScale = Vector3.one ;
				if( i == 0 )
				{
					this.itemInfo[i].normalSprite = "Upgrade_WeaponCover" ;
				}
				else
				{
					this.itemInfo[i].normalSprite = "Upgrade_GearsCover" ;
				}
				this.itemInfo[i].isEnabled = false ;
			}
			
			// Copies normalSprite onto the button's UISprite so the displayed sprite matches it at
			// once.
			this.itemInfo[i].GetComponent<UISprite>().spriteName = this.itemInfo[i].normalSprite;
		}
	}

	public void OnButtonClick( GameObject senderObject )
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK ) ;

		Debug.Log( senderObject.name ) ;
		if( senderObject.name.CompareTo( "Button_Close" ) == 0 )
		{
			// Closing clears the list layer's selection popup, destroys the unit clones and clears
			// MSing.m.clickSquadInfo before hiding.
			this.myManageSquadListLayer.SetSelectionPopup( false , eITEM.LICENSE , null ) ;

			if( this.unitCloneObject != null )
			{
				for( int i = 0 ; i < this.unitCloneObject.Length ; i++ ) 
				{
					DestroyImmediate( this.unitCloneObject[i] ) ;
				}
			}

			MSing.m.clickSquadInfo = null ;

			this.gameObject.SetActive( false ) ;
		}
		else if( senderObject.name.CompareTo( "Button_Sell") == 0 )
		{
			MSing.m.myManageSquadController.popup_Manage_Sell_Unit.SetUnit(this.mysquadInfo);
		}
		else if( senderObject.name.CompareTo( "Button_Levelup" ) == 0 )
		{
			// Opens the manual selection only when the active level can still rise and the squad
			// level is above 10, so a squad at exactly 10 fails. Otherwise a toast says the level
			// is maxed or that a tier level-up is needed.
			if( ZCV.m.squadData.CanAddActiveLevelAt( this.mysquadInfo.index ) && ZCV.m.squadData.GetLevel( this.mysquadInfo.index ) > 10 )
			{
				this.myManageSquadListLayer.SetSelectionPopup( true , eITEM.MANUAL , this.mysquadInfo ) ;
			}
			else if(ZCV.m.squadData.IsMaxActiveLevelAt( this.mysquadInfo.index ))
			{
				MSing.m.popup_Toast.SetToast( Localization.Get( "REACHED_MAX_LEVEL" ) );
			}
			else
			{
				MSing.m.popup_Toast.SetToast( Localization.Get( "NEED_TIER_LV_UP" ) );
			}
		}
		else if( senderObject.name.CompareTo( "Button_NextClass" ) == 0)
		{
			// Passing any one of the three checks is enough to open the license selection.
			if( ZCV.m.squadData.CanGoNextClassAt( this.mysquadInfo.index ) ||
				ZCV.m.squadData.CanReLicenseAt( this.mysquadInfo.index ) ||
				ZCV.m.myInventoryData.CheckExpressLicense())
			{
				this.myManageSquadListLayer.SetSelectionPopup( true , eITEM.LICENSE , this.mysquadInfo ) ;
			}
			else
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("Need to Level Up"));
			}
		}

		else if(senderObject.name.CompareTo("ItemInfo_Weapon_00")  == 0)
		{
			// Each item slot button opens the item info only when its slot holds an addon;
			// eADDON.MAX marks an empty slot.
			if(this.mysquadInfo.squad.GetSlotAddon(( int )eITEMINFO.WEAPON) != eADDON.MAX)
			{
				MSing.m.myManageSquadController.popup_Manage_Item_Info.SetItemInfo(this.mysquadInfo,(int)eITEMINFO.WEAPON );
			}
			else
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("Need to Select Item First"));
			}

		}
		else if(senderObject.name.CompareTo("ItemInfo_Equip_01")  == 0)
		{
			if(this.mysquadInfo.squad.GetSlotAddon(( int )eITEMINFO.ARMOR01) != eADDON.MAX)
			{
				MSing.m.myManageSquadController.popup_Manage_Item_Info.SetItemInfo(this.mysquadInfo,(int)eITEMINFO.ARMOR01 );
			}
			else
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("Need to Select Item First"));
			}
		}
		else if(senderObject.name.CompareTo("ItemInfo_Equip_02")  == 0)
		{
			if(this.mysquadInfo.squad.GetSlotAddon(( int )eITEMINFO.ARMOR02) != eADDON.MAX)
			{
				MSing.m.myManageSquadController.popup_Manage_Item_Info.SetItemInfo(this.mysquadInfo,(int)eITEMINFO.ARMOR02 );
			}
			else
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("Need to Select Item First"));
			}
		}
		else if(senderObject.name.CompareTo("ItemInfo_Equip_03")  == 0)
		{
			if(this.mysquadInfo.squad.GetSlotAddon(( int )eITEMINFO.ARMOR03) != eADDON.MAX)
			{
				MSing.m.myManageSquadController.popup_Manage_Item_Info.SetItemInfo(this.mysquadInfo,(int)eITEMINFO.ARMOR03 );
			}
			else
			{
				MSing.m.popup_Toast.SetToast(Localization.Get("Need to Select Item First"));
			}
		}

		else if( senderObject.name == "Button_skillInfo_passive" )
		{
			// Either skill info button closes the description if it is open; otherwise it fills
			// the description.
			if( this.popup_Skill_Desc.gameObject.activeSelf )
			{
				this.popup_Skill_Desc.gameObject.SetActive( false ) ;
			}
			else
			{
				string passiveStr = DataInfo.GetPassiveSkillStr( this.mysquadInfo.squad.passive ) ;
				StringBuilder sbuilder = new StringBuilder() ;

				sbuilder.Length = 0 ;
				// NGUI colour tags wrap the skill name in [FF0000] and [-], so it shows in red
				// above the description line.
				sbuilder.Append( "[FF0000]" ) ;
				sbuilder.Append( Localization.Get( passiveStr ) ) ;
				sbuilder.Append( "[-]\n" ) ;
				sbuilder.Append( DataInfo.GetPassiveSkillDescStr( this.mysquadInfo.squad.passive , this.mysquadInfo.squad.passiveLevel ) ) ;

				this.popup_Skill_Desc.SetDescLabel( sbuilder.ToString() ) ;
			}
		}
		else if( senderObject.name == "Button_skillInfo_active" )
		{
			if( this.popup_Skill_Desc.gameObject.activeSelf )
			{
				this.popup_Skill_Desc.gameObject.SetActive( false ) ;
			}
			else
			{
				string activeStr = DataInfo.GetActiveSkillStr( ( eACTIVESKILL )this.mysquadInfo.squad.activeList[0].skillIndex ) ;
				StringBuilder sbuilder = new StringBuilder() ;

				sbuilder.Length = 0 ;
				sbuilder.Append( "[FF0000]" ) ;
				sbuilder.Append( Localization.Get( activeStr ) ) ;
				sbuilder.Append( "[-]\n" ) ;
				// The active description is localized through a key from ZUtil.GetDescKey, while
				// the passive one comes from DataInfo directly.
				sbuilder.Append( Localization.Get( ZUtil.GetDescKey( activeStr ) ) ) ;

				this.popup_Skill_Desc.SetDescLabel( sbuilder.ToString() ) ;
			}
		}
	}
}

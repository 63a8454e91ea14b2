/*
 * Plays the upgrade animation for a squad, either as a class upgrade or as a skill upgrade. Each
 * entry point clears the visuals with ResetObject, stores the squad, shows its own sub-object,
 * copies unit visuals from MSing.m.squadObjects through SetUnit, and starts coroutines that read
 * the stored fields later. The class path runs a 4 s gauge, slot reveals and animations side by
 * side. Each path's gauge coroutine ends by hiding the popup and calling
 * popup_UpgradeFinished.SetUpgradeFinish, passing false for class and true for skill.
 */
using UnityEngine ;
using System.Collections ;

public class Popup_Inventory_Upgrade_Progress : ZItem
{
	
	/// <summary>
	/// SetUnit counts sorting orders down from 151 + 5, so the first sprite found gets 156 and the
	/// sixth gets 151.
	/// </summary>
	private const int POPUP_SORTING_ORDER = 151 ;
	private const int YAXIS_SORTING_UNIT = 5 ;
	private enum eITEMINFO
	{
		WEAPON = 0 ,
		ARMOR01 ,
		ARMOR02 ,
		ARMOR03 ,
		MAX ,
	}

	private enum eSKILLUPGRADE
	{
		BEFORE = 0 ,
		AFTER ,
		MAX ,
	}

	public GameObject squadObjects ;

	public GameObject skillUpgradeObject ;
	public GameObject classUpgradeObject ;

	public UISprite[] skillSprite ;
	public UILabel[] skillLabel ;

	/// <summary>
	/// Parallel per slot: index 0 is the weapon slot and every other index is a gear slot.
	/// </summary>
	public UISprite[] slotSprite ;
	public GameObject[] slotLight ;

	public UIPanel uiPanel ;


	public GameObject spriteEffect ;
	public UI2DSprite upgrade_Gauge ;
	public UI2DSprite skill_Gauge ;
	public Animation upgradeAnim_Light ;
	public Animation upgradeAnim_Base ;
	public UI2DSprite upgradeSprite_Effect ;


	private MySquadInfo mysquadInfo = null ;

#region member focus

	private void SquadAction()
	{
	}

	/// <summary>
	/// Clears the visuals of both paths so a popup reused for the other upgrade type starts blank.
	/// </summary>
	private void ResetObject()
	{
		this.skillUpgradeObject.SetActive( false ) ;
		this.classUpgradeObject.SetActive( false ) ;
		this.spriteEffect.SetActive( false ) ;
		this.upgradeAnim_Base.gameObject.SetActive( false ) ;
		this.upgradeAnim_Light.gameObject.SetActive( false ) ;

		this.upgradeSprite_Effect.alpha = 0.0f ;
	}

	/// <summary>
	/// Kept in fields because the coroutines read them after SetClassUpgradeProgress has returned.
	/// </summary>
	private bool goNextClass = false ;
	private eADDON[] tempSlot = null ;

	public void SetClassUpgradeProgress( MySquadInfo squadInfo , eADDON[] itemSlot , bool nextClass )
	{
		this.ResetObject() ;

		tempSlot = itemSlot ;

		this.mysquadInfo = squadInfo ;
		this.goNextClass = nextClass ;


		this.classUpgradeObject.SetActive( true ) ;


		this.SetUnit( MSing.m.squadObjects ) ;



		for( int i = 0 ; i < this.slotLight.Length ; i++ )
		{
			this.slotLight[i].SetActive( false ) ;
		}


		// Sets the starting sprite per slot. When tempSlot is null, every slot gets a cover.
		// Otherwise a slot beyond the squad's slot count gets a cover. A slot within the count
		// gets its addon name, or the empty base sprite for eADDON.MAX. A slot within the count
		// but past tempSlot's end is left unchanged. Example: slot count 3 and tempSlot length 2
		// leave slot 2 as it was and cover slot 3.
		for( int i = 0 ; i < this.slotSprite.Length ; i++ )
		{
			if( tempSlot != null )
			{
				if( i < this.mysquadInfo.squad.GetSlotCount() )
				{
					if( i < tempSlot.Length )
					{
						if( i == 0 )
						{
							if( tempSlot[i] == eADDON.MAX )
							{
								this.slotSprite[i].spriteName = "Upgrade_WeaponBase" ;
							}
							else
							{
								this.slotSprite[i].spriteName = tempSlot[i].ToString() ;
							}
						}
						else
						{
							if( tempSlot[i] == eADDON.MAX )
							{
								this.slotSprite[i].spriteName = "Upgrade_GearsBase" ;
							}
							else
							{
								this.slotSprite[i].spriteName = tempSlot[i].ToString() ;
							}
						}
					}
				}
				else
				{
					if( i == 0 )
					{
						this.slotSprite[i].spriteName = "Upgrade_WeaponCover" ;
					}
					else
					{
						this.slotSprite[i].spriteName = "Upgrade_GearsCover" ;
					}
				}
			}
			else
			{
				if( i == 0 )
				{
					this.slotSprite[i].spriteName = "Upgrade_WeaponCover" ;
				}
				else
				{
					this.slotSprite[i].spriteName = "Upgrade_GearsCover" ;
				}
			}
		}

		this.StartCoroutine( this.UpgradeProgress( 4.0f ) ) ;

		this.StartCoroutine( this.SlotUpdate() ) ;
		this.StartCoroutine( this.SquadUpdate() ) ;

		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.RANKUP ) ;

	}

	IEnumerator SquadUpdate() 
	{
		float f = 0 ;
		while( f < 1 )
		{
			f += Time.deltaTime / 1.0f ;
			this.upgradeSprite_Effect.alpha = f ;
			yield return null ;
		}

		this.upgradeAnim_Base.gameObject.SetActive( true ) ;

		yield return new WaitForSeconds( this.upgradeAnim_Base.clip.length ) ;
		this.upgradeAnim_Light.gameObject.SetActive( true ) ;

		// When goNextClass is set, refreshes the unit info popup and then copies
		// MSing.m.squadObjects again so this popup shows the new unit.
		if( this.goNextClass == true )
		{
			MSing.m.myManageSquadController.Popup_Unit_Info( this.mysquadInfo , MSing.m.clickSquadItem.MakeUnit( this.mysquadInfo , 1 ) ) ;

			this.SetUnit( MSing.m.squadObjects ) ;

		}
		yield return new WaitForSeconds( this.upgradeAnim_Light.clip.length );
		this.upgradeAnim_Light.gameObject.SetActive( false ) ;

		this.upgradeSprite_Effect.alpha = 0.0f ;

	}

	/// <summary>
	/// Handles one slot every 0.8 s, so four slots are done by 3.2 s, before the 4 s gauge ends.
	/// Only slots below the slot count that still show a cover are lit, switched to their base
	/// sprite and given the slot-open sound.
	/// </summary>
	IEnumerator SlotUpdate() 
	{
		for( int i = 0 ; i < this.slotSprite.Length ; i++ )
		{
			yield return new WaitForSeconds( 0.8f ) ;
			if( i < this.mysquadInfo.squad.GetSlotCount() )
			{
				if( i == 0 )
				{
					if( this.slotSprite[i].spriteName == "Upgrade_WeaponCover" )
					{
						this.slotLight[i].SetActive( true ) ;
						this.slotSprite[i].spriteName = "Upgrade_WeaponBase" ;
						UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.SLOTOPEN ) ;
					}
				}
				else
				{
					if( this.slotSprite[i].spriteName == "Upgrade_GearsCover" )
					{
						this.slotLight[i].SetActive( true ) ;
						this.slotSprite[i].spriteName = "Upgrade_GearsBase" ;
						UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.SLOTOPEN ) ;
					}
				}
			}
		}
	}

	/// <summary>
	/// The gauge width grows linearly to 960 over timeToMove at a fixed height of 42; with 4 s,
	/// after 2 s f is about 0.5 and the width is 480.
	/// </summary>
	IEnumerator UpgradeProgress( float timeToMove )
	{
		float f = 0 ;
		while( f < 1 )
		{
			f += Time.deltaTime / timeToMove ;
			int xDimension = ( int )( 960 * f ) ;
			this.upgrade_Gauge.SetDimensions( xDimension , 42 ) ;
			yield return null ;
		}

		yield return new WaitForSeconds( 0.5f ) ;
		this.upgradeAnim_Base.gameObject.SetActive( false ) ;

		// Deactivating this object also halts any of its coroutines still running, since Unity
		// stops coroutines on inactive objects.
		this.gameObject.SetActive( false ) ;

		int beforeSlotCount ;
		if( tempSlot == null )
		{
			beforeSlotCount = 0 ;
		}
		else
		{
			beforeSlotCount = tempSlot.Length ;
		}

		MSing.m.inventoryLayer.popup_UpgradeFinished.SetUpgradeFinish( this.mysquadInfo , beforeSlotCount , false ) ;
	}

	public void SetSkillUpgradeProgress( MySquadInfo squadInfo , int beforeLevel )
	{
		this.ResetObject() ;
		this.mysquadInfo = squadInfo ;
		this.skillUpgradeObject.SetActive( true ) ;

		this.SetUnit( MSing.m.squadObjects ) ;

		// Both icons show the first active skill, and the after label stays Lv. ?? until
		// SkillProgress reads the new level once its gauge fills.
		this.skillSprite[0].spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[squadInfo.squad.activeList[0].skillIndex] ;
		this.skillSprite[1].spriteName = this.skillSprite[0].spriteName ;

		this.skillLabel[0].text = "Lv. " + beforeLevel.ToString() ;
		this.skillLabel[1].text = "Lv. ??" ;

		this.StartCoroutine(this.SkillProgress(1.5f));
	}

	IEnumerator SkillProgress( float timeToMove )
	{

		float f = 0 ;
		while( f < 1 )
		{
			f += Time.deltaTime / timeToMove ;
			this.skill_Gauge.fillAmount  = f ;
			yield return null ;
		}

		this.spriteEffect.SetActive( true ) ;

		this.skillLabel[1].text = "Lv. " + this.mysquadInfo.squad.activeList[0].level ;
		yield return new WaitForSeconds( 1.0f ) ;

		this.gameObject.SetActive( false ) ;

		MSing.m.inventoryLayer.popup_UpgradeFinished.SetUpgradeFinish( this.mysquadInfo , mysquadInfo.squad.GetSlotCount() , true ) ;
	}

#endregion

	/// <summary>
	/// Clones the i-th child of squad under the i-th holder child of squadObjects, so squad needs
	/// at least as many children as there are holders.
	/// </summary>
	private void SetUnit( GameObject squad )
	{
		
		// DestroyImmediate removes the old copies at once, so the sprite search below finds only
		// the new clones.
		if( this.squadObjects.transform.GetChild(0).childCount != 0 )
		{
			for( int i = 0 ; i < this.squadObjects.transform.childCount ; i++ ) 
			{
				DestroyImmediate( this.squadObjects.transform.GetChild( i ).GetChild( 0 ).gameObject ) ;
			}
		}
		// Activated before cloning, since GetComponentsInChildren skips objects that are inactive
		// in the hierarchy.
		this.gameObject.SetActive( true ) ;

		for( int i = 0 ; i < this.squadObjects.transform.childCount ; i++ ) 
		{
			NGUITools.AddChild( this.squadObjects.transform.GetChild( i ).gameObject , squad.transform.GetChild( i ).gameObject ) ;
		}

		if( this.squadObjects != null )
		{
			SpriteRenderer[] sprites = this.squadObjects.GetComponentsInChildren< SpriteRenderer >() ;
			for( int i = 0 ; i < sprites.Length ; i++ )
			{
				if( sprites[i] != null )
				{
					sprites[i].sortingOrder = POPUP_SORTING_ORDER + YAXIS_SORTING_UNIT - i ;
				}
			}
		}
		
	}

}

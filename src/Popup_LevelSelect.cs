/*
 * Shows the difficulty picker for the world map. Initialize enables one button per world up to the
 * unlocked world and sets each status sprite. A click on a difficulty button stores it as the
 * selected world, resets the saved camera position and refreshes the world map buttons before the
 * popup closes.
 */
using UnityEngine ;

public class Popup_LevelSelect : ZLayer
{
	public UIButton[] uiButton ;
	public UISprite[] statusSprite ;
	public WorldMapLayer worldmapLayer ;

	private bool clickFlag ;

	private enum eLEVELSTATUS
	{
		DUMMY = 0 ,
		UNSELECT ,
		UNABLE_MASTER ,
		UNABLE_HELL ,
		UNABLE_HELL_UPDATE ,
		MAX ,
	}


	/// <summary>
	/// Indexed by eLEVELSTATUS, so the entries must stay in the enum's order.
	/// </summary>
	private string[] STR_LEVEL_STATUS_SPRITE = 
	{
		"LevelSelect_Dummy" ,
		"Difficulty_Unselected" ,
		"Difficulty_Unable_Master" ,
		"Difficulty_Unable_Hell" ,
		"Difficulty_Unable_Hell2" ,
	} ;

	public override void Initialize()
	{
		this.clickFlag = false ;

		if( this.uiButton != null )
		{
			for( int i = 0 ; i < this.uiButton.Length ; i++ )
			{
				// uiButton and statusSprite are indexed by eWORLD value. Every world up to
				// GetWorld is enabled, and the selected world's sprite is then replaced with the
				// dummy one.
				if( i <= ( int )ZCV.m.gameData.GetWorld() )
				{
					this.uiButton[i].isEnabled = true ;
					this.statusSprite[i].spriteName = this.STR_LEVEL_STATUS_SPRITE[( int )eLEVELSTATUS.UNSELECT] ;
				}
				else
				{
					if( i == ( int )eWORLD.MASTER )
					{
						this.statusSprite[i].spriteName = this.STR_LEVEL_STATUS_SPRITE[( int )eLEVELSTATUS.UNABLE_MASTER] ;
					}
					if( i == ( int )eWORLD.HELLKEEPER )
					{
						this.statusSprite[i].spriteName = this.STR_LEVEL_STATUS_SPRITE[( int )eLEVELSTATUS.UNABLE_HELL] ;
					}
					this.uiButton[i].isEnabled = false ;
				}

				if( i == ( int )ZCV.m.gameData.GetSelectWorld() )
				{
					this.statusSprite[i].spriteName = this.STR_LEVEL_STATUS_SPRITE[( int )eLEVELSTATUS.DUMMY] ;
				}
			}
		}
	}

	private void SetWorld( eWORLD newWorld )
	{
		ZCV.m.gameData.SetSelectWorld( newWorld ) ;

		ZCV.m.lastCameraPos = 0 ;
		this.worldmapLayer.UpdateUIButton() ;
		this.gameObject.SetActive( false ) ;
	}

	public override void OnButtonClick( GameObject senderObject )
	{
		// clickFlag is cleared only in Initialize, so after one click every further click is
		// ignored until Initialize runs again.
		if( this.clickFlag == true ) return ;
	
		this.clickFlag = true ;
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK ) ;

		if( senderObject.name != "Button_Close" )
		{
			if( senderObject.name.CompareTo( "Button_Normal" ) == 0 )
			{
				this.SetWorld( eWORLD.NORMAL ) ;
			}
			else if( senderObject.name.CompareTo( "Button_Master" ) == 0 )
			{
				this.SetWorld( eWORLD.MASTER ) ;
			}
			else if( senderObject.name.CompareTo( "Button_Hell" ) == 0 )
			{
				this.SetWorld( eWORLD.HELLKEEPER ) ;
			}
		}
		else
		{
			this.gameObject.SetActive( false ) ;
		}
	}

}

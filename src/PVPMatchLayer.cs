/*
 * Shows a PvP opponent next to the player's own match data and offers either a start or a paid
 * refresh. Initialize activates the object if needed, fills both info panels, clears
 * ZCV.m.isPVPStage, plays the background animation, and reads the refresh currency and price from
 * play info. Refresh opens a yes/no popup. On yes, if the purchase succeeds, it sets
 * MSing.m.refreshMatchData and pops this layer, and PVPLayer then requests a new match when it
 * initializes.
 */
using UnityEngine;
using System.Text;

public class PVPMatchLayer : ZLayer {

	public PvPUserInfo pvpInfo_mine;
	public PvPUserInfo pvpInfo_other;

	public Animator bg_Animator;

	public UIButton btn_Start;
	public UILabel lbl_RefreshPrice;
	public UISprite sprite_RefreshType;

	private int refreshPrice;
	/// <summary>
	/// Stays MAX until Initialize reads the real currency type. Its name is also used as the sprite
	/// name and as the localization key.
	/// </summary>
	private eNET_GAMEDATA refreshType = eNET_GAMEDATA.MAX;


	public override void Initialize ()
	{
		base.Initialize ();

		if( gameObject.activeInHierarchy == false)
		{
			gameObject.SetActive(true);
		}

		// 매치데이터 받아와서 인포 세팅하는곳
		SetPlayerInfo();

		ZCV.m.isPVPStage = false;

		bg_Animator.Play("PVP_Background" );

		// Refresh
		refreshType = ZCV.m.xmlManager.GetPlayInfoParser().GetPVPRefreshType();
		refreshPrice = ZCV.m.xmlManager.GetPlayInfoParser().GetPVPRefreshValue();
		sprite_RefreshType.spriteName = refreshType.ToString();
		lbl_RefreshPrice.text = refreshPrice.ToString();
	}

	public void SetPlayerInfo()
	{
		pvpInfo_mine.SetInfo( ZCV.m.pvpDataManager.GetMyMatchData());
		pvpInfo_other.SetInfo( ZCV.m.pvpDataManager.GetMatchData());
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		base.OnButtonClick (senderObject);

		if( senderObject == btn_Start.gameObject )
		{
			MSing.m.isPVPMode =true;
			// Unlike the defense button in PVPLayer, this also sets isPVPStart before entering
			// battle-ready.
			MSing.m.isPVPStart =true;
			MSing.m.popupManager.SetLoadingEnable( true, -1);
			_layerController.PushLayer( eLAYER.BATTLE_READY , this, false, false );
		}
		else if( senderObject.name == "Button_Refresh" )
		{
			// Refresh Purchase
			string key = refreshType.ToString();

			StringBuilder refreshMessage = new StringBuilder();
			refreshMessage.Length =0;
			// Argument 0 is the price and argument 1 is the localized currency name.
			refreshMessage.AppendFormat( Localization.Get("PVP_REFRESH"), refreshPrice, Localization.Get(key)) ;
			MSing.m.popupManager.AddPopupButton( PopupManager.BUTTON.NO_YES, refreshMessage.ToString(), PopupCloseDelegate_Refresh);
		}
	}

	void PopupCloseDelegate_Refresh(GameObject go, int closeData)
	{
		Debug.Log ( go.name + " PopupCloseDelegate_Refresh: " + closeData ); 
		// Only a positive close value counts as yes. The purchase must also succeed before the
		// layer is popped.
		if( closeData > 0 )
		{
			if( _layerController.goldRubyRunLayer.BuyProcess( refreshType, refreshPrice) )
			{
				// Hud가 Gold, Item, Run, Gem으로 바껴있으면 안되니까 팝레이어로 돌아간다
				MSing.m.refreshMatchData = true;
				_layerController.PopLayer( this );
			}
		}
	}
}

/*
 * Runs the main HUD: it shows "new" badges for squad, passive, mission and inbox, ticks the shop
 * item countdowns every second, and turns HUD button clicks into layer pushes. Initialize
 * registers the layer with the LayerController, refreshes the badges, gates the prison button on
 * stage progress and starts a one-second RefreshItem timer. SetNewIcon first clears all four
 * badges and then turns them back on from squad, quest and inbox data. When online, the inbox
 * badge is set later, inside an asynchronous server callback. OnButtonClick matches the clicked
 * GameObject's name and pushes the matching layer, with the current top layer as caller.
 */
using System;

using UnityEngine;

#region ::::: HUD Layer :::::::::::::::::::::::::::::
public class HudLayer : ZLayer
{
	public	Transform		btn_Squad_Transform;                 
	public	Transform		btn_Passive_Transform;

	public	Transform		btn_Inbox;

	/// <summary>
	/// Badge objects owned by SetNewIcon, which hides every one of them at the start of each call
	/// before re-evaluating it.
	/// </summary>
	public	GameObject		newIcon_Squad;
	public	GameObject		newIcon_Passive;
	public	GameObject		newIcon_Mission;
	public	GameObject		newIcon_Inbox;

	// [상점] 진행바
	public	UILabel			lbl_ItemGold;
	/// <summary>
	/// Remaining-time labels and bars for the gold item and the membership item, updated once a
	/// second by RefreshItem.
	/// </summary>
	public	UILabel			lbl_ItemMembership;
	public	UIProgressBar	progress_ItemGold;
	public	UIProgressBar	progress_ItemMembership;

	public UIButton btn_Prisoner;
	public UIButton btnFriend;
	public UIButton btnInbox;
	public GameObject chainObjs;

	/// <summary>
	/// Normal-world stage the player must reach before the prison button is enabled.
	/// </summary>
	readonly int TOWER_MISSION_UNLOCK_STAGE = 20;

    #region ::::: Initialize ::::
	public override void Initialize()
	{
		base.Initialize();
		{
			// The friend button is hidden every time Initialize runs.
			btnFriend.gameObject.SetActive(false);
		}
		// Registers this instance so other code can reach the HUD through
		// LayerController.hudLayer.
		_layerController.hudLayer = this;
		SetNewIcon();

		// Enabled only at stage 20 or later, so stage 19 leaves the button disabled.
		btn_Prisoner.isEnabled = ( ZCV.m.gameData.GetStage(eWORLD.NORMAL) >= TOWER_MISSION_UNLOCK_STAGE );

		// 상점 진행바 갱신
		if (IsInvoking("RefreshItem") == false) {
			// The guard keeps repeat calls to Initialize (AddCoLayer re-runs it on a reused HUD)
			// from stacking extra repeating invocations. The direct call fills the labels at once
			// instead of waiting for the first one-second tick.
			RefreshItem();
			InvokeRepeating("RefreshItem", 1f, 1f);
		}
	}
	#endregion ======::::

	/// <summary>
	/// Rebuilds both shop item displays from shopItemManager. Each item's label is hidden when the
	/// item is not active.
	/// </summary>
	void RefreshItem() {
		if (ZCV.m.shopItemManager.IsAbleGoldItem()) {
			lbl_ItemGold.gameObject.SetActive(true);
			
			// Above one unit the label shows days, plus one. For example, 3 reads "4 DAYS_LEFT"
			// and fills the bar to 3 / 6 = 0.5.
			if (ZCV.m.shopItemManager.Get_2X_GOLD(false) > 1) {
				lbl_ItemGold.text = (ZCV.m.shopItemManager.Get_2X_GOLD(false) + 1).ToString() + " " + Localization.Get("DAYS_LEFT");
			} else {
				// With one unit or less left, the remainder is read in seconds and formatted as a
				// clock. Adding 3725 seconds to DateTime's zero value gives 01 : 02 : 05. Only the
				// time-of-day part is shown, so 90000 seconds would read 01 : 00 : 00.
				int 	remain_net = ZCV.m.shopItemManager.Get_2X_GOLD(true);
				DateTime t = new DateTime();
				t = t.AddSeconds(remain_net);
				int 	h = t.Hour;
				int		m = t.Minute;
				int		s = t.Second;
				lbl_ItemGold.text = string.Format("{0:00} : {1:00} : {2:00}", h, m, s);
			}
			
			float	remainAmount_net = ZCV.m.shopItemManager.Get_2X_GOLD(false) / 6f;
			progress_ItemGold.value = remainAmount_net;
		} else {
			lbl_ItemGold.gameObject.SetActive(false);
		}


		// A value of -1 or less hides the membership display. For example, 0 shows "1 DAYS_LEFT"
		// with an empty bar, and 29 fills the bar (29 / 29 = 1).
		if (ZCV.m.shopItemManager.Get_USER_HOOK_30(false) > -1) {
			lbl_ItemMembership.gameObject.SetActive(true);
			lbl_ItemMembership.text = (ZCV.m.shopItemManager.Get_USER_HOOK_30(false) + 1).ToString() + " " + Localization.Get("DAYS_LEFT");


			float	remainAmount_net = ZCV.m.shopItemManager.Get_USER_HOOK_30(false) / 29f;
			progress_ItemMembership.value = remainAmount_net;
		} else {
			lbl_ItemMembership.gameObject.SetActive(false);
		}
	}
	
	public void SetNewIcon() {
		newIcon_Squad.SetActive(false);
		newIcon_Passive.SetActive(false);
		newIcon_Mission.SetActive(false);
		newIcon_Inbox.SetActive(false);

		// A badge turns on if any squad index qualifies. Once on, later indexes never turn it back
		// off within this call.
		for (int i=0; i<ZCV.m.squadData.Count;i++)
		{
			// 주요 스쿼드 클래스 체인지 버튼
			if ( ZCV.m.squadData.CanGoNextClassAt( i ) )
			{
				newIcon_Squad.SetActive( true );
			}
			if ( ZCV.m.squadData.CanAddPassiveLevelAt( i ) )
			{
				newIcon_Passive.SetActive( true );
			}
		}

		newIcon_Mission.SetActive( ZCV.m.questManager.HasCollectable() );
        // Offline, the local count decides. An empty inbox in the menu scene disables the inbox
        // button and hides chainObjs; a later non-empty count re-enables them.
        if (ZCV.m.zNetwork.isStandAlone)
        {
            // Outside the menu scene, the offline path leaves the inbox badge hidden and the
            // button untouched.
            if (Application.loadedLevelName.Contains("menu"))
            {
                if (ZCV.m.inboxManager.itemCount > 0)
                {
                    newIcon_Inbox.SetActive(true);
                    this.btnInbox.isEnabled = true;
                    this.chainObjs.gameObject.SetActive(true);
                }
                else
                {
                    this.btnInbox.isEnabled = false;
                    this.chainObjs.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // The callback runs after this method returns. If the code is not SUCCESS, the count
            // does not parse, or the scene is not the menu, the inbox badge stays hidden from the
            // reset above.
            ZCV.m.zNetwork.zNetData.GetInboxCount((result) =>
            {
                eNETCODE code = (eNETCODE)ZUtil.TryGetInt("code", result, -1);
                if (code == eNETCODE.SUCCESS)
                {
                    int count = 0;

                    if (Int32.TryParse(System.Convert.ToString(result["count"]), out count)
                        && Application.loadedLevelName.Contains("menu"))
                    {
                        // The server count is handed to inboxManager before the badge is updated.
                        ZCV.m.inboxManager.SetServerCount(count);
                        newIcon_Inbox.SetActive(count > 0);
                    }
                }
            });
        }
		
	}
	
    #region ::::: Controller ::::
    public override void OnButtonClick( GameObject senderObject )
    { 
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);

        base.OnButtonClick(  senderObject  );


		// On the world map the stage map co-layer is removed before any dispatch, even when the
		// clicked name matches no branch below.
		if ( _layerController.GetTopLayer_eLAYER() == eLAYER.WORLDMAP )
		{
			_layerController.RemoveCoLayer( eLAYER.STAGEMAP );
		}

        // Each branch pushes with isGoingBackward false, so the current top layer's type goes onto
        // the back stack and that layer is destroyed.
        if      ( senderObject.name.CompareTo("Button_friend") == 0 )
        {
            _layerController.PushLayer( eLAYER.FRIENDS, _layerController.GetTopLayer(),false  );
        }
        else if ( senderObject.name.CompareTo("Button_hero") == 0 )
        {
            _layerController.PushLayer( eLAYER.HEROZONE, _layerController.GetTopLayer(),false  );
        }
        else if ( senderObject.name.CompareTo("Button_prison") == 0 )
        {
			// The prison and squad screens turn the loading indicator on before their layer is
			// pushed.
			MSing.m.popupManager.SetLoadingEnable( true );
			_layerController.PushLayer( eLAYER.PRISON, _layerController.GetTopLayer(),false  );
        }
        else if ( senderObject.name.CompareTo("Button_mission") == 0)
        {
            _layerController.PushLayer( eLAYER.MISSION, _layerController.GetTopLayer(),false  );
        }
        else if ( senderObject.name.CompareTo("Button_passiveSkillUp") == 0)
        {
            _layerController.PushLayer( eLAYER.PASSIVE_LEVEL_UP, _layerController.GetTopLayer(),false  );
        }
        else if ( senderObject.name.CompareTo("Button_squad") == 0 )
        {
			MSing.m.popupManager.SetLoadingEnable( true );
			_layerController.PushLayer( eLAYER.MANAGE_MY_SQUAD, _layerController.GetTopLayer(),false  );
        }
		else if ( senderObject.name.CompareTo("Button_squadStore") == 0 )
		{
			_layerController.PushLayer( eLAYER.SQUAD_STORE, _layerController.GetTopLayer(),false  );
		}
		else if ( senderObject.name.CompareTo("Button_shop") == 0 )
		{
			_layerController.PushLayer( eLAYER.SHOP, _layerController.GetTopLayer(),false  );
		}
        else if ( senderObject.name.CompareTo("Button_chart") == 0 )
        {
            _layerController.PushLayer( eLAYER.CHART, _layerController.GetTopLayer(),false  );
        }
		else if( senderObject.name == "Button_inbox" )
		{
			// The inbox path uses AddLoading rather than SetLoadingEnable.
			MSing.m.popupManager.AddLoading();
			_layerController.PushLayer( eLAYER.INBOX, _layerController.GetTopLayer(), false );
		}
        else if( senderObject.name == "Button_myHero")
        {
            _layerController.PushLayer(eLAYER.MYHERO, _layerController.GetTopLayer(), false);
        }
    }
    #endregion ======::::
}
#endregion :::::::::::::::::::::::::::::::::::::::::::


// EOF

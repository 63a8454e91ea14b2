/*
 * Runs the hero minigame entry screen. Initialize shows a loading popup, drops the HUD, fills the
 * hero scroll, reads the stored dummy cooldowns and shows the heart cost with a minus sign.
 * SetHero replaces whatever sits under heroPosition with a copy of the given hero. It enables the
 * start button only when that hero's cooldown is over. The battle button checks the cooldown
 * again, charges the cost, then destroys the MSing object and loads the minigame scene.
 */
using UnityEngine;

public class OlympicLayer : ZLayer
{
	public MyHeroScroll myHeroScroll;

	public UILabel lbl_Count;

	public Transform heroPosition;
	public UIButton btn_BattleStart;

	public UILabel lbl_runCount;

	/// <summary>
	/// The negative x mirrors the hero copy horizontally at 100x scale.
	/// </summary>
	private Vector3 heroScale = new Vector3 (-100f, 100f, 0f);

	private int[] dummyCooltime;

	public override void Initialize ()
	{
		base.Initialize ();
		MSing.m.popupManager.SetLoadingEnable ( true, -1 );
		_layerController.RemoveCoLayer ( eLAYER.HUD );

		myHeroScroll.Initialize ();

		// Read once here. SetHero indexes this array by heroOlympic_Index only after checking the
		// index against its length.
		dummyCooltime = PlayerPrefsX.GetIntArray( "DUMMY_COOLTIME", -1, 3);

		lbl_runCount.text = "-" + ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseMinigame();
	}
	
	public override void OnButtonClick (GameObject senderObject)
	{
		base.OnButtonClick (senderObject);
		if (senderObject.name == "Button_Back")
		{
			_layerController.AddCoLayer(eLAYER.HUD);
		}
		else if ( senderObject.name == "Button_battle" )
		{
			int time = ZCV.m.timeController.GetEndTimeValue( ZCV.m.heroData.GetHeroCooltime(ZCV.m.heroOlympic_Index));
			// A remaining time above ZCV.MAIN_INDEX means the hero is still cooling down, so the
			// click is ignored. SetHero uses the same test for the button state.
			if ( time > ZCV.MAIN_INDEX)
			{
				return;
			}

			int reqRubyRPG = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseMinigame();
			// The scene changes only if BuyProcess reports the charge succeeded.
			if( MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.RUN, reqRubyRPG))
			{
			

				UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BATTLE_START );
				DestroyImmediate( MSing.m.gameObject );
				ZCV.m.LoadScene(ZCV.eSCENE.HERO_OLYMPIC);
			}
		}
	}

	public void SetHero( GameObject cloneObject, bool isDummy = false)
	{
		// Children are destroyed from the last index down so that removing one does not shift the
		// indices still to be visited.
		if (heroPosition.GetChildCount() != 0)
		{
			for(int i = heroPosition.childCount - 1 ; i >= 0; i--)
			{
				DestroyImmediate( heroPosition.GetChild(i).gameObject );
			}
		}

		GameObject hero = Instantiate( cloneObject) as GameObject;

		hero.transform.parent = heroPosition;
		hero.transform.localPosition = Vector3.zero;
		hero.transform.localScale = heroScale;

		// Hero Cooltime
		int time = 0;
		if ( isDummy )
		{
			// If the index is past the end of the dummy array, time stays 0 and the button ends up
			// enabled.
			if ( ZCV.m.heroOlympic_Index < dummyCooltime.Length)
			{
				time = ZCV.m.timeController.GetEndTimeValue( dummyCooltime[ ZCV.m.heroOlympic_Index] );
			}
		}
		else
		{
			time = ZCV.m.timeController.GetEndTimeValue( ZCV.m.heroData.GetHeroCooltime(ZCV.m.heroOlympic_Index));
		}

		if ( time > ZCV.MAIN_INDEX)
		{
			btn_BattleStart.isEnabled = false;
		}
		else
		{
			btn_BattleStart.isEnabled = true;
		}
	}

}

/*
 * Shows either the squad controller or the tower prisoner controller, chosen by
 * ZCV.m.isTowerStage. The chosen one is initialized and the other's GameObject is deactivated.
 */
using UnityEngine;

public class MySquadListLayer : ZLayer {

	public MySquadController mySquadController;
	public MyTowerPrisonerController myTowerPrisonerController;

	public override void Initialize ()
	{
		base.Initialize ();

		if ( ZCV.m.isTowerStage == false )
		{
			mySquadController.Initialize();

			myTowerPrisonerController.gameObject.SetActive(false);
		}
		else
		{
			myTowerPrisonerController.Initialize();
			
			mySquadController.gameObject.SetActive(false);
		}
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		
		base.OnButtonClick (senderObject);

		// The battle button is matched but does nothing here beyond the click sound and base
		// handling.
		if( senderObject.name == "Button_battle") 
		{

		}
	}
}

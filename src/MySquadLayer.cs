/*
 * Opens the squad screen by adding the squad-list co-layer and dropping the HUD. On Back, it
 * removes that list again after the base click handling has run.
 */
using UnityEngine;

public class MySquadLayer : ZLayer {

	public override void Initialize ()
	{
		base.Initialize ();
		_layerController.AddCoLayer( eLAYER.MY_SQUAD_LIST );
		
		_layerController.RemoveCoLayer( eLAYER.HUD );
	}
	
	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		
		base.OnButtonClick (senderObject);
		if( senderObject.name == "Button_back") 
		{
			_layerController.RemoveCoLayer( eLAYER.MY_SQUAD_LIST );
		}	
	}
}

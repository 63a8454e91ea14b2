/*
 * Initializes either the regular hero controller or the tower hero controller, chosen by
 * ZCV.m.isTowerStage.
 */
using UnityEngine;

public class MyHeroListLayer : ZLayer
{
	public MyHeroController myHeroController;
	public MyTowerHeroController myTowerHeroController;
	
	
	public override void Initialize ()
	{
		base.Initialize ();
		if( ZCV.m.isTowerStage == false )
		{			
			myHeroController.Initialize ();
		}else {
			myTowerHeroController.Initialize();
		}
	}
}

/*
 * When a non-phantasm squad is killed while active in the game scene, waits until the game manager
 * is ready, then calls KillSpawnPhantasm with whether this squad is a boss. Phantasm squads skip
 * critical checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroROGUE_Base : Unit_R1_THIEF
{
	public override bool ActiveSkill(int whatSkill, bool isPVPEnemy)
	{
		return base.ActiveSkill(whatSkill, isPVPEnemy);
	}
	
	public override void KillObject()
	{
		// The active check matters because Unity cannot start a coroutine on an inactive object.
		if(mySquad.isPhantasm==false && Application.loadedLevelName.CompareTo("game")==0 && this.gameObject.activeInHierarchy) {
			StartCoroutine(StartKillObject());
		}
		base.KillObject();
	}
	
	IEnumerator StartKillObject()
	{
		while(!GS.m.gameManager.isReady) {
			yield return new WaitForEndOfFrame();
		}
		GS.m.gameManager.KillSpawnPhantasm(mySquad.squadInfo.unitType==eUNIT.BOSS);
	}	
	
	protected override void CheckActivateCritical()
	{
		if(mySquad.isPhantasm==false) {
			base.CheckActivateCritical();
		}
	}

	protected override void ActivateCritical()
	{
		base.ActivateCritical();
	}

	protected override void CheckActivatePassive()
	{
		
	}
}

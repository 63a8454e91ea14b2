/*
 * Fires a one-off blast whenever this squad's attack target changes to a different non-null squad.
 * Repeated attacks on the same target never trigger it again, and only Initialize clears the
 * tracked target.
 */
using UnityEngine;

public class HeroMAGE_Base : Unit_M1_APPRENTICE
{
	private Squad	trackedTargetSquad;
	
	void EtherBlast()
	{
		if(trackedTargetSquad.IsAlive()) {
			// Base damage is percent damage minus total damage.
			float	_damage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
			// The threshold is the passive value as a fraction: a value of 30 gives 0.3. A target
			// below it takes single damage; one at or above it takes double damage plus the
			// passive condition for the passive's seconds.
			if(trackedTargetSquad.GetPercentHP()<ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel)*0.01f) {
				trackedTargetSquad.AddHP(-_damage, true);
			} else {
				trackedTargetSquad.AddHP(-(_damage*2), true);
				trackedTargetSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), 0, eSQUAD.MAX);
			}
		}
	}
	
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		trackedTargetSquad = null;
	}
	
	protected override void ActivatePassive()
	{
		if(mySquad.attackSquad!=null) {
			if(trackedTargetSquad != mySquad.attackSquad || trackedTargetSquad == null) {
				trackedTargetSquad = mySquad.attackSquad;
				EtherBlast();
			}
		}
	}
	
	protected override void CheckActivatePassive()
	{
		ActivatePassive();
	}
	
	protected override void CheckActivateCritical()
	{
		base.CheckActivateCritical();
	}
	protected override void ActivateCritical()
	{
		base.ActivateCritical();
	}
}

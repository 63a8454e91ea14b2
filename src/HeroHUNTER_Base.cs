/*
 * Counts consecutive passive checks against the same attack target and, on the finishCount-th,
 * fires a pulse along the line from its leader to that target's leader. The pulse damages each
 * distinct enemy squad on the line that is alive and not stealthed, deflecting or invincible. It
 * then forgets the tracked target, so counting restarts. finishCount is read from the passive
 * value at game start.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroHUNTER_Base : Unit_H1_ARCHER
{
	private int						finishCount;
	private int						attackCount;
	private Squad					trackedTargetSquad;
	private RaycastHit2D[]			raycastEnemy;
	private List<Squad>				passiveTarget = new List<Squad>();
	
	void	PulseTrigger()
	{
		if(trackedTargetSquad.IsAlive()) {
			passiveTarget.Clear();
			// A fresh buffer is made for each pulse, so at most ten colliders along the line are
			// considered.
			raycastEnemy = new RaycastHit2D[10];
			int _count = Physics2D.LinecastNonAlloc(GetLeaderPosition(), trackedTargetSquad.GetLeaderPosition(), raycastEnemy, myEnemyLayerMask);
			if (_count > 0) {
				for (int i = 0; i < _count; i++) {
					Squad _squad	= raycastEnemy[i].collider.GetComponent<Unit>().GetLeader().mySquad;
					if(!passiveTarget.Contains(_squad)) {
						if(_squad.IsAlive() && !_squad.GetCondition(eCONDITION.STEALTH) && !_squad.GetCondition(eCONDITION.DEFLECT) && !_squad.GetCondition(eCONDITION.INVINCIBLE)) {
							passiveTarget.Add(_squad);
						}
					}
				}
			}
		
			if(passiveTarget.Count>0) {
				float _damage;
				for(int i=0; i<passiveTarget.Count; i++) {
					if(mySquad.attackSquad==passiveTarget[i]) {
						_damage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
					} else {
						_damage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel));
					}
					passiveTarget[i].AddHP(-_damage, true);
				}
			}
			trackedTargetSquad = null;
		}
	}
	
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		trackedTargetSquad = null;
	}
	
	public override void StartGame()
	{
		base.StartGame();
		SetFinishCount();
	}

	private void SetFinishCount()
	{
		// The cast truncates the value. Anything at or below 1 becomes 2, because the count is
		// already 2 the first time it is compared and could never equal 1.
		finishCount = (int)ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel);
		if(finishCount<=1) {
			Debug.LogError("is OP? Changed Finish Count = 2");
			finishCount = 2;
		}
	}
	
	protected override void ActivatePassive()
	{
		if(mySquad.attackSquad!=null) {
			if(trackedTargetSquad != mySquad.attackSquad || trackedTargetSquad == null) {
				trackedTargetSquad = mySquad.attackSquad;
				attackCount		= 0;
				// A new target starts the count at 1; with finishCount 3 the pulse fires on the
				// third consecutive check against it, and the count returns to 0.
				attackCount++;
			} else if(trackedTargetSquad == mySquad.attackSquad) {
				attackCount++;
				if(attackCount == finishCount) {
					attackCount 		= 0;
					PulseTrigger();
				}
			}
		}
	}
		
	protected override void ActivateCritical()
	{
		base.ActivateCritical();
	}
		
	protected override void CheckActivateCritical()
	{
		base.CheckActivateCritical();
	}
	protected override void CheckActivatePassive()
	{
		ActivatePassive();		
	}
}

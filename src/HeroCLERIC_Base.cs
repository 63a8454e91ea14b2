/*
 * Runs a repeating passive from game start: while the leader lives, a coroutine gathers nearby
 * allied leaders, applies two passive-skill conditions to each of their squads, then waits the
 * passive's seconds and repeats. Range, conditions, seconds and value come from the passive-skill
 * parser for this squad's passive and level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroCLERIC_Base : Unit_C1_ACOLYTE
{
	private int			attackCount;
	/// <summary>
	/// Refilled on every scan; holds at most one entry per ally leader and never this unit's own
	/// leader.
	/// </summary>
	protected List<Unit>		_passiveTarget = new List<Unit>();
	
	private void UpdatePassiveSkillEnemy(float radius) {
		_passiveTarget.Clear();
		// Hits land in the shared _targetHits buffer, so at most its length of colliders count per
		// scan.
		int count = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				// Each collider maps to its leader, so several members of one squad collapse into
				// one entry.
				Unit _unit	= _targetHits[i].gameObject.GetComponent<Unit>().GetLeader();
				if(!_passiveTarget.Contains(_unit)) {
					if(_unit!=GetLeader()) {
						_passiveTarget.Add(_unit);
					}
				}
			}
		}
	}
	
	private void ActiveSalvation() {
		UpdatePassiveSkillEnemy(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetRange(0));
		if(_passiveTarget.Count>0) {
			for(int i=0; i<_passiveTarget.Count; i++) {
				_passiveTarget[i].mySquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), 
				                                       ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), 
				                                       ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), 
				                                       eSQUAD.MAX);
				// This second call uses the condition at the passive-level index with fixed
				// arguments 1 and 0, while the first uses the condition at index 0.
				_passiveTarget[i].mySquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(mySquad.squadInfo.passiveLevel), 1, 0, eSQUAD.MAX);
				Debug.Log(_passiveTarget[i].gameObject.name);
			}
		}
	}
	
	public override void StartGame()
	{
		base.StartGame();
		StartCoroutine(StartPassiveSkill());
	}

	IEnumerator StartPassiveSkill()
	{
		// Once the leader is dead the loop breaks and the pulses stop; nothing here restarts them.
		while(true) {
			if(GetLeader().IsAlive()) {
				ActiveSalvation();
				yield return new WaitForSeconds(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel));
			} else {
				break;
			}
		}
	}
		
	protected override void ActivateCritical()
	{
		base.ActivateCritical();
	}

	protected override void CheckActivatePassive()
	{
		if(ZUtil.IsRandSuccess(ZCV.m.xmlManager.GetHeroParser(mySquad.squadInfo.squadType, mySquad.squadInfo.star).GetPassiveChance(), 100)) {
		}
	}

	protected override void CheckActivateCritical()
	{
		base.CheckActivateCritical();
	}
}

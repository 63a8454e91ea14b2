/*
 * On a critical, unless a cast is already running, damages every enemy leader's squad within
 * passive range, points their attackSquad at this squad and heals this squad by the passive value.
 * After the passive's seconds, DropTarget clears those marks. The activePassive flag stays set
 * from the cast until DropTarget ends, so criticals in between add nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroGUARD_Base : Unit_G1_SQUIRE
{
	private bool	activePassive;
	protected List<Unit>		_passiveTarget = new List<Unit>();
	
	private void UpdatePassiveSkillEnemy(float radius) {
		_passiveTarget.Clear();
		int count = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				Unit _unit	= _targetHits[i].gameObject.GetComponent<Unit>().GetLeader();
				if(!_passiveTarget.Contains(_unit)) {
					_passiveTarget.Add(_unit);
				}
			}
		}
	}

	private void ActiveRetribution() {
		UpdatePassiveSkillEnemy(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetRange(0));
		if(_passiveTarget.Count>0) {
			float _damage;
			for(int i=0; i<_passiveTarget.Count; i++) {
				if(mySquad.attackSquad==_passiveTarget[i].mySquad) {
					// The squad this one is attacking takes percent damage minus total damage;
					// e.g. 150 and 100 give it 50, while every other target takes the full 150.
					_damage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
				} else {
					_damage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel));
				}
				_passiveTarget[i].mySquad.AddHP(-_damage, true);
				_passiveTarget[i].mySquad.attackSquad = mySquad;
			}
		}
		mySquad.AddHP(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), true);
		StartCoroutine(DropTarget(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel)));
	}
	
	IEnumerator DropTarget(float timeToEnd)
	{
		yield return new WaitForSeconds(timeToEnd);
		for(int i=0; i<_passiveTarget.Count; i++) {
			// Targets that died or were destroyed during the wait keep their mark; the list is
			// still the cast's list, because no new cast can rescan before this runs.
			if(_passiveTarget[i]!=null && _passiveTarget[i].IsAlive()) {
				_passiveTarget[i].mySquad.attackSquad = null;
			}
		}
		activePassive = false;
	}

	protected override void CheckActivatePassive()
	{
		
	}
		
	protected override void ActivateCritical()
	{
		base.ActivateCritical();
		if(!activePassive) {
			activePassive = true;
			ActiveRetribution();
		}
	}
		
	protected override void CheckActivateCritical()
	{
		base.CheckActivateCritical();
	}
}

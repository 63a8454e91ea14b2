/*
 * Runs a warrior hero's passive. Every fifth passive check, it gathers each enemy squad leader
 * within the passive skill's range around this unit's leader, then damages each of those squads
 * and applies the passive's condition to them. ActivatePassive counts the calls and
 * ActiveEviscerate does the hit. UpdatePassiveSkillEnemy refills _passiveTarget, which the hit
 * loop reads right after.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroWARRIOR_Base : Unit_W1_PAWN
{
	private const int PASSIVE_ATTACK_COUNT = 5;
	private int attackCount;
	protected List<Unit> _passiveTarget = new List<Unit>();
	private void UpdatePassiveSkillEnemy(float radius)
	{
		_passiveTarget.Clear();
		// Hits go into the shared _targetHits buffer, so count never exceeds its length. Each
		// collider is mapped to its leader, so a squad with several units appears only once.
		int count =Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if ( count > 0 )
		{
			for ( int i = 0 ; i < count ; ++i )
			{
				Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(!_passiveTarget.Contains(u))
				{
					_passiveTarget.Add(u);
				}
			}
		}
	}
	
	private void ActiveEviscerate()
	{
		UpdatePassiveSkillEnemy(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetRange(0));
		if(_passiveTarget.Count > 0)
		{
			for ( int i = 0 ; i < _passiveTarget.Count ; i++ )
			{
				float temp;
				// The squad this one is already attacking has the regular attack's total damage
				// subtracted, so it takes only the amount beyond that hit.
				if(mySquad.attackSquad == _passiveTarget[i].mySquad)		// 이중 계산 방지
				{
					temp =mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
				}
				else
				{
					temp =mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)); // 일반 공격 합산 피해
				}
				
				_passiveTarget[i].mySquad.AddHP(-temp, true, false);	// 일반 공격 합산 피해
				_passiveTarget[i].mySquad.SetCondition( ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0),  ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel),0f,eSQUAD.MAX);
			}
		}
	} 
	protected override void CheckActivateCritical()
	{
		base.CheckActivateCritical();
	}
	protected override void ActivatePassive()		// 제물 의식 ( 범위 내 모든 적, 5회 마다 )
	{
		attackCount++;
		// Fires on the fifth, tenth and so on call, because the counter resets to zero after each
		// trigger.
		if( attackCount == PASSIVE_ATTACK_COUNT )
		{
			 ActiveEviscerate();
			attackCount = 0; 
		}
	}
	
	protected override void ActivateCritical()		// 강타
	{
		base.ActivateCritical();
	}
	
	//-----------------------------------------------------
	// 스킬 발동 체크
	//-----------------------------------------------------
	protected override void CheckActivatePassive()
	{
		ActivatePassive();
	}
	
}

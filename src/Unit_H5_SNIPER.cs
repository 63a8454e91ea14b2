/*
 * Sniper active skill: a line from this leader to the farthest enemy in long range hits every
 * valid squad it crosses. Each one takes damage from the value field and receives the skill's
 * condition for its duration.
 */
using UnityEngine;
using System.Collections;

public class Unit_H5_SNIPER : Unit_H1_ARCHER
{
	private RaycastHit2D[] raycastEnemy;
	
	//--------------------------------------
	// Skill
	//--------------------------------------
	protected override IEnumerator ActiveSkill_Start() {
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HUNTER_05);
		
		if (activeTargets.Count > 0)
		{
			for ( int i = 0 ; i < activeTargets.Count ; i++ )
			{
				GS.m.fxManager.Spawn(activeTargets[i].GetLeaderPosition(), FX.ARCHER_05, 0, mySquad.GetLeader().IsLeft());
				activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE );
				// The condition comes from the main skill entry, while its duration comes from the
				// active-data entry.
				activeTargets[i].SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec,0f,eSQUAD.MAX);
			}
		}
	}
	
	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool retValue =false;

		UpdateActiveSkillEnemy(LONG_DISTANCE);		// 타겟 셋팅
		if (_targetEnemyList.Count>0)
		{
			activeTargets.Clear();
			
			raycastEnemy = new RaycastHit2D[10];
			// Up to ten hits are read. Each squad is added once, and dead, stealthed, deflecting
			// and invincible ones are skipped.
			int count =Physics2D.LinecastNonAlloc(GetLeaderPosition(),  _targetEnemyList[0].GetLeaderPosition() , raycastEnemy, myEnemyLayerMask);
			if ( count > 0 )
			{
				for ( int i = 0 ; i < count ; ++i )
				{
					Squad u = raycastEnemy[i].collider.GetComponent<Unit>().mySquad;
					if( !activeTargets.Contains(u) && u.IsAlive() &&!u.GetCondition(eCONDITION.STEALTH) && !u.GetCondition(eCONDITION.DEFLECT) && !u.GetCondition(eCONDITION.INVINCIBLE))
					{
						activeTargets.Add(u);
					}
				}

			}
			
			// If every crossed squad is filtered out, activeTargets stays empty and the coroutine
			// does nothing, yet true is still returned.
			if ( isPVPEnemy == false)GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f );	// 액션카메라 활성화


			StartCoroutine("ActiveSkill_Start");
			retValue = true;
		}

		return retValue;
	
	}
}

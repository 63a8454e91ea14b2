/*
 * Ranger active skill: picks the farthest enemy within long range, then collects every enemy
 * leader within the skill's range around that target. After a 0.3 second delay, it rains arrows on
 * all of their squads.
 */
using UnityEngine;
using System.Collections;

public class Unit_H3_RANGER : Unit_H1_ARCHER
{
	public Animator arrowRain;

#region Ojbect Initialize
	public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
	{
		base.Spawn(position, spawnType, param);
	}
#endregion

#region Skill
	private void UpdateActiveSkillEnemy_Shot(Vector3 targetPos, float radius)
	{
		_targetEnemyList.Clear();
		
		int count = Physics2D.OverlapCircleNonAlloc(targetPos, radius, _targetHits, myEnemyLayerMask);
		if ( count > 0 )
		{
			for ( int i = 0 ; i < count ; ++i )
			{
				Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
				// Unlike UpdateActiveSkillEnemy, this keeps dead leaders and leaves the list
				// unsorted, in overlap order.
				if(!_targetEnemyList.Contains(u))
				{
					_targetEnemyList.Add(u);
				}
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start() {
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
	
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HUNTER_03);

		if (activeTargets.Count > 0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if (activeTargets.Count > 0)
			{
				arrowRain.gameObject.SetActive(true);
				arrowRain.transform.position = activeTargets[0].GetLeaderPosition();
				arrowRain.Play(0);
			
				for ( int i = 0 ; i < activeTargets.Count ; ++i )
				{
					float calDamage;
					// Entry 0 takes full damage, and every other squad takes the value field as a
					// percent of it. A full damage of 400 with value 50 gives 200.
					if(i == 0)
					{
						calDamage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage);
					}
					else
					{
						calDamage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage)*(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value*0.01f);
					}
					activeTargets[i].AddHP(-calDamage, true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
				}
			}
		}
		
		// Allied casters release the action camera after a 2 second delay.
		if( mySquad.IamEnemy() == false)GS.m.gameManager.DisableActionCamera(2f);
	}
	
	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool retValue =false;
		
		UpdateActiveSkillEnemy(LONG_DISTANCE);		// 타겟 셋팅
		if (_targetEnemyList.Count>0)
		{
			// Overwrites _targetEnemyList, which held the farthest-first search, with the area
			// around the chosen target.
			UpdateActiveSkillEnemy_Shot(_targetEnemyList[0].mySquad.GetLeaderPosition(), mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);

			activeTargets.Clear();
			for ( int i = 0 ; i < _targetEnemyList.Count ; i++ )
			{
				activeTargets.Add( _targetEnemyList[i].mySquad);
			}
			if ( isPVPEnemy == false)GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f );	// 액션카메라 활성화

			StartCoroutine("ActiveSkill_Start");
			retValue = true;
		}
		return retValue;
	}
#endregion
}

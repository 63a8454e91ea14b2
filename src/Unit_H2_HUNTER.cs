/*
 * Hunter active skill: the farthest enemy squad in long range is struck shotCount times, 0.3
 * seconds apart, and the barrage stops early once that squad dies.
 */
using UnityEngine;
using System.Collections;

public class Unit_H2_HUNTER : Unit_H1_ARCHER
{
	private int shotCount;
	
#region Ojbect Initialize
	public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
	{
		base.Spawn(position, spawnType, param);
		if (isLeader == true)
		{
			// Leaders start with three shots. StartGame then replaces this from skill data only
			// for allied, non-prisoner leaders, so enemies and prisoners keep three.
			shotCount = 3;
		}
	}
	
	public override void StartGame()
	{
		base.StartGame();

		if( isLeader == true && mySquad.IamPrisoner() == false && IamEnemy() == false)
		{
			shotCount = (int)mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value;
		}
	}
#endregion

#region Skill
	protected override IEnumerator ActiveSkill_Start() {
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
	
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HUNTER_02);

		if (activeTargets.Count > 0)
		{
			GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.ARCHER_02, 0, mySquad.GetLeader().IsLeft());
			
			// Each hit uses the active skill's value field as percent damage. The 0.3 second wait
			// follows every shot, including the last.
			for ( int i = 0 ; i < shotCount ; ++i )
			{
				if (activeTargets.Count > 0)
				{
					if(activeTargets[0].IsAlive() == true)
					{
						activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
					}
					else
					{
						break;
					}
				}
				// 0.3초 대기
				yield return new WaitForSeconds(0.3f);
			}
		}
		
		// Only an allied caster turns the action camera off.
		if( mySquad.IamEnemy() == false)GS.m.gameManager.DisableActionCamera(0f);
	}
	
	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool retValue =false;
	
		UpdateActiveSkillEnemy(LONG_DISTANCE);		// 타겟 셋팅
		if (_targetEnemyList.Count>0)
		{
			activeTargets.Clear();
			activeTargets.Add( _targetEnemyList[0].mySquad);		// 첫 번째 타겟
			
			if ( isPVPEnemy == false) GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f );	// 액션카메라 활성화

			StartCoroutine("ActiveSkill_Start");
			retValue = true;
		}

		return retValue;
	}
#endregion
}

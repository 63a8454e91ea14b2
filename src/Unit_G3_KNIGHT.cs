/*
 * Knight variant of the squire with the same flow as the guard. ActiveSkill targets the most hurt
 * other ally within long distance, and ActiveSkill_Start walks there if that ally is hurt. The
 * private MoveFinished then gives every live ally squad within vision, its own included, the
 * skill's condition. Unlike the guard, it passes no value with the condition and spawns no effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_G3_KNIGHT : Unit_G1_SQUIRE
{
	//----------------------------------------------------------------------------
	protected void UpdateActiveSkillAlly(float radius, bool includeMe)
	{
		allyList.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var ally = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				// Dead allies and repeats are skipped; this leader is added only when includeMe is
				// true.
				if(!allyList.Contains(ally) && ally.IsAlive()) {
					if(!includeMe)
					{
						if(ally != GetLeader()) 
							allyList.Add(ally);
					}
					else
						allyList.Add(ally);
				}
			}
		}

		allyList.Sort(
			delegate(Unit x, Unit y) {
				if(x.GetPercentHP() > y.GetPercentHP()) 
					return 1;
				if(x.GetPercentHP() < y.GetPercentHP()) 
					return -1;
              	return 0;
			}
		);
	}
	
	//----------------------------------------------------------------------------
	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		if(activeTargets.Count > 0)
		{
			if(activeTargets[0].GetPercentHP() < 1.0f)
			{
				mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);
				mySquad.SetColor(new Color(0.0F, 1.0F, 0.54F));
			}else
				MoveFinished();
		}
	}
	
	//----------------------------------------------------------------------------
	public override bool	ActiveSkill(bool isPVPEnemy)
	{
		bool 	result 	= false;
		
		// Own leader excluded, so the walk goal is always another squad.
		UpdateActiveSkillAlly(LONG_DISTANCE, false);
		if(allyList.Count > 0)
		{
			activeTargets.Clear();
			activeTargets.Add(allyList[0].mySquad);
					
			if(isPVPEnemy == false)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
			
			StartCoroutine("ActiveSkill_Start");
			result = true;
		}
		
		return result;
	}
	
	//----------------------------------------------------------------------------
	private void 			MoveFinished()
	{
		// Clears the green tint set for the walk.
		mySquad.SetColor(Color.white);
		
		// Searches at vision range around the leader's new position, this time counting the
		// knight's own squad.
		UpdateActiveSkillAlly(vision, true);
		if(allyList.Count > 0)
		{
			GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_TANK_03);
			// 타깃 있음, 
			
			int maxCount = allyList.Count;
			
			List<Squad> actionTargets = new List<Squad>();
			for(int i=0; i < maxCount; i++)
			{
				actionTargets.Add(allyList[i].mySquad);
				// Passes only the condition, from the main entry, and its duration, from the
				// active-data entry, with no strength value.
				allyList[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec);
			}
			GS.m.gameManager.AddActionTargets(actionTargets);
		}
	}
}

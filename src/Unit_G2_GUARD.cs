/*
 * Guard variant of the squire. Its active skill still walks the leader to the most hurt nearby
 * ally. On arrival, instead of pulling enemies, it applies the skill's condition to every live
 * ally squad within vision, including its own. It hides the squire's ally search with one that
 * takes a radius and a flag for counting its own leader. Its ActiveSkill_Start override uses its
 * own private MoveFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_G2_GUARD : Unit_G1_SQUIRE
{
	//----------------------------------------------------------------------------
	protected void UpdateActiveSkillAlly(float radius, bool includeMe)
	{
		allyList.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var enemy = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				if(!allyList.Contains(enemy) && enemy.IsAlive()) {
					// With includeMe false, this leader is skipped, so ActiveSkill only picks
					// another squad to walk to; MoveFinished passes true, so the guard's own squad
					// also gets the condition.
					if(!includeMe)
					{
						if(enemy != GetLeader()) allyList.Add(enemy);
					}
					else
						allyList.Add(enemy);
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
				// MoveFinished here refers to this class's private method, not the squire's enemy
				// pull.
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
		
		// Searches at long distance for other live allies; none found means false and nothing
		// starts.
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
		mySquad.SetColor(Color.white);
		
		UpdateActiveSkillAlly(vision, true);
		if(allyList.Count > 0)
		{
			GS.m.fxManager.Spawn(GetLeaderPosition(), FX.KNIGHT_02, 0 , mySquad.GetLeader().IsLeft());
			GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_TANK_02);
			
			// 타깃 있음, 
			
			int maxCount = allyList.Count;
			List<Squad> actionTargets = new List<Squad>();
			for(int i=0; i < maxCount; i++)
			{
				actionTargets.Add(allyList[i].mySquad);
				// The condition type comes from the main skill entry, and its duration and value
				// come from the active-data entry.
				allyList[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value);
			}
			// Every squad that received the condition is reported to the game manager as an action
			// target.
			GS.m.gameManager.AddActionTargets(actionTargets);
		}
	}
}

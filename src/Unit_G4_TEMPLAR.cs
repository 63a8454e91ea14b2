/*
 * Templar variant of the squire. After walking to the most hurt other ally if that ally is hurt,
 * its active skill acts on both sides. Every live enemy squad within vision gets the active-data
 * condition. Every other ally squad within vision, dead or alive, gets the main condition with a
 * value and an effect on its leader. All touched squads go to the game manager as action targets,
 * and a templar that is not an enemy then turns the action camera off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_G4_TEMPLAR : Unit_G1_SQUIRE
{
	public GameObject	spriteShield;
	
	// 타깃 지정하기
	protected List<Unit> 	_targetAllyList		= new List<Unit>();
	
	//----------------------------------------------------------------------------
	protected void UpdateActiveSkillAlly(float radius, bool includeMe)
	{
		
		allyList.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var ally = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				// Keeps live allies only; this leader is counted only when includeMe is true.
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
	protected override void UpdateActiveSkillEnemy(float radius)
	{
		_targetEnemyList.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var enemy = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				if(!_targetEnemyList.Contains(enemy) && enemy.IsAlive()) {
					_targetEnemyList.Add(enemy);
				}
			}
		}

	}

	//----------------------------------------------------------------------------
	private void 			End_UpdateActiveSkillAlly(float radius)
	{
		// Unlike UpdateActiveSkillAlly, this fills _targetAllyList, keeps dead allies and does not
		// sort; only this leader is left out.
		_targetAllyList.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var ally = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				if(!_targetAllyList.Contains(ally) && ally != GetLeader()) {
					_targetAllyList.Add(ally);
				}
			}
		}	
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
		
		// useActiveSkill is true only while the ally search and the coroutine start run, and it is
		// reset before returning.
		useActiveSkill	= true;
		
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
		
		useActiveSkill	= false;
		
		return result;
	}
	
	//----------------------------------------------------------------------------
	private void			MoveFinished()
	{
		List<Squad> actionTargets = new List<Squad>();
		mySquad.SetColor(Color.white);
		// Both searches use vision around the leader's position after arrival.
		UpdateActiveSkillEnemy(vision);
		End_UpdateActiveSkillAlly(vision);
		
		// The first effect plays on this leader even if no target is found.
		GS.m.fxManager.Spawn(GetLeaderPosition(), FX.KNIGHT_04_01, 0 , mySquad.GetLeader().IsLeft());
		
		if (_targetEnemyList.Count > 0) {
			GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_TANK_04);
			
			for(int i = 0; i < _targetEnemyList.Count; i++)
			{
				// Enemies get the condition and duration from the active-data entry.
				_targetEnemyList[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec);
				actionTargets.Add(_targetEnemyList[i].mySquad);
			}
		}
		
		if(_targetAllyList.Count > 0)
		{
			for(int i = 0; i < _targetAllyList.Count; i++)
			{
				// 타깃2에게는 FX_KNIGHT_04_02 발생
				// 타깃2에게는 SetCondition
				
				GS.m.fxManager.Spawn(_targetAllyList[i].mySquad.GetLeaderPosition(), FX.KNIGHT_04_02, 0 , mySquad.GetLeader().IsLeft());
				// Allies get the main entry's condition and duration along with the active-data
				// value.
				_targetAllyList[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].sec, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value);
				actionTargets.Add(_targetAllyList[i].mySquad);
			}
		}
		
		// Called even with an empty list when nothing was in range.
		GS.m.gameManager.AddActionTargets(actionTargets);
		
		// Only a templar that is not an enemy turns the action camera off, with 0.5 passed as the
		// delay argument.
		if(mySquad.IamEnemy() == false)
			GS.m.gameManager.DisableActionCamera(0.5f);
		

	}
}
